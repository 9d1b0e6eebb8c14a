/*
 * Binds one int controller object. ReadValues loads the value, its volatile copy and the limits
 * while IsRefreshing is set. WriteChanges writes Value back under the same object id.
 */
using item.FenriVo.Models.DataObjects;
using Item.Ralvitia.ObjectService;

namespace item.FenriVo.Interop.DataWrapper
{
    internal class IntWrapper : IntData, IDataWrapper
    {
        internal ComObjectType ObjectId { get; private set; }

        ComObjectType IDataWrapper.ObjectId { get { return ObjectId; } }

        internal IntWrapper(ComObjectType objectId)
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
            Value = source.GetValue<int>();
            VolatileValue = Value;
            // The limits come from iMinValue and iMaxValue cast to int, not from the MinValue and
            // MaxValue that the double wrapper reads.
            ControllerMinimum = (int)source.iMinValue;
            ControllerMaximum = (int)source.iMaxValue;
            HasChanged = false;
            IsRefreshing = false;
        }
    }
}
