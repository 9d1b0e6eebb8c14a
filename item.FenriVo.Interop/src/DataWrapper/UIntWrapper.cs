/*
 * Binds one uint controller object. ReadValues loads the value, its volatile copy and the limits
 * while IsRefreshing is set. WriteChanges sends Value back under the object id.
 */
using item.FenriVo.Models.DataObjects;
using Item.Ralvitia.ObjectService;

namespace item.FenriVo.Interop.DataWrapper
{
    internal class UIntWrapper : UIntData, IDataWrapper
    {
        internal ComObjectType ObjectId { get; private set; }

        ComObjectType IDataWrapper.ObjectId { get { return ObjectId; } }

        internal UIntWrapper(ComObjectType objectId)
        {
            ObjectId = objectId;
        }

        void IDataWrapper.WriteChanges(IObjectService objectService)
        {
            objectService.WriteComObject(ObjectId, Value);
        }

        void IDataWrapper.ReadValues(ComObject source)
        {
            IsRefreshing = true;
            Value = source.GetValue<uint>();
            VolatileValue = Value;
            // The limits reuse the integer fields iMinValue and iMaxValue, the same ones the int
            // wrapper reads, cast to uint.
            ControllerMinimum = (uint)source.iMinValue;
            ControllerMaximum = (uint)source.iMaxValue;
            HasChanged = false;
            IsRefreshing = false;
        }

    }
}
