/*
 * Holds a floating point controller value with its limits and unit. Value marks the object changed
 * on a real change. VolatileValue, the limits and Unit only notify bindings. Minimum and Maximum
 * are derived, so each limit setter announces the derived property instead of its own.
 */
namespace item.FenriVo.Models.DataObjects
{
    /// <summary>
    /// A floating point controller value with its limits and unit. The effective limits are the
    /// frontend limits where set, else the limits the controller reports.
    /// </summary>
    public class DoubleData : DataObject
    {
        private double _value;
        private double _volatileValue;
        private double _controllerMinimum;
        private double _controllerMaximum;
        private double? _frontendMinimum;
        private double? _frontendMaximum;
        private string _unit;

        public double Value
        {
            get { return _value; }
            set
            {
                // double.Equals treats NaN as equal to NaN, so assigning NaN again does nothing,
                // where == would mark a change each time.
                if (_value.Equals(value)) return;
                _value = value;
                MarkChanged();
                OnPropertyChanged(() => Value);
            }
        }

        /// <summary>
        /// Changing this never marks the object changed, so this edit alone is not written back to
        /// the controller.
        /// </summary>
        public double VolatileValue
        {
            get { return _volatileValue; }
            set
            {
                if (_volatileValue.Equals(value)) return;
                _volatileValue = value;
                OnPropertyChanged(() => VolatileValue);
            }
        }

        public double ControllerMinimum
        {
            get { return _controllerMinimum; }
            // Only Minimum is announced, because bindings read the effective limit;
            // ControllerMinimum raises no notification of its own.
            protected set { _controllerMinimum = value; OnPropertyChanged(() => Minimum); }
        }

        public double ControllerMaximum
        {
            get { return _controllerMaximum; }
            protected set { _controllerMaximum = value; OnPropertyChanged(() => Maximum); }
        }

        public double? FrontendMinimum
        {
            get { return _frontendMinimum; }
            protected set { _frontendMinimum = value; OnPropertyChanged(() => Minimum); }
        }

        public double? FrontendMaximum
        {
            get { return _frontendMaximum; }
            protected set { _frontendMaximum = value; OnPropertyChanged(() => Maximum); }
        }

        public double Minimum
        {
            // The frontend limit wins when set: with no frontend limit and a controller limit of 0
            // this gives 0, and a frontend limit of 5 gives 5 whatever the controller reports.
            get { return _frontendMinimum ?? _controllerMinimum; }
        }

        public double Maximum
        {
            get { return _frontendMaximum ?? _controllerMaximum; }
        }

        public string Unit
        {
            get { return _unit; }
            set { _unit = value; OnPropertyChanged(() => Unit); }
        }
    }
}
