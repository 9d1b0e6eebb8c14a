using item.FenriVo.Models.DataObjects;

namespace item.FenriVo.Models.InitialOperation
{
  #region FinalizeWizard
  /// <summary>
  /// Holds the data model for the finalize wizard
  /// </summary>
  public class FinalizeWizard
  {
    /// <summary>
    /// Gets or sets the end switch0.
    /// </summary>
    /// <value>
    /// The end switch0.
    /// </value>
    public DoubleData EndSwitch0 { get; set; }

    /// <summary>
    /// Gets or sets the end switch1.
    /// </summary>
    /// <value>
    /// The end switch1.
    /// </value>
    public DoubleData EndSwitch1 { get; set; }

    /// <summary>
    /// Gets or sets the position area maximum.
    /// </summary>
    /// <value>
    /// The position area maximum.
    /// </value>
    public DoubleData PositionAreaMaximum { get; set; }

    /// <summary>
    /// Gets or sets the type of the end switch.
    /// </summary>
    /// <value>
    /// The type of the end switch.
    /// </value>
    public BitmaskData EndSwitchType { get; set; }
  }
  #endregion
}
