/*
 * Links word data to one COM object id. ReadValues loads the object's int into Octets and clears
 * HasChanged, and WriteChanges sends the current word back through the object service under that
 * id.
 */
using item.FenriVo.Models.DataObjects;
using Item.Ralvitia.ObjectService;

namespace item.FenriVo.Interop.DataWrapper
{
    internal class WordWrapper : WordData, IDataWrapper
    {
        internal ComObjectType ObjectId { get; private set; }

        ComObjectType IDataWrapper.ObjectId
        {
            get { return this.ObjectId; }
        }

        internal WordWrapper(ComObjectType objectId)
        {
            this.ObjectId = objectId;
        }

        void IDataWrapper.WriteChanges(IObjectService objectService)
        {
            objectService.WriteComObject(this.ObjectId, this.Octets.GetWord());
        }

        void IDataWrapper.ReadValues(ComObject source)
        {
            this.IsRefreshing = true;
            this.Octets.SetWord(source.GetValue<int>());
            // Cleared after the load so that a value just read from the source does not count as
            // an unwritten change.
            this.HasChanged = false;
            this.IsRefreshing = false;
        }
    }
}
