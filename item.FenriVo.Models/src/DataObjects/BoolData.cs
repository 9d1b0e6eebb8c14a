/*
 * Holds a boolean controller value whose setter marks the object changed through MarkChanged and
 * notifies bindings, but only on a real change.
 */
namespace item.FenriVo.Models.DataObjects
{
    /// <summary>
    /// A boolean controller value.
    /// </summary>
    public class BoolData : DataObject
    {
        private bool _value;

        public bool Value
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
    }
}
