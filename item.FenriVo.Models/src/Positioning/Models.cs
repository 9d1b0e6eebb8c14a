using LanriRen.AFW.Shared;
using item.FenriVo.Models.DataObjects;

namespace item.FenriVo.Models.Positioning
{
    public class ReferenceDrive
    {
        public IntData ConnectionStatus { get; set; }

        public IntData ReferenceMethod { get; set; }

        public BitmaskData EncoderStatus { get; set; }

        public BitmaskData ReferenceSwitchType { get; set; }

        public UIntArrayData ThresholdActive { get; set; }

        public ProductData ProductData { get; set; }
    }

    public class CourseProgram
    {
        public UIntData ActiveWaypoint { get; set; }

        public UIntData DigitalInputs { get; set; }

        public IntData ApproachPosition { get; set; }

        public IntData HomePosition { get; set; }

        public IntData StartPosition { get; set; }

        public IntData Next1 { get; set; }

        public IntData Next2 { get; set; }

        public IntData OperationMode { get; set; }

        public IntData PositionCachePercentage { get; set; }

        public BitmaskData ConfigWord224 { get; set; }

        public DoubleData CurrentPosition { get; set; }

        public DoubleData MinimumPosition { get; set; }

        public DoubleData MaximumPosition { get; set; }

        public BoolData IsMoving { get; set; }

        public ProductData ProductData { get; set; }
    }

    public class TestDrive
    {
        public IntData ConnectionStatus { get; set; }

        public DoubleArrayData PositionSpeed { get; set; }

        public DoubleArrayData PositionAcceleration { get; set; }

        public DoubleArrayData PositionDeceleration { get; set; }

        public DoubleData RevDistance { get; set; }
    }

    /// <summary>
    /// Indexes of the motion profile tables (PositionSpeed, PositionAcceleration, PositionDeceleration):
    /// position records. Reversion is the record the device library's reversing runs.
    /// </summary>
    public enum ProfileSegments
    {
        Reversion = 261,
    }

    public enum PositionMode
    {
        Absolute,
        Relative,
        RelativeToTarget,
    }

    public enum SignalMode
    {
        ExecuteProgram,
        AppendProgram,
        Ignore,
    }

    /// <summary>
    /// One entry of the course program: a target position, how it is approached, and the entries
    /// that follow it. A change of the position or of its speed and ramps is announced, so the page
    /// editing one entry writes it to the controller; the position only when it really changes, as
    /// the page sets it again from its throttled editor.
    /// </summary>
    public class PositionData : WpfModel
    {
        private double _position, _drivingSpeed, _acceleration, _deceleration;

        public int Index { get; set; }

        public int? IndexNext1 { get; set; }

        public int? IndexNext2 { get; set; }

        public double Position { get { return _position; } set { if (_position != (_position = value)) OnPropertyChanged(() => Position); } }

        public PositionMode Mode { get; set; }

        public double DrivingSpeed { get { return _drivingSpeed; } set { _drivingSpeed = value; OnPropertyChanged(() => DrivingSpeed); } }

        public double Acceleration { get { return _acceleration; } set { _acceleration = value; OnPropertyChanged(() => Acceleration); } }

        public double Deceleration { get { return _deceleration; } set { _deceleration = value; OnPropertyChanged(() => Deceleration); } }

        public double FinalVelocity { get; set; }

        public double StartDelay { get; set; }

        public double PositionTime { get; set; }

        public double RouteTrigger { get; set; }

        public double MaximumTorque { get; set; }

        public double ToleranceTime { get; set; }

        public bool TorqueControl { get; set; }

        public bool TriggersDigitalOut { get; set; }

        public bool HasLimitedTorque { get; set; }

        public SignalMode SignalModeStart { get; set; }

        public SignalMode SignalModeNext { get; set; }

        public SignalMode SignalModeStop { get; set; }

        public PositionData()
        {
        }

        public PositionData(int index)
        {
            Index = index;
        }

        public PositionData Clone()
        {
            return (PositionData)MemberwiseClone();
        }
    }
}
