/*
 * Bundles the controller values each step of the initial operation uses into plain holder classes,
 * one class per step. The holders have no logic: reading, writing and the changed flag belong to
 * the data objects they hold. For example, setting an IntData's Value outside a refresh marks that
 * object for write-back. Several steps hold members of the same names, such as ProductData,
 * CurrentLimitSwitch and ReferenceMethod.
 */
using item.FenriVo.Models.DataObjects;

namespace item.FenriVo.Models.InitialOperationNew
{
    public class Connection
    {
        public IntData ConnectionDevice { get; set; }

        public IntData ConnectionStatus { get; set; }
    }

    /// <summary>
    /// Each selection is held as an IntData, so a choice is a number that is written back like any
    /// other integer value.
    /// </summary>
    public class ComponentSelection
    {
        public ProductData CurrentProductData { get; set; }

        public IntData SelectedLinearUnit { get; set; }

        public IntData SelectedMotor { get; set; }

        public IntData SelectedGearBox { get; set; }

        public IntData SelectedLimitSwitch { get; set; }
    }

    public class MotorConfiguration
    {
        public BitmaskData PossibleTransmissionPositions { get; set; }

        public IntData TransmissionPosition { get; set; }
    }

    public class ControllerEnableSettings
    {
        public ProductData ProductData { get; set; }

        public UIntData UnlockSelector { get; set; }
    }

    public class DrivePrerequisites
    {
        public BitmaskData ControllerLockStatus { get; set; }

        public BitmaskData DigitalInputs { get; set; }

        public BitmaskData FsmStatus { get; set; }

        public IntData FsmType { get; set; }

        public ProductData ProductData { get; set; }
    }

    public class ReferenceDriveSettings
    {
        public BitmaskData ConfigWord224 { get; set; }

        public BitmaskData IOPinUsed { get; set; }

        public IntData CurrentLimitSwitch { get; set; }

        public IntData ReferenceMethod { get; set; }

        public IntData ReferenceTrigger { get; set; }

        public ProductData ProductData { get; set; }
    }

    /// <summary>
    /// The positions are DoubleData, so each one carries its own limits and unit alongside its
    /// value.
    /// </summary>
    public class NullPointSelection
    {
        public DoubleData ActualPosition { get; set; }

        public DoubleData OffsetPosition { get; set; }

        public DoubleData SecurityDistance { get; set; }

        public DoubleData UsableDistance { get; set; }

        public IntData CurrentLimitSwitch { get; set; }

        public IntData ReferenceMethod { get; set; }
    }

    /// <summary>
    /// Repeats the members of NullPointSelection and adds ConnectionStatus, FsmType,
    /// ReferenceTrigger and TechModule.
    /// </summary>
    public class FinalizeWizard
    {
        public DoubleData ActualPosition { get; set; }

        public DoubleData OffsetPosition { get; set; }

        public DoubleData SecurityDistance { get; set; }

        public DoubleData UsableDistance { get; set; }

        public IntData CurrentLimitSwitch { get; set; }

        public IntData ReferenceMethod { get; set; }

        public IntData ConnectionStatus { get; set; }

        public IntData FsmType { get; set; }

        public IntData ReferenceTrigger { get; set; }

        public IntData TechModule { get; set; }
    }

    public class InitializationWizard
    {
        public IntData InitializationState { get; set; }

        /// <summary>
        /// Unlike InitializationState, this state is a DoubleData, so it carries limits and a unit
        /// and compares with double.Equals.
        /// </summary>
        public DoubleData PelmeliaInitializationState { get; set; }

        public WordData ErrorCode { get; set; }
    }

    public class RegulatorCalibration
    {
        public IntData Movement { get; set; }

        public IntData MovementStatus { get; set; }

        public IntData IdentMOKStatus { get; set; }
    }

    public class LimitSwitchConfiguration
    {
    }

    public class BasicConfiguration
    {
    }
}
