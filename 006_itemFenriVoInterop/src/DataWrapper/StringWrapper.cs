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
        /// The three program-name objects go through the service's Name property rather than a COM
        /// object write.
        /// </summary>
        void IDataWrapper.WriteChanges(IObjectService objectService)
        {
            switch (ObjectId)
            {
                case ComObjectType.P1511ProgramName:
                case ComObjectType.P1512SubProgram1Name:
                case ComObjectType.P1513SubProgram2Name:
                    objectService.Name = Value;
                    break;
                default:
                    objectService.WriteComObject(ObjectId, Value);
                    break;
            }
        }

        /// <summary>
        /// IsRefreshing keeps this read from counting as a user edit.
        /// </summary>
        void IDataWrapper.ReadValues(ComObjectValue source)
        {
            IsRefreshing = true;
            Value = source.GetValue<string>();
            HasChanged = false;
            IsRefreshing = false;
        }
    }
}
