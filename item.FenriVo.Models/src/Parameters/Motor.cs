using System.Collections.Generic;
using item.FenriVo.Models.DataObjects;
using item.FenriVo.Models.InitialOperation;

namespace item.FenriVo.Models.Parameters.Motor
{
    public class MotorDataParameter
    {
        public List<MotorData> AvailableMotors { get; set; }

        public IntData CurrentMotor { get; set; }

        public BitmaskData TemperatureData { get; set; }
    }

    public class RegulatorUnlock
    {
        public ProductData ProductData { get; set; }

        public UIntData UnlockSelector { get; set; }
    }

    public class MotorBrake
    {
        /// <summary>
        /// Gets or sets the automatic holding brake time in seconds (the controller object's TIME unit).
        /// </summary>
        public DoubleData AutomaticBrake { get; set; }
    }

    public class Regulator
    {
        public IntData Movement { get; set; }

        public IntData MovementStatus { get; set; }
    }

    public class Platform
    {
        public DoubleData TorqueRise { get; set; }

        public DoubleData TorqueNegativeRise { get; set; }

        public DoubleData TorqueReduction { get; set; }

        public DoubleData TorqueNegativeReduction { get; set; }

        public DoubleData SpeedRegulationAcceleration { get; set; }

        public DoubleData SpeedRegulationNegativeAcceleration { get; set; }

        public DoubleData SpeedRegulationDeceleration { get; set; }

        public DoubleData SpeedRegulationNegativeDeceleration { get; set; }
    }

    /// <summary>
    /// Each member is the controller object of the same name in the device library (ComObject.Name).
    /// </summary>
    public class BrakingResistance
    {
        public IntData BrakingResistorExt { get; set; }

        public DoubleData I2tBremschopper { get; set; }
    }

    /// <summary>
    /// Each member is the controller object of the same name in the device library (ComObject.Name).
    /// </summary>
    public class AngleTransmitter
    {
        public IntData ResolverSetup { get; set; }

        public IntData ResolverEnabling { get; set; }

        public IntData ResolverResolution { get; set; }

        public IntData ResolverSelKommutier { get; set; }

        public IntData ResolverSelSpeedRPM { get; set; }

        public IntData ResolverSelActualPosition { get; set; }

        public DoubleData ResolverOffset { get; set; }
    }

    /// <summary>
    /// Each member is the controller object of the same name in the device library (ComObject.Name).
    /// </summary>
    public class PowerFactorControl
    {
        public IntData PowerFactorCorrection { get; set; }

        public DoubleData I2tPFC { get; set; }
    }

    public class CommandLine
    {
    }
}
