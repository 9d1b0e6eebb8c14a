using item.FenriVo.Models.DataObjects;
using System.Collections.Generic;

namespace item.FenriVo.Models.InitialOperation
{
  #region LinearUnitSelection
  /// <summary>
  /// Holds the data model for the selection of a linear unit
  /// </summary>
  public class LinearUnitSelection
  {
    /// <summary>
    /// Gets or sets the available linear units.
    /// </summary>
    /// <value>
    /// The available linear units.
    /// </value>
    public List<LinearUnit> AvailableLinearUnits { get; set; }

    /// <summary>
    /// Gets or sets the available gear boxes.
    /// </summary>
    /// <value>
    /// The available gear boxes.
    /// </value>
    public List<GearBox> AvailableGearBoxes { get; set; }

    /// <summary>
    /// Gets or sets the selected linear unit.
    /// </summary>
    /// <value>
    /// The selected linear unit.
    /// </value>
    public IntData SelectedLinearUnit { get; set; }

    /// <summary>
    /// Gets or sets the selected gear box.
    /// </summary>
    /// <value>
    /// The selected gear box.
    /// </value>
    public IntData SelectedGearBox { get; set; }

    /// <summary>
    /// Gets or sets the selected gear reduction.
    /// </summary>
    /// <value>
    /// The selected gear reduction.
    /// </value>
    public DoubleData SelectedGearReduction { get; set; }

    /// <summary>
    /// Gets or sets the selected feed constant.
    /// </summary>
    /// <value>
    /// The selected feed constant.
    /// </value>
    public DoubleData SelectedFeedConstant { get; set; }

    /// <summary>
    /// Gets or sets the selected maximal speed.
    /// </summary>
    /// <value>
    /// The selected maximal speed.
    /// </value>
    public DoubleData SelectedMaximalSpeed { get; set; }

    /// <summary>
    /// Gets or sets the selected speed regulation acceleration.
    /// </summary>
    /// <value>
    /// The selected speed regulation acceleration.
    /// </value>
    public DoubleData SelectedSpeedRegulationAcceleration { get; set; }

    /// <summary>
    /// Gets or sets the selected total distance.
    /// </summary>
    /// <value>
    /// The selected total distance.
    /// </value>
    public DoubleData SelectedTotalDistance { get; set; }

    /// <summary>
    /// Gets or sets the selected security distance.
    /// </summary>
    /// <value>
    /// The selected security distance.
    /// </value>
    public DoubleData SelectedSecurityDistance { get; set; }

    /// <summary>
    /// Gets or sets the selected detent torque compensation.
    /// </summary>
    /// <value>
    /// The selected detent torque compensation.
    /// </value>
    public BitmaskData SelectedDetentTorqueCompensation { get; set; }

    /// <summary>
    /// Gets or sets the type of the selected end switch.
    /// </summary>
    /// <value>
    /// The type of the selected end switch.
    /// </value>
    public BitmaskData SelectedEndSwitch { get; set; }

    /// <summary>
    /// Gets or sets the selected torque treshold.
    /// </summary>
    /// <value>
    /// The selected torque treshold.
    /// </value>
    public DoubleData SelectedTorqueTreshold { get; set; }

    /// <summary>
    /// Gets or sets the selected speed control gain.
    /// </summary>
    /// <value>
    /// The selected speed control gain.
    /// </value>
    public DoubleData SelectedSpeedControlGain { get; set; }

    /// <summary>
    /// Gets or sets the selected speed control time.
    /// </summary>
    /// <value>
    /// The selected speed control time.
    /// </value>
    public DoubleData SelectedSpeedControlTime { get; set; }

    /// <summary>
    /// Gets or sets the selected position control gain.
    /// </summary>
    /// <value>
    /// The selected position control gain.
    /// </value>
    public DoubleData SelectedPositionControlGain { get; set; }

    /// <summary>
    /// Gets or sets the selected dead range positive.
    /// </summary>
    /// <value>
    /// The selected dead range positive.
    /// </value>
    public DoubleData SelectedDeadRangePositive { get; set; }

    /// <summary>
    /// Gets or sets the selected dead range negative.
    /// </summary>
    /// <value>
    /// The selected dead range negative.
    /// </value>
    public DoubleData SelectedDeadRangeNegative { get; set; }

    /// <summary>
    /// Gets or sets the selected following error.
    /// </summary>
    /// <value>
    /// The selected following error.
    /// </value>
    public DoubleData SelectedFollowingError { get; set; }

    /// <summary>
    /// Gets or sets the selected minimal position.
    /// </summary>
    /// <value>
    /// The selected minimal position.
    /// </value>
    public DoubleData SelectedMinimalPosition { get; set; }

    /// <summary>
    /// Gets or sets the selected maximal position.
    /// </summary>
    /// <value>
    /// The selected maximal position.
    /// </value>
    public DoubleData SelectedMaximalPosition { get; set; }

    /// <summary>
    /// Gets or sets the selected total feed constant.
    /// </summary>
    /// <value>
    /// The selected total feed constant.
    /// </value>
    public DoubleData SelectedTotalFeedConstant { get; set; }
  }
  #endregion
}
