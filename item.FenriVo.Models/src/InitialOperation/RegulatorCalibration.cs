using item.FenriVo.Models.DataObjects;

namespace item.FenriVo.Models.InitialOperation
{
  #region RegulaterCalibration
  /// <summary>
  /// Holds the data model for the regulator calibration
  /// </summary>
  public class RegulatorCalibration
  {
    /// <summary>
    /// Gets or sets the current gain.
    /// </summary>
    /// <value>
    /// The current gain.
    /// </value>
    public DoubleData CurrentGain { get; set; }

    /// <summary>
    /// Gets or sets the current time.
    /// </summary>
    /// <value>
    /// The current time.
    /// </value>
    public DoubleData CurrentTime { get; set; }

    /// <summary>
    /// Gets or sets the speed control gain.
    /// </summary>
    /// <value>
    /// The speed control gain.
    /// </value>
    public DoubleData SpeedControlGain { get; set; }

    /// <summary>
    /// Gets or sets the speed control time.
    /// </summary>
    /// <value>
    /// The speed control time.
    /// </value>
    public DoubleData SpeedControlTime { get; set; }

    /// <summary>
    /// Gets or sets the speed actual filter.
    /// </summary>
    /// <value>
    /// The speed actual filter.
    /// </value>
    public DoubleData SpeedActualFilter { get; set; }

    /// <summary>
    /// Gets or sets the position control gain.
    /// </summary>
    /// <value>
    /// The position control gain.
    /// </value>
    public DoubleData PositionControlGain { get; set; }

    /// <summary>
    /// Gets or sets the dead range positive.
    /// </summary>
    /// <value>
    /// The dead range positive.
    /// </value>
    public DoubleData DeadRangePositive { get; set; }

    /// <summary>
    /// Gets or sets the dead range negative.
    /// </summary>
    /// <value>
    /// The dead range negative.
    /// </value>
    public DoubleData DeadRangeNegative { get; set; }

    /// <summary>
    /// Gets or sets the maximum correction speed.
    /// </summary>
    /// <value>
    /// The maximum correction speed.
    /// </value>
    public DoubleData MaxCorrectionSpeed { get; set; }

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
