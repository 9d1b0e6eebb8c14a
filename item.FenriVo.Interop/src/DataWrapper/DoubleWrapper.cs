/*
 * Binds one double controller object to its data model. ReadValues loads the value, its volatile
 * copy and the controller limits from a ComObject. WriteChanges sends the current Value whole
 * under the same object id.
 */
using item.FenriVo.Models.DataObjects;
using Item.Ralvitia.ObjectService;

namespace item.FenriVo.Interop.DataWrapper
{
    internal class DoubleWrapper : DoubleData, IDataWrapper
    {
        internal ComObjectType ObjectId { get; private set; }

        ComObjectType IDataWrapper.ObjectId { get { return ObjectId; } }

        internal DoubleWrapper(ComObjectType objectId)
        {
            ObjectId = objectId;
        }

        void IDataWrapper.WriteChanges(IObjectService objectService)
        {
            objectService.WriteComObject(ObjectId, Value);
        }

        void IDataWrapper.ReadValues(ComObject source)
        {
            // IsRefreshing spans the loading assignments, and HasChanged is cleared before
            // IsRefreshing ends, so a read leaves nothing marked as changed.
            IsRefreshing = true;
            Value = source.GetValue<double>();
            VolatileValue = Value;
            ControllerMinimum = source.MinValue;
            ControllerMaximum = source.MaxValue;
            HasChanged = false;
            IsRefreshing = false;
        }

        /// <summary>
        /// Gives internal code access to the base FrontendMinimum, and null passes through
        /// unchanged.
        /// </summary>
        internal void SetFrontendMinimum(double? minimum)
        {
            FrontendMinimum = minimum;
        }

        internal void SetFrontendMaximum(double? maximum)
        {
            FrontendMaximum = maximum;
        }
    }
}
