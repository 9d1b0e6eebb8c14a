using item.FenriVo.Models.DataObjects;

namespace item.FenriVo.Models.InitialOperation
{
  #region DeviceCalibration
  /// <summary>
  /// Holds the data model for the device calibration
  /// </summary>
  public class DeviceCalibration
  {
    /// <summary>
    /// Gets or sets the torque treshold.
    /// </summary>
    /// <value>
    /// The torque treshold.
    /// </value>
    public DoubleData TorqueTreshold { get; set; }

    /// <summary>
    /// Gets or sets the unlock selector.
    /// </summary>
    /// <value>
    /// The unlock selector.
    /// </value>
    public IntData UnlockSelector { get; set; }

    /// <summary>
    /// Gets or sets the total distance.
    /// </summary>
    /// <value>
    /// The total distance.
    /// </value>
    public DoubleData TotalDistance { get; set; }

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
    /// Gets or sets the reference switch.
    /// </summary>
    /// <value>
    /// The reference switch.
    /// </value>
    public DoubleData ReferenceSwitch { get; set; }

    /// <summary>
    /// Gets or sets the movement.
    /// </summary>
    /// <value>
    /// The movement.
    /// </value>
    public IntData Movement { get; set; }

    /// <summary>
    /// Gets or sets the movement status.
    /// </summary>
    /// <value>
    /// The movement status.
    /// </value>
    public IntData MovementStatus { get; set; }

    /// <summary>
    /// Gets or sets the ident mok status.
    /// </summary>
    /// <value>
    /// The ident mok status.
    /// </value>
    public IntData IdentMOKStatus { get; set; }

    /// <summary>
    /// Gets or sets the minimum position.
    /// </summary>
    /// <value>
    /// The minimum position.
    /// </value>
    public DoubleData MinimumPosition { get; set; }

    /// <summary>
    /// Gets or sets the maximum position.
    /// </summary>
    /// <value>
    /// The maximum position.
    /// </value>
    public DoubleData MaximumPosition { get; set; }

    /// <summary>
    /// Gets or sets the current position.
    /// </summary>
    /// <value>
    /// The current position.
    /// </value>
    public DoubleData CurrentPosition { get; set; }
  }
  #endregion
}
