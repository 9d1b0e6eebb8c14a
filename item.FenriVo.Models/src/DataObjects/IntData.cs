/*
 * Holds an integer controller value. Value marks the object changed on a real change outside a
 * refresh. VolatileValue is a pending edit that only notifies until ApplyVolatileValue copies it
 * into Value.
 */
namespace item.FenriVo.Models.DataObjects
{
    /// <summary>
    /// An integer controller value. VolatileValue holds an edit that is applied to Value only by
    /// ApplyVolatileValue.
    /// </summary>
    public class IntData : DataObject
    {
        private int _value;
        private int _volatileValue;

        public int Value
        {
            get { return _value; }
            set
            {
                if (_value == value) return;
                _value = value;
                MarkChanged();
                OnPropertyChanged(() => Value);
            }
        }

        public int VolatileValue
        {
            get { return _volatileValue; }
            set
            {
                if (_volatileValue == value) return;
                _volatileValue = value;
                OnPropertyChanged(() => VolatileValue);
            }
        }

        public int ControllerMinimum { get; protected set; }

        public int ControllerMaximum { get; protected set; }

        public void ApplyVolatileValue()
        {
            // Goes through the Value setter. With Value 3 and VolatileValue 5, Value becomes 5 and
            // HasChanged turns true unless the object is refreshing; equal values change nothing.
            Value = VolatileValue;
        }
    }
}
