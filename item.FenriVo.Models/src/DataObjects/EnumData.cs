using System.Collections.Generic;

namespace item.FenriVo.Models.DataObjects
{
    /// <summary>
    /// A read-only controller value shown through a table of texts keyed by the value.
    /// </summary>
    public class EnumData : DataObject
    {
        private int _value;

        public IDictionary<int, string> Translations { get; private set; }

        public int Value
        {
            get { return _value; }
            protected set
            {
                if (_value == value) return;
                _value = value;
                OnPropertyChanged(() => Value);
                OnPropertyChanged(() => Text);
            }
        }

        /// <summary>
        /// Gets the text of the current value, or null when the table has none.
        /// </summary>
        public string Text
        {
            get
            {
                string text;
                return Translations.TryGetValue(_value, out text) ? text : null;
            }
        }

        public EnumData(IDictionary<int, string> translations)
        {
            Translations = translations;
        }
    }
}
