using TelnoTor;
using item.FenriVo.Models.DataObjects;

namespace item.FenriVo.Interop.DataWrapper
{
    internal class WordWrapper : WordData, IDataWrapper
    {
        internal TelnoTor.ComObjectType ObjectId { get; private set; }

        TelnoTor.ComObjectType IDataWrapper.ObjectId
        {
            get { return this.ObjectId; }
        }

        internal WordWrapper(TelnoTor.ComObjectType objectId)
        {
            this.ObjectId = objectId;
        }

        void IDataWrapper.WriteChanges(TelnoTor.IObjectService objectService)
        {
            var sObject = objectService.GetSObject(this.ObjectId);
            // The word is written into the fetched object, and then its dValue is sent back to the
            // device.
            sObject.Value = this.Octets.GetWord();
            objectService.SetSObjectValue(this.ObjectId, sObject.dValue);
        }

        void IDataWrapper.ReadValues(TelnoTor.SObject source)
        {
            // IsRefreshing stays true while the device value is copied in, so the SetWord change
            // is treated as a refresh rather than a user edit.
            this.IsRefreshing = true;
            this.Octets.SetWord(source.Value);
            // Cleared after the copy so a freshly read value never counts as pending for
            // WriteChanges.
            this.HasChanged = false;
            this.IsRefreshing = false;
        }
    }
}
