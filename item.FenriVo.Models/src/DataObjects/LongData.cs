namespace item.FenriVo.Models.DataObjects
{
    /// <summary>
    /// A 64-bit value made of two 32-bit controller values; derived types compute Value from them.
    /// </summary>
    public class LongData : DataObject
    {
        private long _value;

        public IntData High { get; private set; }

        public IntData Low { get; private set; }

        public long Value
        {
            get { return _value; }
            protected set
            {
                if (_value == value) return;
                _value = value;
                OnPropertyChanged(() => Value);
            }
        }

        public LongData(IntData high, IntData low)
        {
            High = high;
            Low = low;
        }
    }
}
