using item.FenriVo.Translation;
using LanriRen.AFW.Shared;

namespace item.FenriVo.Wpf.ViewModels
{
    /// <summary>
    /// One choice of a combo box: the text shown and the value it stands for.
    /// </summary>
    public class ComboBoxEntry<T> : WpfModel
    {
        public TranslatedString Name { get; private set; }

        public T Value { get; private set; }

        public ComboBoxEntry(TranslatedString name, T value)
        {
            Name = name;
            Value = value;
        }
    }

    public class ComboBoxEntry : ComboBoxEntry<int>
    {
        public ComboBoxEntry(TranslatedString name, int value)
            : base(name, value)
        {
        }
    }

    public class ComboBoxEntryUint : ComboBoxEntry<uint>
    {
        public ComboBoxEntryUint(TranslatedString name, uint value)
            : base(name, value)
        {
        }
    }

    /// <summary>
    /// A unit choice that also carries the unit's symbol (e.g. "mm").
    /// </summary>
    public class ComboBoxUnitSelectionEntry : ComboBoxEntry<uint>
    {
        public string Unit { get; private set; }

        public ComboBoxUnitSelectionEntry(TranslatedString name, string unit, uint value)
            : base(name, value)
        {
            Unit = unit;
        }
    }

    /// <summary>
    /// A composite unit such as "mm/s": the denominator is fixed, the numerator follows the
    /// chosen position unit; Unit is the text shown.
    /// </summary>
    public class ComboBoxCompositeUnitEntry : ComboBoxEntry<uint>
    {
        private string _numeratorUnit;

        public string DenominatorUnit { get; private set; }

        public string NumeratorUnit
        {
            get { return _numeratorUnit; }
            set
            {
                _numeratorUnit = value;
                OnPropertyChanged(() => NumeratorUnit);
                OnPropertyChanged(() => Unit);
            }
        }

        public string Unit
        {
            get { return NumeratorUnit + "/" + DenominatorUnit; }
        }

        public ComboBoxCompositeUnitEntry(string denominatorUnit, uint value)
            : base(null, value)
        {
            DenominatorUnit = denominatorUnit;
        }
    }

    /// <summary>
    /// A unit choice given by its base-unit code and decimal scale, as a fieldbus stores it.
    /// </summary>
    public class ComboBoxUnitEntry : ComboBoxEntry
    {
        public int Unit { get; private set; }

        public int Scale { get; private set; }

        public ComboBoxUnitEntry(TranslatedString name, int value, int unit, int scale)
            : base(name, value)
        {
            Unit = unit;
            Scale = scale;
        }
    }
}
