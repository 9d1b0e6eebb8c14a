/*
 * Code-behind for a XAML control in which the user picks one of eight motor positions and flips a
 * direction. Click handlers write ChosenMotorSpot, and its change callback raises PropertyChanged
 * for all eight IsXSelected flags and for ChosenMotorSpot, so bindings to those computed getters
 * refresh. IsLeftForward is flipped by a click or a mouse down and notifies through its own
 * callback. The ShowMotor_ and ShowDirectionSelection switches default to true and raise
 * PropertyChanged only from their CLR setters.
 */
namespace item.FenriVo.Wpf.Controls
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;

    public partial class RALVITIAControl: INotifyPropertyChanged
    {
        #region Enumerators


        /// <summary>
        /// None (0) is the default of ChosenMotorSpot and means no motor spot is chosen.
        /// </summary>
        public enum MotorSpot
        {
            None = 0,
            UpperLeft = 1,
            UpperRight = 2,
            LowerLeft = 3,
            LowerRight = 4,
            Left = 5,
            Right = 6,
            MiddleTop = 7,
            MiddleBottom = 8,
        }

        #endregion // Enumerators

        public RALVITIAControl()
        {
            // Loads the control's XAML part, so named elements and event hookups exist only after
            // this call.
            InitializeComponent();
        }

        #region DependencyProperties

        /// <summary>
        /// Registered under the name ChosenMotorSpot, matching the CLR wrapper rather than the
        /// field. Binds two-way by default, so a bound source receives every spot chosen by a
        /// click.
        /// </summary>
        public static DependencyProperty MotorSpotProperty = DependencyProperty.Register(
            "ChosenMotorSpot",
            typeof(MotorSpot),
            typeof(RALVITIAControl),
            new FrameworkPropertyMetadata(MotorSpot.None, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnMotorSpotPropertyChanged)
        );

        /// <summary>
        /// Defaults to true and binds two-way by default, so the direction flipped by the handlers
        /// is written back to a bound source.
        /// </summary>
        public static DependencyProperty IsLeftForwardProperty = DependencyProperty.Register(
            "IsLeftForward",
            typeof(bool),
            typeof(RALVITIAControl),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsLeftForwardChanged)
        );

        /// <summary>
        /// Only a default text; nothing in this code changes it or ties it to IsLeftForward.
        /// </summary>
        public static DependencyProperty ForwardTextProperty = DependencyProperty.Register(
            "ForwardText",
            typeof(string),
            typeof(RALVITIAControl),
            new FrameworkPropertyMetadata("vorwärts")
        );

        public MotorSpot ChosenMotorSpot
        {
            get { return (MotorSpot)GetValue(MotorSpotProperty); }
            set { SetValue(MotorSpotProperty, value); }
        }

        public bool IsLeftForward
        {
            get { return (bool)GetValue(IsLeftForwardProperty); }
            set { SetValue(IsLeftForwardProperty, value); }
        }

        public string ForwardText
        {
            get { return (string)GetValue(ForwardTextProperty); }
            set { SetValue(ForwardTextProperty, value); }
        }

        #endregion // DependencyProperties

        #region Visibility Properties

        /// <summary>
        /// Returns if Motor Lower Left is selected.
        /// </summary>
        public bool IsLowerLeftSelected
        {
            // These selection flags have no storage of their own and are computed from
            // ChosenMotorSpot. Their change notifications come only from
            // OnMotorSpotPropertyChanged, so a new flag needs a getter here and a line there.
            get { return this.ChosenMotorSpot == MotorSpot.LowerLeft; }
        }

        /// <summary>
        /// Returns if Motor Upper Left is selected.
        /// </summary>
        public bool IsUpperLeftSelected
        {
            get { return this.ChosenMotorSpot == MotorSpot.UpperLeft; }
        }

        /// <summary>
        /// Returns if Motor Lower Right is selected.
        /// </summary>
        public bool IsLowerRightSelected
        {
            get { return this.ChosenMotorSpot == MotorSpot.LowerRight; }
        }

        /// <summary>
        /// Returns if Motor Upper Right is selected.
        /// </summary>
        public bool IsUpperRightSelected
        {
            get { return this.ChosenMotorSpot == MotorSpot.UpperRight; }
        }

        /// <summary>
        /// Returns if Motor Right is selected.
        /// </summary>
        public bool IsRightSelected
        {
            get { return this.ChosenMotorSpot == MotorSpot.Right; }
        }

        /// <summary>
        /// Returns if Motor Middle Top is selected.
        /// </summary>
        public bool IsMiddleTopSelected
        {
            get { return this.ChosenMotorSpot == MotorSpot.MiddleTop; }
        }

        /// <summary>
        /// Returns if Motor Middle Bottom is selected.
        /// </summary>
        public bool IsMiddleBottomSelected
        {
            get { return this.ChosenMotorSpot == MotorSpot.MiddleBottom; }
        }

        /// <summary>
        /// Returns if Motor Left is selected.
        /// </summary>
        public bool IsLeftSelected
        {
            get { return this.ChosenMotorSpot == MotorSpot.Left; }
        }

        #endregion // Visibility Properties

        #region Show Quad Motors

        /// <summary>
        /// Plain metadata with no change callback; PropertyChanged for these switches is raised
        /// only by the CLR setters below.
        /// </summary>
        public static DependencyProperty ShowMotor_UpperLeftProperty = DependencyProperty.Register(
            "ShowMotor_UpperLeft",
            typeof(bool),
            typeof(RALVITIAControl),
            new PropertyMetadata(true)
        );

        public static DependencyProperty ShowMotor_UpperRightProperty = DependencyProperty.Register(
            "ShowMotor_UpperRight",
            typeof(bool),
            typeof(RALVITIAControl),
            new PropertyMetadata(true)
        );

        public static DependencyProperty ShowMotor_LowerLeftProperty = DependencyProperty.Register(
            "ShowMotor_LowerLeft",
            typeof(bool),
            typeof(RALVITIAControl),
            new PropertyMetadata(true)
        );

        public static DependencyProperty ShowMotor_LowerRightProperty = DependencyProperty.Register(
            "ShowMotor_LowerRight",
            typeof(bool),
            typeof(RALVITIAControl),
            new PropertyMetadata(true)
        );

        /// <summary>
        /// Shows if the Motor Upper Left is visible.
        /// </summary>
        public bool ShowMotor_UpperLeft
        {
            get { return (bool)this.GetValue(ShowMotor_UpperLeftProperty); }
            set
            {
                // A value set through a binding, a style or SetValue directly skips this setter,
                // so no PropertyChanged is raised then.
                this.SetValue(ShowMotor_UpperLeftProperty, value);
                OnPropertyChanged("ShowMotor_UpperLeft");
            }
        }

        /// <summary>
        /// Shows if the Motor Upper Right is visible.
        /// </summary>
        public bool ShowMotor_UpperRight
        {
            get { return (bool)this.GetValue(ShowMotor_UpperRightProperty); }
            set
            {
                this.SetValue(ShowMotor_UpperRightProperty, value);
                OnPropertyChanged("ShowMotor_UpperRight");
            }
        }

        /// <summary>
        /// Shows if the Motor Lower Left is visible.
        /// </summary>
        public bool ShowMotor_LowerLeft
        {
            get { return (bool)this.GetValue(ShowMotor_LowerLeftProperty); }
            set
            {
                this.SetValue(ShowMotor_LowerLeftProperty, value);
                OnPropertyChanged("ShowMotor_LowerLeft");
            }
        }

        /// <summary>
        /// Shows if the Motor Lower Right is visible.
        /// </summary>
        public bool ShowMotor_LowerRight
        {
            get { return (bool)this.GetValue(ShowMotor_LowerRightProperty); }
            set
            {
                this.SetValue(ShowMotor_LowerRightProperty, value);
                OnPropertyChanged("ShowMotor_LowerRight");
            }
        }

        #endregion // Show Quad Motors 

        #region Show Multi Motors

        /// <summary>
        /// Same pattern as the four corner switches: default true and no change callback.
        /// </summary>
        public static DependencyProperty ShowMotor_LeftProperty = DependencyProperty.Register(
            "ShowMotor_Left",
            typeof(bool),
            typeof(RALVITIAControl),
            new PropertyMetadata(true)
        );

        public static DependencyProperty ShowMotor_RightProperty = DependencyProperty.Register(
            "ShowMotor_Right",
            typeof(bool),
            typeof(RALVITIAControl),
            new PropertyMetadata(true)
        );

        public static DependencyProperty ShowMotor_MiddleTopProperty = DependencyProperty.Register(
            "ShowMotor_MiddleTop",
            typeof(bool),
            typeof(RALVITIAControl),
                new PropertyMetadata(true)
        );

        public static DependencyProperty ShowMotor_MiddleBottomProperty = DependencyProperty.Register(
            "ShowMotor_MiddleBottom",
            typeof(bool),
            typeof(RALVITIAControl),
                new PropertyMetadata(true)
        );

        /// <summary>
        /// Shows if the Motor Left is visible.
        /// </summary>
        public bool ShowMotor_Left
        {
            get { return (bool)this.GetValue(ShowMotor_LeftProperty); }
            set
            {
                this.SetValue(ShowMotor_LeftProperty, value);
                OnPropertyChanged("ShowMotor_Left");
            }
        }

        /// <summary>
        /// Shows if the Motor Right is visible.
        /// </summary>
        public bool ShowMotor_Right
        {
            get { return (bool)this.GetValue(ShowMotor_RightProperty); }
            set
            {
                this.SetValue(ShowMotor_RightProperty, value);
                OnPropertyChanged("ShowMotor_Right");
            }
        }

        /// <summary>
        /// Shows if the Motor Middle Top is visible.
        /// </summary>
        public bool ShowMotor_MiddleTop
        {
            get { return (bool)this.GetValue(ShowMotor_MiddleTopProperty); }
            set
            {
                this.SetValue(ShowMotor_MiddleTopProperty, value);
                OnPropertyChanged("ShowMotor_MiddleTop");
            }
        }

        /// <summary>
        /// Shows if the Motor Middle Bottom is visible.
        /// </summary>
        public bool ShowMotor_MiddleBottom
        {
            get { return (bool)this.GetValue(ShowMotor_MiddleBottomProperty); }
            set
            {
                this.SetValue(ShowMotor_MiddleBottomProperty, value);
                OnPropertyChanged("ShowMotor_MiddleBottom");
            }
        }

        #endregion // Show Multi Motors

        #region Show Direction Selection

        /// <summary>
        /// Defaults to true; notification again comes only from the CLR setter.
        /// </summary>
        public static DependencyProperty ShowDirectionSelectionProperty = DependencyProperty.Register(
            "ShowDirectionSelection",
            typeof(bool),
            typeof(RALVITIAControl),
            new PropertyMetadata(true)
        );

        /// <summary>
        /// Shows if the Direction Selection is visible.
        /// </summary>
        public bool ShowDirectionSelection
        {
            get { return (bool)this.GetValue(ShowDirectionSelectionProperty); }
            set
            {
                this.SetValue(ShowDirectionSelectionProperty, value);
                OnPropertyChanged("ShowDirectionSelection");
            }
        }

        #endregion // Show Direction Selection

        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event only when a handler is attached, passing the given property name
        /// unchanged.
        /// </summary>
        private void OnPropertyChanged(string prop)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        /// <summary>
        /// Runs only when the stored value really changes, so choosing the already selected spot
        /// again raises nothing. All nine names are raised on every change, even though only the
        /// old and new spot flags flip; going from UpperLeft to Right still notifies all eight
        /// flags.
        /// </summary>
        private static void OnMotorSpotPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered with RALVITIAControl as owner, which is what d is
            // expected to be here.
            RALVITIAControl ralvitiaControl = d as RALVITIAControl;

            ralvitiaControl.OnPropertyChanged("IsLowerLeftSelected");
            ralvitiaControl.OnPropertyChanged("IsUpperLeftSelected");
            ralvitiaControl.OnPropertyChanged("IsLowerRightSelected");
            ralvitiaControl.OnPropertyChanged("IsUpperRightSelected");
            ralvitiaControl.OnPropertyChanged("IsRightSelected");
            ralvitiaControl.OnPropertyChanged("IsMiddleTopSelected");
            ralvitiaControl.OnPropertyChanged("IsMiddleBottomSelected");
            ralvitiaControl.OnPropertyChanged("IsLeftSelected");
            ralvitiaControl.OnPropertyChanged("ChosenMotorSpot");
        }

        private static void OnIsLeftForwardChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Gives listeners on the INotifyPropertyChanged side a signal for a change that came
            // from a click, a binding or SetValue.
            RALVITIAControl ralvitiaControl = d as RALVITIAControl;

            ralvitiaControl.OnPropertyChanged("IsLeftForward");
        }

        #endregion // INotifyPropertyChanged

        #region Events

        /// <summary>
        /// Each of these handlers chooses one fixed spot; the dependency property callback does the
        /// notifying.
        /// </summary>
        private void MotorLowerRight_Inaktiv_Click(object sender, RoutedEventArgs e)
        {
            this.ChosenMotorSpot = MotorSpot.LowerRight;
        }

        private void MotorUpperRight_Inaktiv_Click(object sender, RoutedEventArgs e)
        {
            this.ChosenMotorSpot = MotorSpot.UpperRight;
        }

        private void MotorLowerLeft_Inaktiv_Click(object sender, RoutedEventArgs e)
        {
            this.ChosenMotorSpot = MotorSpot.LowerLeft;
        }

        private void MotorUpperLeft_Inaktiv_Click(object sender, RoutedEventArgs e)
        {
            this.ChosenMotorSpot = MotorSpot.UpperLeft;
        }

        private void MotorRight_Inaktiv_Click(object sender, RoutedEventArgs e)
        {
            this.ChosenMotorSpot = MotorSpot.Right;
        }

        private void MotorMiddleTop_Inaktiv_Click(object sender, RoutedEventArgs e)
        {
            this.ChosenMotorSpot = MotorSpot.MiddleTop;
        }

        private void MotorMiddleBottom_Inaktiv_Click(object sender, RoutedEventArgs e)
        {
            this.ChosenMotorSpot = MotorSpot.MiddleBottom;
        }

        private void MotorLeft_Inaktiv_Click(object sender, RoutedEventArgs e)
        {
            this.ChosenMotorSpot = MotorSpot.Left;
        }

        private void Direction_Click(object sender, RoutedEventArgs e)
        {
            // Flips the current direction; the write goes through the dependency property, so
            // OnIsLeftForwardChanged raises the notification.
            this.IsLeftForward = !this.IsLeftForward;
        }

        private void Direction_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same flip as Direction_Click; each call inverts the value once more.
            this.IsLeftForward = !this.IsLeftForward;
        }

        #endregion // Events
    }
}
