using System.Collections.Generic;
using item.FenriVo.Models.DataObjects;
using Item.Ralvitia.ObjectService;

namespace item.FenriVo.Interop.DataWrapper
{
    /// <summary>
    /// Read-only view of a controller value shown through the translation table keyed by its
    /// integer value.
    /// </summary>
    internal class EnumWrapper : EnumData, IDataWrapper
    {
        internal ComObjectType ObjectId { get; private set; }

        ComObjectType IDataWrapper.ObjectId { get { return ObjectId; } }

        internal EnumWrapper(ComObjectType objectId, IDictionary<int, string> translations)
            : base(translations)
        {
            ObjectId = objectId;
        }

        void IDataWrapper.ReadValues(ComObject source)
        {
            // The controller may hold the value as int or uint; a value not flagged signed is read as
            // uint.
            if (source.HasFlag(ComStatusFlags.SIGNEDVALUE))
            {
                Value = source.GetValue<int>();
                return;
            }

            // The cast is unchecked, so a uint above int.MaxValue wraps to a negative key.
            Value = (int)source.GetValue<uint>();
        }

        void IDataWrapper.WriteChanges(IObjectService objectService)
        {
            // Nothing to implement as this is a readonly wrapper.
        }
    }
}
