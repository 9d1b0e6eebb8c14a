/*
 * Backs the CANopen parameter page. It builds the choice lists for baud rate and for position,
 * speed and acceleration units, and keeps derived display state in step with the model. A change
 * of the model's position unit rewrites the numerator unit of every speed and acceleration entry
 * and decides whether the feed constant can be edited. A change of either feed-constant factor
 * recomputes the displayed feed constant and the write warning. A feed constant set from outside
 * is sent to the service, while one computed from the factors is marked with InternalUpdate so it
 * is not sent back.
 */
using System;
using System.Linq.Expressions;
using System.Linq;
using System.Collections.Generic;
using LanriRen.AFW.Shared;
using item.FenriVo.Models.DataObjects;
using item.FenriVo.Models.Parameters.Interop;
using item.FenriVo.Services;
using item.FenriVo.Wpf;
using item.FenriVo.Translation;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.ParameterPages.Interop
{
  public class CANOpen : FunctionalPage
  {
    private readonly IServiceInterface _service;

    private TranslatedString _moduleName;
    private bool _hasEtherCat;
    private bool _isFeedConstantEditable;
    private string _feedConstantUnit;
    private double _FeedConstant;
    private bool _WriteWarning;
    /// <summary>
    /// Set only around the assignment in FeedConstantFactor_PropertyChanged, so OnPropertyChanged
    /// can tell a computed feed constant from any other and skip the service call.
    /// </summary>
    private bool InternalUpdate;

    public IEnumerable<ComboBoxEntryUint> Baudrate { get; private set; }
    public IEnumerable<ComboBoxUnitSelectionEntry> PositionUnits { get; private set; }
    public IEnumerable<ComboBoxCompositeUnitEntry> SpeedUnits { get; private set; }
    public IEnumerable<ComboBoxCompositeUnitEntry> AccelerationUnits { get; private set; }

    public TranslatedString ModuleName
    {
      get { return _moduleName; }
      private set
      {
        _moduleName = value;
        OnPropertyChanged(() => ModuleName);
      }
    }

    public bool HasEtherCat
    {
      get { return _hasEtherCat; }
      set
      {
        _hasEtherCat = value;
        OnPropertyChanged(() => HasEtherCat);
      }
    }
    public bool IsFeedConstantEditable
    {
      get { return _isFeedConstantEditable; }
      set
      {
        _isFeedConstantEditable = value;
        OnPropertyChanged(() => IsFeedConstantEditable);
      }
    }

    public String FeedConstantUnit
    {
      get { return _feedConstantUnit; }
      set
      {
        _feedConstantUnit = value;
        OnPropertyChanged(() => FeedConstantUnit);
      }
    }
    public Double FeedConstant
    {
      get { return _FeedConstant; }
      set
      {
        _FeedConstant = value;
        OnPropertyChanged(() => FeedConstant);
      }
    }

    /// <summary>
    /// True after the factors gave a ratio at least 0.1 away from the shown feed constant, and
    /// false after a change that stayed within that margin.
    /// </summary>
    public Boolean WriteWarning
    {
      get { return _WriteWarning; }
      private set
      {
        _WriteWarning = value;
        OnPropertyChanged(() => WriteWarning);
      }
    }
    
    public new item.FenriVo.Models.Parameters.Interop.CANOpen Model { get { return (item.FenriVo.Models.Parameters.Interop.CANOpen)base.Model; } }

    public CANOpen(IServiceInterface service)
      : base(service.GetCANOpen())
    {
      _service = service;
      Title = new TranslatedString("Title_CANOpen");
      HelpResource = "InterOpCANBusHelp";

      // The four lists must exist before the two updates below, because those updates search
      // PositionUnits and iterate SpeedUnits and AccelerationUnits.
      CreateBaudrateEntries();
      CreatePositionUnitEntries();
      CreateSpeedUnitEntries();
      CreateAccelerationUnitEntries();
      UpdateCompositeUnits();
      UpdateFeedConstant();

      Model.TechModule.PropertyChanged += TechModulePropertyChanged;
      Model.PositionUnit.PropertyChanged += PositionUnitPropertyChanged;
      // Both factors share one handler, which reacts to any property they report, not only Value.
      // Until one of them reports a change, FeedConstant keeps its default of 0.
      Model.FeedConstantNumerator.PropertyChanged += FeedConstantFactor_PropertyChanged;
      Model.FeedConstantDivisor.PropertyChanged += FeedConstantFactor_PropertyChanged;

    }

    protected override void Dispose(bool isDisposing)
    {
      if (isDisposing)
      {
        Model.TechModule.PropertyChanged -= TechModulePropertyChanged;
        Model.PositionUnit.PropertyChanged -= PositionUnitPropertyChanged;
      }
      base.Dispose(isDisposing);
    }

    private void CreateBaudrateEntries()
    {
      Baudrate = new List<ComboBoxEntryUint>() 
            {
                new ComboBoxEntryUint(new TranslatedString("ComboBox_FieldBus_Baudrate50000"), 50),
                new ComboBoxEntryUint(new TranslatedString( "ComboBox_FieldBus_Baudrate100000"),100),
                new ComboBoxEntryUint(new TranslatedString( "ComboBox_FieldBus_Baudrate125000"),125),
                new ComboBoxEntryUint(new TranslatedString( "ComboBox_FieldBus_Baudrate250000"),250),
                new ComboBoxEntryUint(new TranslatedString("ComboBox_FieldBus_Baudrate500000"),500),
                new ComboBoxEntryUint(new TranslatedString("ComboBox_FieldBus_Baudrate800000"),800),
                new ComboBoxEntryUint(new TranslatedString("ComboBox_FieldBus_Baudrate1000000"), 1000)
            };
    }
    private void CreatePositionUnitEntries()
    {
      PositionUnits = new List<ComboBoxUnitSelectionEntry>() 
            {   
                new ComboBoxUnitSelectionEntry(new TranslatedString ("ComboBox_Position_Increments"), "Ink", 192),
                new ComboBoxUnitSelectionEntry (new TranslatedString ("ComboBox_Position_Revolutions"), "U", 193),
                new ComboBoxUnitSelectionEntry (new TranslatedString ("ComboBox_Position_Degrees"), "°", 65),
                new ComboBoxUnitSelectionEntry (new TranslatedString( "ComboBox_Position_Meters"), "m", 1),
                new ComboBoxUnitSelectionEntry (new TranslatedString ("ComboBox_Position_Millimeters"), "mm", 2)
            };
    }
    private void CreateSpeedUnitEntries()
    {
      SpeedUnits = new List<ComboBoxCompositeUnitEntry>() 
            {
                new ComboBoxCompositeUnitEntry("min", 208),
                new ComboBoxCompositeUnitEntry("s", 209)
            };
    }
    private void CreateAccelerationUnitEntries()
    {
      AccelerationUnits = new List<ComboBoxCompositeUnitEntry>() 
            {
                new ComboBoxCompositeUnitEntry("min/s", 224),
                new ComboBoxCompositeUnitEntry("s²", 225),
                new ComboBoxCompositeUnitEntry("min²", 226)
            };
    }

    private void FeedConstantFactor_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      // Example: numerator 5 and divisor 2 give 2.5. With 2.0 shown, the gap of 0.5 reaches 0.1,
      // so the warning is raised and 2.5 is shown without a service write. With 2.45 shown, the
      // gap of 0.05 only clears the warning and the shown value stays. A zero divisor with a
      // nonzero numerator gives an infinite ratio, which counts as a change from any finite shown
      // value. 0/0 gives NaN, which never passes the comparison and so only clears the warning.
      var newFeedConstant = (double)Model.FeedConstantNumerator.Value / (double)Model.FeedConstantDivisor.Value;

      if (Math.Abs(FeedConstant - newFeedConstant) >= 0.1)
      {
        WriteWarning = true;
        InternalUpdate = true;
        FeedConstant = newFeedConstant;
        InternalUpdate = false;
      }
      else
        WriteWarning = false;
    }

    private void TechModulePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyEquals<int>(() => Model.TechModule.Value))
      {
        // Only a change of TechModule.Value updates the flag, so HasEtherCat keeps its default of
        // false until then. Options.IsGodModeActive forces it to true.
        HasEtherCat = (Model.TechModule.Value == (int)TechModuleType.EtherCat) || Options.IsGodModeActive;
      }
    }

    private void PositionUnitPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (e.PropertyEquals<UInt32>(() => Model.PositionUnit.Value))
      {
        UpdateCompositeUnits();
        UpdateFeedConstant();
      }
    }

    private void UpdateCompositeUnits()
    {
      // Example: position unit 2 matches the millimeter entry, so every speed and acceleration
      // entry gets "mm" as its numerator. A code that is not in PositionUnits gives "?".
      var containedPositionUnit = PositionUnits.FirstOrDefault(x => x.Value == Model.PositionUnit.Value);

      var unit = containedPositionUnit != null ? containedPositionUnit.Unit : "?";

      foreach (var compositeUnit in SpeedUnits.Concat(AccelerationUnits))
      {
        compositeUnit.NumeratorUnit = unit;
      }
    }
    private void UpdateFeedConstant()
    {
      // Codes 1 and 2 are the meter and millimeter entries of PositionUnits; for 2 the unit
      // becomes "mm/U". For any other code, FeedConstantUnit keeps its previous text and only
      // editing is switched off.
      if (Model.PositionUnit.Value == 1 || Model.PositionUnit.Value == 2) //Meters or Millimeters
      {
        IsFeedConstantEditable = true;

        var containedPositionUnit = PositionUnits.FirstOrDefault(x => x.Value == Model.PositionUnit.Value);

        if (containedPositionUnit != null) FeedConstantUnit = containedPositionUnit.Unit + "/U";
      }
      else
      {
        IsFeedConstantEditable = false;
      }
    }

    protected async override void OnPropertyChanged(PropertyName property)
    {
      // Every notification of this page passes through here. Only a FeedConstant set outside
      // FeedConstantFactor_PropertyChanged reaches SetCANFeedConstant, and that call is made
      // before listeners are notified.
      if (property.Equals<double>(() => FeedConstant) && !InternalUpdate)
      {
        _service.SetCANFeedConstant(FeedConstant);
      }
      base.OnPropertyChanged(property);
    }
  }
}
