using item.FenriVo.Models.DataObjects;
using System.Collections.Generic;

namespace item.FenriVo.Models.InitialOperation
{
  #region MotorDataInitialization
  /// <summary>
  /// Holds the data model for the motor data selection
  /// </summary>
  public class MotorDataSelection
  {
    /// <summary>
    /// Gets or sets the nominal current.
    /// </summary>
    /// <value>
    /// The nominal current.
    /// </value>
    public DoubleData NominalCurrent { get; set; }

    /// <summary>
    /// Gets or sets the maximal current.
    /// </summary>
    /// <value>
    /// The maximal current.
    /// </value>
    public DoubleData MaximalCurrent { get; set; }

    /// <summary>
    /// Gets or sets the maximal speed.
    /// </summary>
    /// <value>
    /// The maximal speed.
    /// </value>
    public DoubleData MaximalSpeed { get; set; }

    /// <summary>
    /// Gets or sets the torque constant.
    /// </summary>
    /// <value>
    /// The torque constant.
    /// </value>
    public DoubleData TorqueConstant { get; set; }

    /// <summary>
    /// Gets or sets the pole pairs.
    /// </summary>
    /// <value>
    /// The pole pairs.
    /// </value>
    public DoubleData PolePairs { get; set; }

    /// <summary>
    /// Gets or sets the angle encoder connector.
    /// </summary>
    /// <value>
    /// The angle encoder connector.
    /// </value>
    public DoubleData AngleEncoderConnector { get; set; }

    /// <summary>
    /// Gets or sets the angle encoder offset.
    /// </summary>
    /// <value>
    /// The angle encoder offset.
    /// </value>
    public DoubleData AngleEncoderOffset { get; set; }

    /// <summary>
    /// Gets or sets the direction.
    /// </summary>
    /// <value>
    /// The direction.
    /// </value>
    public DoubleData Direction { get; set; }

    /// <summary>
    /// Gets or sets the digital temperature.
    /// </summary>
    /// <value>
    /// The digital temperature.
    /// </value>
    public DoubleData DigitalTemperature { get; set; }

    /// <summary>
    /// Gets or sets the analog temperature limit.
    /// </summary>
    /// <value>
    /// The analog temperature limit.
    /// </value>
    public DoubleData AnalogTemperatureLimit { get; set; }

    /// <summary>
    /// Gets or sets the i2 t time.
    /// </summary>
    /// <value>
    /// The i2 t time.
    /// </value>
    public DoubleData I2TTime { get; set; }

    /// <summary>
    /// Gets or sets the available motors.
    /// </summary>
    /// <value>
    /// The available motors.
    /// </value>
    public List<MotorData> AvailableMotors { get; set; }

    /// <summary>
    /// Gets or sets the available sensor units.
    /// </summary>
    /// <value>
    /// The available sensor units.
    /// </value>
    public List<SensorUnit> AvailableSensorUnits { get; set; }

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
    /// Gets or sets the regulator unlock.
    /// </summary>
    /// <value>
    /// The regulator unlock.
    /// </value>
    public IntData RegulatorUnlock { get; set; }

    /// <summary>
    /// Gets or sets the temperature data.
    /// </summary>
    /// <value>
    /// The temperature data.
    /// </value>
    public BitmaskData TemperatureData { get; set; }

    /// <summary>
    /// Gets or sets the selected motor nominal current.
    /// </summary>
    /// <value>
    /// The selected motor nominal current.
    /// </value>
    public DoubleData SelectedMotorNominalCurrent { get; set; }

    /// <summary>
    /// Gets or sets the selected motor maximal current.
    /// </summary>
    /// <value>
    /// The selected motor maximal current.
    /// </value>
    public DoubleData SelectedMotorMaximalCurrent { get; set; }

    /// <summary>
    /// Gets or sets the selected motor torque constant.
    /// </summary>
    /// <value>
    /// The selected motor torque constant.
    /// </value>
    public DoubleData SelectedMotorTorqueConstant { get; set; }

    /// <summary>
    /// Gets or sets the selected motor maximal speed.
    /// </summary>
    /// <value>
    /// The selected motor maximal speed.
    /// </value>
    public DoubleData SelectedMotorMaximalSpeed { get; set; }

    /// <summary>
    /// Gets or sets the selected motor angle encoder offset.
    /// </summary>
    /// <value>
    /// The selected motor angle encoder offset.
    /// </value>
    public DoubleData SelectedMotorAngleEncoderOffset { get; set; }

    /// <summary>
    /// Gets or sets the selected motor.
    /// </summary>
    /// <value>
    /// The selected motor.
    /// </value>
    public IntData SelectedMotor { get; set; }
  }
  #endregion
}
