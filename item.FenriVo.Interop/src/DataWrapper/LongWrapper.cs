/*
 * Joins two int halves into one long and recomputes Value whenever either half reports a Value
 * change.
 */
using System.ComponentModel;
using item.FenriVo.Models.DataObjects;

namespace item.FenriVo.Interop.DataWrapper
{
    internal class LongWrapper : LongData
    {
        public LongWrapper(IntData high, IntData low)
            : base(high, low)
        {
            // Other property changes on the halves are filtered out in the handler.
            high.PropertyChanged += SourcePropertyChanged;
            low.PropertyChanged += SourcePropertyChanged;
        }

        private void SourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Value")
                return;
            
            // Low is widened unsigned, as the controller's 64-bit values are. Example: High 1,
            // Low -1 gives 4294967296 + 4294967295.
            var bigPart = ((long)High.Value) << 32;
            long littlePart = (uint)Low.Value;
            
            // High is sign-extended before the shift, so High -1 with Low 0 gives -4294967296.
            // When both halves change, Value is set once after each change.
            Value = bigPart + littlePart;
        }

    }
}
