/*
 * Mirrors one COM integer as a bitmask. WriteChanges sends the whole mask taken from Values, and
 * ReadValues loads it from a ComObject. The read is bracketed by IsRefreshing, and HasChanged is
 * reset afterwards so that loading does not count as an edit. Each IsAvailable set raises a
 * property change.
 */
using System;
using Item.Ralvitia.ObjectService;
using item.FenriVo.Models.DataObjects;

namespace item.FenriVo.Interop.DataWrapper
{
  class BitmaskWrapper : BitmaskData, IDataWrapper
  {
    private bool _isAvailable;

    internal ComObjectType ObjectId { get; private set; }

    public bool IsAvailable 
    {
      get { return _isAvailable; }
      set
      {
        _isAvailable = value;
        OnPropertyChanged(() => IsAvailable);
      }
    }

    ComObjectType IDataWrapper.ObjectId
    {
      get { return ObjectId; }
    }


    internal BitmaskWrapper(ComObjectType objectId)
    {
      ObjectId = objectId;
    }

    void IDataWrapper.WriteChanges(IObjectService objectService)
    {
      // The full mask is written on every call, even if no bit changed.
      objectService.WriteComObject(ObjectId, Values.GetBitmask());
    }


    void IDataWrapper.ReadValues(ComObject source)
    {
      IsRefreshing = true;
      // Clearing this first means IsAvailable is false while the mask is being replaced.
      IsAvailable = false;

      // Only a source flagged VALID (read from the controller) is read; anything else leaves the
      // mask zeroed and IsAvailable false.
      if (source.HasFlag(ComStatusFlags.VALID))
      {
        Values.SetBitmask(source.GetValue<Int32>());
        IsAvailable = true;
      }
      else
      {
        Values.SetBitmask(0);
      }

      // This runs after SetBitmask, so the loaded value is never reported as a pending change.
      HasChanged = false;
      IsRefreshing = false;
    }
  }
}
