/*
 * Runs an ordered series of checks on the drive's live state and reports the first one that fails
 * as CurrentCheck. IsValidated is true only when every check passes. The checks read bit views on
 * the model: controller lock status, FSM status and type, and digital inputs. The constructor
 * wires change events from these sources, and from product data, to recompute the result. A change
 * of controller also updates the IsC3 and IsBLSeries flags. Both paths then ask WPF to requery
 * commands.
 */
using LanriRen.AFW.Wpf;
using item.FenriVo.Services;
using item.FenriVo.Models.InitialOperation;
using item.FenriVo.Models.InitialOperationNew;
using item.FenriVo.Translation;
using item.FenriVo.Models.DataObjects;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Windows.Input;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperationNew
{
    public class DrivePrerequisites : ViewModel<Models.InitialOperationNew.DrivePrerequisites>
    {
        /// <summary>
        /// Members appear in the same order in which RefreshCheckState tests them; Ok means no
        /// check failed.
        /// </summary>
        public enum CheckState
        {
            IntermediateCircuitVoltage,
            SafetyCircuit,
            PowerStageEnabling,
            ControllerEnabling,
            Ok
        }

        private IServiceInterface _service;
        private CheckState _currentCheck;
        private bool _isValidated;
        private bool _isC3;
        private bool _isBLSeries;

        /// <summary>
        /// This and the following setters raise PropertyChanged only when the value actually
        /// changes.
        /// </summary>
        public CheckState CurrentCheck
        {
            get { return _currentCheck; }
            private set
            {
                if (_currentCheck != value)
                {
                    _currentCheck = value;
                    OnPropertyChanged(() => CurrentCheck);
                }
            }
        }

        public bool IsValidated
        {
            get { return _isValidated; }
            private set
            {
                if (_isValidated != value)
                {
                    _isValidated = value;
                    OnPropertyChanged(() => IsValidated);
                }
            }
        }

        public bool IsC3
        {
            get { return _isC3; }
            private set
            {
                if (_isC3 != value)
                {
                    _isC3 = value;
                    OnPropertyChanged(() => IsC3);
                }
            }
        }

        public bool IsBLSeries
        {
            get { return _isBLSeries; }
            private set
            {
                if (_isBLSeries != value)
                {
                    _isBLSeries = value;
                    OnPropertyChanged(() => IsBLSeries);
                }
            }
        }

        /// <summary>
        /// The checks and the controller type are evaluated once here, then on every change.
        /// </summary>
        public DrivePrerequisites(IServiceInterface service) :
            base(service.GetDrivePrerequisites())
        {
            _service = service;

            Model.ControllerLockStatus.PropertyChanged += CheckPropertyChanged;
            Model.DigitalInputs.PropertyChanged += CheckPropertyChanged;
            Model.FsmType.PropertyChanged += CheckPropertyChanged;
            Model.FsmStatus.PropertyChanged += CheckPropertyChanged;

            Model.ProductData.PropertyChanged += RefreshControllerType;

            // A synthetic event named after Controller is passed so the same filtered handler
            // computes the series flags at startup.
            RefreshControllerType(this, new PropertyChangedEventArgs("Controller"));
            // Runs the checks unconditionally, whether or not the handler's name filter matched.
            RefreshCheckState();
        }

        /// <summary>
        /// The first failing condition wins, in priority order. For example, if lock status bit 16
        /// is set and input bit 5 is clear, the result is IntermediateCircuitVoltage and the power
        /// stage check is never reached. The safety circuit check applies only when the FSM type is
        /// STO and FSM status bit 15 is clear. The two input checks are skipped when no controller
        /// is known, and each applies only if the controller requires that input: RequiresDin4 with
        /// input bit 5, RequiresDin5 with input bit 6.
        /// </summary>
        private void RefreshCheckState()
        {
            if (Model.ControllerLockStatus.Values[16])
            {
                CurrentCheck = CheckState.IntermediateCircuitVoltage;
            }
            else if (!Model.FsmStatus.Values[15] && Model.FsmType.Value == (int)FsmType.STO)
            {
                CurrentCheck = CheckState.SafetyCircuit;
            }
            else if (Model.ProductData.Controller != null && !Model.DigitalInputs.Values[5] && Model.ProductData.Controller.RequiresDin4)
            {
                CurrentCheck = CheckState.PowerStageEnabling;
            }
            else if (Model.ProductData.Controller != null && !Model.DigitalInputs.Values[6] && Model.ProductData.Controller.RequiresDin5)
            {
                CurrentCheck = CheckState.ControllerEnabling;
            }
            else
            {
                CurrentCheck = CheckState.Ok;
            }

            // Validation is derived only from CurrentCheck, so it changes exactly when the check
            // result reaches or leaves Ok.
            IsValidated = CurrentCheck == CheckState.Ok;
        }

        /// <summary>
        /// All four sources share this handler: a change of the bit views ("Values") or of the
        /// FSM type ("Value") re-runs the checks. Requerying makes WPF re-evaluate CanExecute for
        /// bound commands.
        /// </summary>
        private void CheckPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyEquals(() => Model.DigitalInputs.Values) || e.PropertyEquals(() => Model.FsmType.Value))
            {
                RefreshCheckState();
                CommandManager.InvalidateRequerySuggested();
            }
        }

        private void RefreshControllerType(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyEquals(() => Model.ProductData.Controller))
            {
                // The null-conditional operator makes both flags false when no controller is set;
                // the two series values exclude each other.
                IsC3 = Model.ProductData.Controller?.Series == "C3";
                IsBLSeries = Model.ProductData.Controller?.Series == "BL";
                RefreshCheckState();
                CommandManager.InvalidateRequerySuggested();
            }
        }
    }
}
