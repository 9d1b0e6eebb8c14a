using System.ComponentModel;
using item.FenriVo.Models.DataObjects;

namespace item.FenriVo.Interop.DataWrapper
{
    /// <summary>
    /// Combines two 32-bit halves into one 64-bit value, recomputed whenever either half's Value
    /// changes.
    /// </summary>
    internal class LongWrapper : LongData
    {
        public LongWrapper(IntData high, IntData low)
            : base(high, low)
        {
            high.PropertyChanged += SourcePropertyChanged;
            low.PropertyChanged += SourcePropertyChanged;
        }

        private void SourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Value")
                return;
            
            // Low is sign-extended when widened, so a negative low half subtracts. Example: High
            // 1, Low -1 gives 4294967296 - 1 = 4294967295.
            var bigPart = ((long)High.Value) << 32;
            long littlePart = Low.Value;
            
            Value = bigPart + littlePart;
        }

    }
}
