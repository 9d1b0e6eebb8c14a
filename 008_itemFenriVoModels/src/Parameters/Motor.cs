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
        public UIntData AutomaticBrake { get; set; }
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

    public class BrakingResistance
    {
    }

    public class AngleTransmitter
    {
    }

    public class PowerFactorControl
    {
    }

    public class CommandLine
    {
    }
}
