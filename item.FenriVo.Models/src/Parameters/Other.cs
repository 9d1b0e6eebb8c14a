using item.FenriVo.Models.DataObjects;

namespace item.FenriVo.Models.Parameters
{
    public class SetPoint
    {
    }
}

namespace item.FenriVo.Models.Parameters.IO
{
    /// <summary>
    /// Each member is the controller object of the same name in the device library (ComObject.Name).
    /// </summary>
    public class AnalogInput
    {
        public DoubleData OffsetAIN0 { get; set; }

        public DoubleData OffsetAIN1 { get; set; }

        public DoubleData OffsetAIN2 { get; set; }

        public DoubleData SpeedSetpointAIN0 { get; set; }

        public DoubleData SpeedSetpointAIN1 { get; set; }

        public DoubleData SpeedSetpointAIN2 { get; set; }

        public DoubleData TorqueSetpointAIN0 { get; set; }

        public DoubleData TorqueSetpointAIN1 { get; set; }

        public DoubleData TorqueSetpointAIN2 { get; set; }

        public DoubleData PositionSetpointAIN0 { get; set; }

        public DoubleData FilterTimeAIN0 { get; set; }

        public DoubleData SafeZeroAIN0 { get; set; }
    }

    /// <summary>
    /// Each member is the controller object of the same name in the device library (ComObject.Name).
    /// </summary>
    public class AnalogOutput
    {
        public IntData AnalogueMonitorAOUT0 { get; set; }

        public IntData AnaloguemonitorAOUT1 { get; set; }

        /// <summary>
        /// The scales in the unit of the monitored object; the device library converts them to and
        /// from the controller's inverse scale.
        /// </summary>
        public DoubleData AnaloguemonitorScaleAOUT0 { get; set; }

        public DoubleData AnaloguemonitorScaleAOUT1 { get; set; }

        public IntData AOUT0KONumber { get; set; }

        public IntData AOUT1KONumber { get; set; }

        public DoubleData FixedVoltageAOUT0 { get; set; }

        public DoubleData FixedVoltageAOUT1 { get; set; }
    }

    /// <summary>
    /// Each member is the controller object of the same name in the device library (ComObject.Name).
    /// </summary>
    public class DigitalInput
    {
        public IntData DiginPosBit0 { get; set; }

        public IntData DiginPosBit1 { get; set; }

        public IntData DiginPosBit2 { get; set; }

        public IntData DiginPosBit3 { get; set; }

        public IntData DiginPosBit4 { get; set; }

        public IntData DiginPosBit5 { get; set; }

        public IntData DiginPosBit6 { get; set; }

        public IntData DiginPosBit7 { get; set; }

        public IntData DiginSampleInput { get; set; }

        public IntData DiginStartPositioning { get; set; }

        public IntData DigitalHalt { get; set; }

        public IntData DiginJogNegative { get; set; }

        public IntData DiginJogPositive { get; set; }

        public IntData DiginRefStart { get; set; }

        public IntData DiginGotoHome { get; set; }

        public IntData DiginNEXT1 { get; set; }

        public IntData DiginNEXT2 { get; set; }

        public IntData DiginGotoStart { get; set; }

        public IntData DiginStop { get; set; }

        public IntData DiginStartStop { get; set; }

        public IntData DiginRefSwitch { get; set; }

        public IntData DiginSetupMode { get; set; }
    }

    /// <summary>
    /// Each member is the controller object of the same name in the device library (ComObject.Name).
    /// </summary>
    public class DigitalOutput
    {
        public IntData DigitalOutputFunctions { get; set; }

        public BitmaskData DigitalOutputs { get; set; }
    }
}

namespace item.FenriVo.Models.Parameters.Safety
{
    /// <summary>
    /// Each member is the controller object of the same name in the device library (ComObject.Name).
    /// </summary>
    public class SafetyParameters
    {
        public DoubleData SpeedLimitPositive { get; set; }

        public DoubleData SpeedLimitNegative { get; set; }

        public DoubleData SWEndswitchMaximumHigh { get; set; }

        public DoubleData SWEndswitchMinimumHigh { get; set; }

        public DoubleData QuickStopDecel { get; set; }

        public DoubleData HWLimitswitchDecel { get; set; }

        public DoubleData PositioningRangeDecel { get; set; }

        public DoubleData Override { get; set; }
    }

    /// <summary>
    /// Each member is the controller object of the same name in the device library (ComObject.Name).
    /// </summary>
    public class SafetyModule
    {
        public IntData FSMTyp { get; set; }

        public IntData FSMHWRevision { get; set; }

        public IntData FSMSWRevision { get; set; }

        public StringData FSMSerialNumber { get; set; }

        public DoubleData FSMDiscrepancyTime { get; set; }

        public BitmaskData FSMStatus { get; set; }

        public BitmaskData FSMInputs { get; set; }
    }

    /// <summary>
    /// Each member is the controller object of the same name in the device library (ComObject.Name).
    /// </summary>
    public class SafetyMonitoring
    {
        public DoubleData ShutdownFollowingErrorHigh { get; set; }

        public DoubleData OverSpeedProtection { get; set; }

        public DoubleData I2tTime { get; set; }

        public DoubleData I2tPowerStage { get; set; }

        public DoubleData I2tMotor { get; set; }
    }

    /// <summary>
    /// Each member is the controller object of the same name in the device library (ComObject.Name).
    /// </summary>
    public class ErrorManagement
    {
        public IntArrayData ErrorAction { get; set; }

        public IntArrayData ErrorMinAction { get; set; }
    }
}

namespace item.FenriVo.Models.Dashboard
{
    public class DashboardWizard
    {
    }

    public class StatusModel
    {
    }

    public class ActualValues
    {
    }

    public class Oscilloscope
    {
    }

    public class IOMonitor
    {
    }
}

namespace item.FenriVo.Models.FileWizard
{
    public class FileWizard
    {
    }
}

namespace item.FenriVo.Models.SidebarItems
{
    public class SystemReport
    {
    }
}

namespace item.FenriVo.Models.CommandLine
{
    /// <summary>
    /// A value to write to a controller object addressed by index and subindex.
    /// </summary>
    public class CommandLineInput
    {
        public short Index { get; set; }

        public byte Subindex { get; set; }

        public int Value { get; set; }
    }

    /// <summary>
    /// The value read from a controller object addressed by index and subindex.
    /// </summary>
    public class CommandLineResult
    {
        public short Index { get; set; }

        public byte Subindex { get; set; }

        public int Value { get; set; }
    }
}
