/*
 * Stores a 32-bit integer and exposes it through a nested indexer as four 8-bit octets, with index
 * 0 as the lowest byte. Every write, whole or by octet, goes through the internal Value setter,
 * which raises a change notification for Octets. The overridden handler then flags the object as
 * changed unless it is refreshing or write-back is suppressed.
 */
using System;
using LanriRen.AFW.Shared;

namespace item.FenriVo.Models.DataObjects
{
    public class WordData : DataObject
    {
        private int _value;

        public OctetValues Octets { get; private set; }

        internal int Value
        {
            get { return _value; }
            set
            {
                _value = value;
                OnPropertyChanged(() => Octets);
            }
        }

        public WordData()
            : base()
        {
            Octets = new OctetValues(this);
        }

        protected override void OnPropertyChanged(PropertyName property)
        {
            if (property.Equals(() => Octets) && !IsRefreshing && !SuppressWriteBack)
            {
                HasChanged = true;
            }

            base.OnPropertyChanged(property);
        }

        public class OctetValues
        {
            private WordData _parent;

            public int this[int index]
            {
                get
                {
                    ValidateIndex(index);

                    // Shifts the wanted byte down to the bottom and masks it; for Value 0x12345678
                    // and index 1 this gives 0x56.
                    return (_parent.Value >> (index * 8)) & 0x000000ff;
                }
                set
                {
                    ValidateIndex(index);

                    int highmask = 0xff << (index * 8);

                    // Clears the target byte with the inverted mask, then ORs the new value in at
                    // that position; for index 1 the mask is 0xff00.
                    _parent.Value = (_parent.Value & ~highmask) | (value << (index * 8));
                }
            }

            internal OctetValues(WordData parent)
            {
                _parent = parent;
            }

            private void ValidateIndex(int value)
            {
                if (value > 3) throw new OctetIndexException();
            }

            public void SetWord(int values)
            {
                _parent.Value = values;
            }

            public int GetWord()
            {
                return _parent.Value;
            }

            protected class OctetIndexException : ApplicationException
            {
                internal OctetIndexException() : base("Invalid index! Valid indices for octets are between 0 and 3.") { }
            }

        }
    }
}
