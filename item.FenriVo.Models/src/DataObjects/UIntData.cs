/*
 * Holds an unsigned integer controller value. Value marks the object changed on a real change,
 * while VolatileValue only notifies and is never marked.
 */
namespace item.FenriVo.Models.DataObjects
{
    /// <summary>
    /// An unsigned integer controller value.
    /// </summary>
    public class UIntData : DataObject
    {
        private uint _value;
        private uint _volatileValue;

        public uint Value
        {
            get { return _value; }
            set
            {
                // Equal values return early, so assigning the current value neither marks a change
                // nor notifies.
                if (_value == value) return;
                _value = value;
                MarkChanged();
                OnPropertyChanged(() => Value);
            }
        }

        public uint VolatileValue
        {
            get { return _volatileValue; }
            set
            {
                if (_volatileValue == value) return;
                _volatileValue = value;
                OnPropertyChanged(() => VolatileValue);
            }
        }

        /// <summary>
        /// The limits are plain auto-properties, so setting them raises no change notification.
        /// </summary>
        public uint ControllerMinimum { get; protected set; }

        public uint ControllerMaximum { get; protected set; }
    }
}
