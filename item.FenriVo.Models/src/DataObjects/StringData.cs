/*
 * Holds a text controller value, marked changed only when the text differs.
 */
namespace item.FenriVo.Models.DataObjects
{
    /// <summary>
    /// A text controller value.
    /// </summary>
    public class StringData : DataObject
    {
        private string _value;

        public string Value
        {
            get { return _value; }
            set
            {
                // String == compares contents, so the same text in another instance is no change.
                if (_value == value) return;
                _value = value;
                MarkChanged();
                OnPropertyChanged(() => Value);
            }
        }
    }
}
