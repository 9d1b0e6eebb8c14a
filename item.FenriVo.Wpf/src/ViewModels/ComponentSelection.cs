using item.FenriVo.Services;
using LanriRen.AFW.Wpf;
using ComponentSelectionModel = item.FenriVo.Models.InitialOperationNew.ComponentSelection;

namespace item.FenriVo.Wpf.ViewModels
{
    /// <summary>
    /// The chosen linear unit, motor, gearbox and limit switch (product numbers, 0 = none) and
    /// whether the controller's product data already holds them.
    /// </summary>
    public class ComponentSelection : ViewModel<ComponentSelectionModel>
    {
        private readonly IServiceInterface _service;

        /// <summary>
        /// A linear unit and a motor are required; gearbox and limit switch may stay empty.
        /// </summary>
        public bool HasRequiredSelection
        {
            get { return Model.SelectedLinearUnit.Value != 0 && Model.SelectedMotor.Value != 0; }
        }

        /// <summary>
        /// True once the controller's product data shows the selected motor.
        /// </summary>
        public bool HasAppliedComponents
        {
            get
            {
                var motor = Model.CurrentProductData.Motor;
                return motor != null && motor.ItemNumber == Model.SelectedMotor.Value;
            }
        }

        public ComponentSelection(IServiceInterface service)
            : base(service.GetComponentSelection())
        {
            _service = service;
        }

        /// <summary>
        /// Reads the selections back from the controller, dropping unsaved choices.
        /// </summary>
        public void ResetToCurrentData()
        {
            _service.RefreshObjects(Model.SelectedLinearUnit, Model.SelectedMotor, Model.SelectedGearBox, Model.SelectedLimitSwitch);
        }
    }
}
