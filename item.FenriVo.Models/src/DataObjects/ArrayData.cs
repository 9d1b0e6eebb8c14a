using System.Collections.Generic;

namespace item.FenriVo.Models.DataObjects
{
  /// <summary>
  /// Represents an array of <see cref="DoubleData"/>.
  /// </summary>
  public class ArrayData : DataObject
  {
    private double _minimum;
    private double _maximum;
    private string _unit;


    /// <summary>
    /// Gets <see cref="DoubleData"/> containing the values.
    /// </summary>
    /// <value>
    /// The value object.
    /// </value>
    protected DoubleData ValueObject { get; private set; }

    /// <summary>
    /// Gets an indexer for addressing a single element of the array.
    /// </summary>
    /// <value>
    /// The values.
    /// </value>
    public ArrayValues Values { get; private set; }

    /// <summary>
    /// Gets or sets the minimum value.
    /// </summary>
    /// <value>
    /// The minimum.
    /// </value>
    public double Minimum
    {
      get { return _minimum; }
      set
      {
        _minimum = value;
        OnPropertyChanged(() => Minimum);
      }
    }

    /// <summary>
    /// Gets or sets the maximum value.
    /// </summary>
    /// <value>
    /// The maximum.
    /// </value>
    public double Maximum
    {
      get { return _maximum; }
      set
      {
        _maximum = value;
        OnPropertyChanged(() => Maximum);
      }
    }

    /// <summary>
    /// Gets or sets the unit.
    /// </summary>
    /// <value>
    /// The unit.
    /// </value>
    public string Unit
    {
      get { return _unit; }
      set
      {
        _unit = value;
        OnPropertyChanged(() => Unit);
      }
    }

    /// <summary>
    /// Gets the changed values.
    /// </summary>
    /// <value>
    /// The changes.
    /// </value>
    protected Dictionary<int, double> Changes { get; private set; } = new Dictionary<int, double>();


    /// <summary>
    /// Initializes a new instance of the <see cref="ArrayData"/> class.
    /// </summary>
    /// <param name="value">The <see cref="DoubleData"/> object to use.</param>
    public ArrayData(DoubleData value)
    {
      // Values is created first because the Minimum, Maximum and Unit setters below raise change
      // notifications, and anything listening may already read Values.
      Values = new ArrayValues(this);

      Minimum = value.Minimum;
      Maximum = value.Maximum;
      Unit = value.Unit;

      ValueObject = value;

      // The subscription keeps the limits and unit in step with the wrapped object; it is never
      // removed, so the wrapped object holds a reference to this array for as long as it lives.
      ValueObject.PropertyChanged += OnObjectPropertyChanged;
    }

    /// <summary>
    /// Handles the PropertyChanged event of the inner <see cref="DoubleData"/> object.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
    private void OnObjectPropertyChanged(object sender, global::System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Only these three properties are mirrored; a change to the wrapped object's own value is
      // not copied into any element.
      if (sender == ValueObject && e.PropertyName == "Unit")
      {
        Unit = ValueObject.Unit;
      }
      if (sender == ValueObject && e.PropertyName == "Minimum")
      {
        Minimum = ValueObject.Minimum;
      }
      if (sender == ValueObject && e.PropertyName == "Maximum")
      {
        Maximum = ValueObject.Maximum;
      }
    }

    /// <summary>
    /// Refreshes the value of an element of internal cache.
    /// </summary>
    /// <param name="index">The index of the element.</param>
    /// <param name="value">The new value.</param>
    protected void RefreshValue(int index, double value)
    {
      // Updates the cache without recording a change or setting HasChanged, so values read back
      // from the device are not written out again.
      Values.Set(index, value);
    }

    /// <summary>
    /// Applies the value of an element of internal cache.
    /// </summary>
    /// <param name="index">The index of the element.</param>
    /// <param name="value">The value.</param>
    internal void ApplyValue(int index, double value)
    {
      // Changes is the lock object so that the cache update, the change record and HasChanged are
      // applied together.
      lock (Changes)
      {
        Values.Set(index, value);
        // Writing the same index twice keeps only the last value, so each index is sent once with
        // its newest value.
        Changes[index] = value;
        HasChanged = true;
      }
    }

    #region ArrayValues
    /// <summary>
    /// Represents an array of <see cref="double"/>. Used by <see cref="ArrayData"/>.
    /// </summary>
    public class ArrayValues
    {
      private ArrayData _parent;
      private Dictionary<int, double> _cache;


      /// <summary>
      /// Gets or sets the value at a given index.
      /// </summary>
      /// <value>
      /// The value.
      /// </value>
      public double this[int index]
      {
        get
        {
          if (_cache.ContainsKey(index))
          {
            return _cache[index];
          }

          // An index never set or refreshed reads as NaN rather than 0, so a missing element can
          // be told apart from a real zero.
          return double.NaN;
        }
        set
        {
          // Writes go through the parent so that every user assignment is recorded as a pending
          // change.
          _parent.ApplyValue(index, value);
        }
      }


      /// <summary>
      /// Initializes a new instance of the <see cref="ArrayValues"/> class.
      /// </summary>
      /// <param name="parent">The parent <see cref="ArrayData"/>.</param>
      internal ArrayValues(ArrayData parent)
      {
        _cache = new Dictionary<int, double>();
        _parent = parent;
      }
      
      /// <summary>
      /// Sets the specified index.
      /// </summary>
      /// <param name="index">The index.</param>
      /// <param name="value">The value.</param>
      internal void Set(int index, double value)
      {
        _cache[index] = value;
      }
    }
    #endregion
  }
}
