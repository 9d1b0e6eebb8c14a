/*
 * Connects an indexed array of doubles to a COM object. Each element is addressed by the index
 * object id, the element index and the value object id. The constructor takes both ids from the
 * wrapper objects behind the data it is given. RefreshAllValues reads every listed index back, and
 * WriteChanges sends the pending Changes and then clears them; ReadValues does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Item.Ralvitia.ObjectService;
using item.FenriVo.Models.DataObjects;
using item.FenriVo.Services;

namespace item.FenriVo.Interop.DataWrapper
{
  public class ArrayWrapper: ArrayData, IDataWrapper
  {
    /// <summary>
    /// These are the only indices read on refresh. They are fixed at construction, and a duplicate
    /// is read twice.
    /// </summary>
    List<Int32> _availableIndices;

    public bool IsRefreshingValues { get; set; }


    internal ComObjectType ObjectId { get; private set; }

    internal ComObjectType IndexId { get; private set; }

    ComObjectType IDataWrapper.ObjectId
    {
      get { return ObjectId; }
    }


    public ArrayWrapper(IntData index, DoubleData value, params Int32[] availableIndices)
      : base(value)
    {
      _availableIndices = availableIndices.ToList();

      // The casts throw InvalidCastException unless the arguments really are DoubleWrapper and
      // IntWrapper instances.
      var data = (DoubleWrapper)value;
      var indexData = (IntWrapper)index;

      ObjectId = data.ObjectId;
      IndexId = indexData.ObjectId;
    }

    #region RefreshAllValues()

    internal void RefreshAllValues(IObjectService objectService, IGuiDispatcher dispatcher)
    {
      // For indices {0, 2}, this makes two reads, (IndexId, 0, ObjectId) and (IndexId, 2,
      // ObjectId), followed by a single Values notification.
      _availableIndices.ForEach(i => RefreshValue(i, objectService.GetComObjectValue<Double>(IndexId, i, ObjectId)));
      OnPropertyChanged(() => Values);
    }
    #endregion

    #region IDataWrapper methods

    void IDataWrapper.WriteChanges(IObjectService objectService)
    {
      // The lock on Changes spans both the loop and the Clear, so code that locks the same object
      // cannot add an entry that is then cleared without being sent.
      lock (Changes)
      {
        try
        {
          // The finally block resets this flag even if a write throws; in that case Changes and
          // HasChanged are left unchanged.
          IsRefreshingValues = true;

          foreach (var change in Changes)
          {
            objectService.WriteComObject(IndexId, change.Key, ObjectId, change.Value);
          }

          Changes.Clear();
          HasChanged = false;
        }
        finally
        {
          IsRefreshingValues = false;
        }
      }
    }


    void IDataWrapper.ReadValues(ComObject source)
    {}
    #endregion

  }
}
