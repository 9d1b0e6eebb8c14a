/*
 * Maps an indexed controller array of uints. IndexId addresses the element and ObjectId carries
 * its value, both taken from the wrappers passed in. RefreshAllValues requests each listed index
 * from the object service, and SetValue records an arriving element in the base data. Changes
 * collects edits until WriteChanges writes each one with its key and then empties the collection.
 */
using System.Collections.Generic;
using System.Linq;
using item.FenriVo.Models.DataObjects;
using Item.Ralvitia.ObjectService;

namespace item.FenriVo.Interop.DataWrapper
{
    internal class UIntArrayWrapper : UIntArrayData, IArrayWrapper
    {
        private readonly List<int> _availableIndices;
        internal ComObjectType ObjectId { get; private set; }
        internal ComObjectType IndexId { get; private set; }

        ComObjectType IDataWrapper.ObjectId { get { return ObjectId; } }

        internal UIntArrayWrapper(UIntData index, UIntData value, params int[] indices)
            : base(value)
        {
            // RefreshAllValues requests these indices alone, and an empty list makes it a no-op.
            _availableIndices = indices.ToList();

            var dataWrapper = (IDataWrapper)value;
            var indexWrapper = (IDataWrapper)index;

            ObjectId = dataWrapper.ObjectId;
            IndexId = indexWrapper.ObjectId;
        }
        
        void IArrayWrapper.SetValue(int index, object value)
        {
            // Unboxing requires a boxed uint, so a boxed int throws InvalidCastException.
            RefreshValue(index, (uint)value);
        }

        void IArrayWrapper.RefreshAllValues(IObjectService objectService)
        {
            foreach (var value in _availableIndices)
            {
                objectService.GetComObjectValue(IndexId, value, ObjectId);
            }
        }

        void IDataWrapper.WriteChanges(IObjectService objectService)
        {
            // The lock covers both the writes and Clear, so an entry added by another holder of
            // this lock cannot be cleared before it is sent.
            lock (Changes)
            {
                foreach (var change in Changes)
                {
                    objectService.WriteComObject(IndexId, change.Key, ObjectId, change.Value);
                }
                Changes.Clear();
                HasChanged = false;
            }
        }

        void IDataWrapper.ReadValues(ComObject source)
        {
            // Is not added to the ObjectService.
        }

    }
}
