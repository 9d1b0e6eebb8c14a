/*
 * Binds one string controller object. ReadValues loads the text with IsRefreshing set and clears
 * HasChanged. WriteChanges routes the current Value either to the service's Name or to a COM
 * object write, depending on the object id.
 */
using item.FenriVo.Models.DataObjects;
using Item.Ralvitia.ObjectService;
using item.FenriVo.Translation;

namespace item.FenriVo.Interop.DataWrapper
{
    internal class StringWrapper : StringData, IDataWrapper
    {
        internal ComObjectType ObjectId { get; private set; }

        ComObjectType IDataWrapper.ObjectId { get { return ObjectId; } }

        internal StringWrapper(ComObjectType objectId)
            : base()
        {
            ObjectId = objectId;
        }
        
        /// <summary>
        /// The three name objects go through the service's Name property rather than a COM
        /// object write.
        /// </summary>
        void IDataWrapper.WriteChanges(IObjectService objectService)
        {
            switch (ObjectId)
            {
                case ComObjectType.ILMUNAME1:
                case ComObjectType.ILMUNAME2:
                case ComObjectType.ILMUNAME3:
                    // All three ids set the one Name property, so whichever of these wrappers
                    // writes last decides the name.
                    objectService.Name = Value;
                    break;
                default:
                    objectService.WriteComObject(ObjectId, Value);
                    break;
            }
        }

        void IDataWrapper.ReadValues(ComObject source)
        {
            IsRefreshing = true;
            // Unlike the numeric wrappers, only the text is loaded, with no volatile copy and no
            // limits.
            Value = source.GetValue<string>();
            HasChanged = false;
            IsRefreshing = false;
        }
    }
}
