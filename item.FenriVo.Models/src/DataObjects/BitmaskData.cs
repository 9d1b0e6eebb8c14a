using System;
using LanriRen.AFW.Shared;

namespace item.FenriVo.Models.DataObjects
{
  /// <summary>
  /// Represents a bit mask value.
  /// </summary>
  public class BitmaskData : DataObject
  {
    private int _value;

    #region Properties

    /// <summary>
    /// Gets an indexer for setting or reading individual bits.
    /// </summary>
    /// <value>
    /// The values.
    /// </value>
    public BitValues Values { get; private set; }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    /// <value>
    /// The value.
    /// </value>
    public int Value
    {
      get { return _value; }
      set
      {
        _value = value;
        // Value is announced for the views that show the whole mask; Values follows, because that
        // is the name the HasChanged check in OnPropertyChanged tests for.
        OnPropertyChanged(() => Value);
        OnPropertyChanged(() => Values);
      }
    }
    #endregion
    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="BitmaskData"/> class.
    /// </summary>
    public BitmaskData()
    {
      Values = new BitValues(this);
    }
    #endregion
    #region Methods
    /// <summary>
    /// Called when a property has changed.
    /// </summary>
    /// <param name="property">The property.</param>
    protected override void OnPropertyChanged(PropertyName property)
    {
      // A bit change counts as a user edit only outside a refresh and while write-back is not
      // suppressed; otherwise the new value is shown without being marked for writing.
      if (property.Equals<BitValues>(() => Values) && !IsRefreshing && !DataObject.SuppressWriteBack)
      {
        HasChanged = true;
      }
      base.OnPropertyChanged(property);
    }
    #endregion
    #region BitValues
    /// <summary>
    /// Represents a bit mask value. Used by <see cref="item.FenriVo.Models.DataObjects.BitmaskData"/>.
    /// </summary>
    public class BitValues
    {
      private BitmaskData _parent;


      /// <summary>
      /// Gets or sets the bool value of a single bit by its index.
      /// </summary>
      /// <param name="index">The zero based index of the bit.</param>
      /// <value>
      /// The value.
      /// </value>
      public bool this[int index]
      {
        // Only the low five bits of index count for a shift of an int, so index 33 reads bit 1;
        // valid indexes are 0 to 31. Example: a mask of 5 has bits 0 and 2 set.
        get { return ((_parent.Value & (1 << index)) != 0); }
        set
        {
          if (!value)
          {
            // Clears only this bit; with a mask of 7 and index 1 the result is 5. Each set raises
            // a change notification, even when the bit already had that state.
            _parent.Value &= ~(1 << index);
          }
          else
          {
            _parent.Value |= (1 << index);
          }
        }
      }
      

      /// <summary>
      /// Initializes a new instance of the <see cref="BitValues"/> class.
      /// </summary>
      /// <param name="parent">The parent.</param>
      internal BitValues(BitmaskData parent)
      {
        _parent = parent;
      }


      /// <summary>
      /// Sets the bitmask.
      /// </summary>
      /// <param name="values">The values.</param>
      public void SetBitmask(int values)
      {
        // Replaces all bits at once and raises a single notification, so it counts as a change
        // just as setting one bit does.
        _parent.Value = values;
      }

      /// <summary>
      /// Gets the bitmask.
      /// </summary>
      /// <returns></returns>
      public int GetBitmask()
      {
        return _parent.Value;
      }
    }
    #endregion
  }
}
