/*
 * A WPF page for driving an axis by hand and for setting up and starting a reversing motion.
 * Twelve shared commands call the service's SendMovementCommand with a movement mode, and ten of
 * them are enabled only while the model reports a connected status. TestDriveStart is the only
 * command that passes page values: target, speed and acceleration. The reversion section copies
 * acceleration, deceleration and speed of the Reversion profile segment, plus the reversing
 * distance, out of the model. From those it derives minimum distance, maximum speed and ramp
 * times, and it writes the inputs back only when the reversing process is started. A single
 * _isRefreshing flag, shared by RefreshValues, the OnPropertyChanged override and
 * RevGeneratorStart, keeps these recalculations from feeding back into each other.
 */
#region

using System;
using System.ComponentModel;
using System.Windows.Input;
using item.FenriVo.Models.DataObjects;
using item.FenriVo.Services;
using item.FenriVo.Translation;
using LanriRen.AFW.Shared;
using LanriRen.AFW.Wpf;
using MN = item.FenriVo.Models;

#endregion

#pragma warning disable 1591 // suppress missing XmlDoc

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.Positioning
{
    public class TestDrive : FunctionalPage
    {
        #region Static Fields

        /// <summary>
        /// Each command object is looked up once by key when the type is initialised, so every
        /// instance of the page registers its handlers on the same command objects.
        /// </summary>
        private static readonly ICommand TestDriveStartCommand = GetResource<ICommand>("TestDriveStartCommand");
        private static readonly ICommand TestDriveStopCommand = GetResource<ICommand>("TestDriveStopCommand");
        private static readonly ICommand TestDriveJogForwardCommand = GetResource<ICommand>("TestDriveJogForwardCommand");
        private static readonly ICommand TestDriveJogBackwardCommand = GetResource<ICommand>("TestDriveJogBackwardCommand");
        private static readonly ICommand TestDriveSpeedForwardCommand = GetResource<ICommand>("TestDriveSpeedForwardCommand");
        private static readonly ICommand TestDriveSpeedBackwardCommand = GetResource<ICommand>("TestDriveSpeedBackwardCommand");
        private static readonly ICommand TestDriveTorqueForwardCommand = GetResource<ICommand>("TestDriveTorqueForwardCommand");
        private static readonly ICommand TestDriveTorqueBackwardCommand = GetResource<ICommand>("TestDriveTorqueBackwardCommand");
        private static readonly ICommand TestDriveTorqueStartForwardCommand = GetResource<ICommand>("TestDriveTorqueStartForwardCommand");
        private static readonly ICommand TestDriveTorqueStartBackwardCommand = GetResource<ICommand>("TestDriveTorqueStartBackwardCommand");
        private static readonly ICommand RevGeneratorStartCommand = GetResource<ICommand>("RevGeneratorStartCommand");
        private static readonly ICommand RevGeneratorStopCommand = GetResource<ICommand>("RevGeneratorStopCommand");

        #endregion

        #region Fields

        private bool _isConnected;
        private bool _isLimitMomentum;
        private double _TargetPosition;
        /// <summary>
        /// Defaults for the manual move; TestDriveStart sends Speed and Acceleration together with
        /// TargetPosition, which starts at 0.
        /// </summary>
        private double _Speed = 100;
        private double _Acceleration = 3000;
        /// <summary>
        /// Page-side copies of the Reversion segment values; RefreshReversionSettings reads them
        /// from the model and ApplyReversionSettings writes them back.
        /// </summary>
        private double _reversionAcceleration;
        private double _reversionDeceleration;
        private double _reversionDistance;
        private double _reversionSpeed;
        /// <summary>
        /// Derived values, recalculated from the four reversion fields and never written to the
        /// model.
        /// </summary>
        private double _minimumAcceleration;
        private double _minimumDeceleration;
        private double _minimalDistance;
        private double _maximumSpeed;
        private double _accelerationTime;
        private double _decelerationTime;
        /// <summary>
        /// Re-entrancy guard: while it is true, OnPropertyChanged only forwards notifications and
        /// RefreshValues returns at once.
        /// </summary>
        private bool _isRefreshing;
        private IServiceInterface _service;

        #endregion

        /// <summary>
        /// The model comes from the service and is cast back in the Model property. The reversion
        /// values start from the model, and event handlers are hooked up here, so the derived
        /// reversion values are recalculated whenever the model's reversion segment or distance
        /// changes.
        /// </summary>
        public TestDrive(IServiceInterface service)
            : base(service.GetTestDrive())
        {
            _service = service;
            Title = new TranslatedString("Title_TestDrive");
            HelpResource = "PositioningTestDriveHelp";
            InitializeCommandBindings();
            // IsConnected is set only in this handler, so it keeps its default false until
            // ConnectionStatus raises a change after this subscription.
            Model.ConnectionStatus.PropertyChanged += ConnectionStatusChanged;
            Model.RevDistance.PropertyChanged += OnModelPropertyChanged;
            Model.PositionSpeed.IndexChanged += OnValueIndexChanged;
            Model.PositionAcceleration.IndexChanged += OnValueIndexChanged;
            Model.PositionDeceleration.IndexChanged += OnValueIndexChanged;
            // The handlers are attached before the first refresh, which loads the page from the
            // model and applies the distance and speed limits once.
            RefreshValues();
        }

        #region Properties

        public bool IsConnected
        {
            get
            {
                return _isConnected;
            }
            set
            {
                _isConnected = value;
                OnPropertyChanged(() => IsConnected);
            }
        }

        public bool IsLimitMomentum
        {
            get
            {
                return _isLimitMomentum;
            }
            set
            {
                _isLimitMomentum = value;
                OnPropertyChanged(() => IsLimitMomentum);
            }
        }

        public double TargetPosition
        {
            get
            {
                return _TargetPosition;
            }
            set
            {
                _TargetPosition = value;
                OnPropertyChanged(() => TargetPosition);
            }
        }

        public double Speed
        {
            get
            {
                return _Speed;
            }
            set
            {
                _Speed = value;
                OnPropertyChanged(() => Speed);
            }
        }

        public double Acceleration
        {
            get
            {
                return _Acceleration;
            }
            set
            {
                _Acceleration = value;
                OnPropertyChanged(() => Acceleration);
            }
        }

        /// <summary>
        /// Every setter raises a notification even when the value is unchanged; the
        /// OnPropertyChanged override turns a change to any of the four reversion inputs into a
        /// recalculation of the values that depend on it.
        /// </summary>
        public double ReversionAcceleration
        {
            get { return _reversionAcceleration; }
            set
            {
                _reversionAcceleration = value;
                OnPropertyChanged(() => ReversionAcceleration);
            }
        }

        public double ReversionDeceleration
        {
            get { return _reversionDeceleration; }
            set
            {
                _reversionDeceleration = value;
                OnPropertyChanged(() => ReversionDeceleration);
            }
        }

        public double ReversionDistance
        {
            get { return _reversionDistance; }
            set
            {
                _reversionDistance = value;
                OnPropertyChanged(() => ReversionDistance);
            }
        }

        public double ReversionSpeed
        {
            get { return _reversionSpeed; }
            set
            {
                _reversionSpeed = value;
                OnPropertyChanged(() => ReversionSpeed);
            }
        }

        public double MinimumAcceleration
        {
            get { return _minimumAcceleration; }
            set
            {
                _minimumAcceleration = value;
                OnPropertyChanged(() => MinimumAcceleration);
            }
        }

        public double MinimumDeceleration
        {
            get { return _minimumDeceleration; }
            set
            {
                _minimumDeceleration = value;
                OnPropertyChanged(() => MinimumDeceleration);
            }
        }

        public double MinimumDistance
        {
            get { return _minimalDistance; }
            set
            {
                _minimalDistance = value;
                OnPropertyChanged(() => MinimumDistance);
            }
        }

        public double MaximumSpeed
        {
            get { return _maximumSpeed; }
            set
            {
                _maximumSpeed = value;
                OnPropertyChanged(() => MaximumSpeed);
            }
        }

        public double AccelerationTime
        {
            get { return _accelerationTime; }
            set
            {
                _accelerationTime = value;
                OnPropertyChanged(() => AccelerationTime);
            }
        }

        public double DecelerationTime
        {
            get { return _decelerationTime; }
            set
            {
                _decelerationTime = value;
                OnPropertyChanged(() => DecelerationTime);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Casts the model passed to the base constructor, so it throws InvalidCastException if
        /// that model is of another type.
        /// </summary>
        public MN.Positioning.TestDrive Model
        {
            get
            {
                return (MN.Positioning.TestDrive)base.Model;
            }
        }

        private void ConnectionStatusChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the status value matters; that value is an int, compared against
            // the Connected enum member.
            if (e.PropertyEquals(() => Model.ConnectionStatus.Value))
                IsConnected = Model.ConnectionStatus.Value == (int)MN.System.ConnectionStatus.Connected;
        }

        private void InitializeCommandBindings()
        {

            // The predicate reads the model's status directly rather than IsConnected, so it
            // reflects the current status even before any change event has arrived.
            CommandHandler.Register(
                TestDriveStartCommand,
                () => Model.ConnectionStatus.Value == (int)MN.System.ConnectionStatus.Connected,
                TestDriveStart
            );
            CommandHandler.Register(
                TestDriveStopCommand,
                () => Model.ConnectionStatus.Value == (int)MN.System.ConnectionStatus.Connected,
                TestDriveStop
            );
            CommandHandler.Register(
                TestDriveJogForwardCommand,
                () => Model.ConnectionStatus.Value == (int)MN.System.ConnectionStatus.Connected,
                TestDriveJogForward
            );
            CommandHandler.Register(
                TestDriveJogBackwardCommand,
                () => Model.ConnectionStatus.Value == (int)MN.System.ConnectionStatus.Connected,
                TestDriveJogBackward
            );
            CommandHandler.Register(
                TestDriveSpeedForwardCommand,
                () => Model.ConnectionStatus.Value == (int)MN.System.ConnectionStatus.Connected,
                TestDriveSpeedForward
            );           
            CommandHandler.Register(
                TestDriveSpeedBackwardCommand,
                () => Model.ConnectionStatus.Value == (int)MN.System.ConnectionStatus.Connected,
                TestDriveSpeedBackward
            );
            CommandHandler.Register(
                TestDriveTorqueForwardCommand,
                () => Model.ConnectionStatus.Value == (int)MN.System.ConnectionStatus.Connected,
                TestDriveTorqueForward
            );
            CommandHandler.Register(
                TestDriveTorqueBackwardCommand,
                () => Model.ConnectionStatus.Value == (int)MN.System.ConnectionStatus.Connected,
                TestDriveTorqueBackward
            );
            CommandHandler.Register(
                TestDriveTorqueStartForwardCommand,
                () => Model.ConnectionStatus.Value == (int)MN.System.ConnectionStatus.Connected,
                TestDriveTorqueStartForward
            );
            CommandHandler.Register(
                TestDriveTorqueStartBackwardCommand,
                () => Model.ConnectionStatus.Value == (int)MN.System.ConnectionStatus.Connected,
                TestDriveTorqueStartBackward
            );
            // The two reversion commands are registered without the connection predicate that
            // guards the test-drive commands.
            CommandHandler.Register(
                RevGeneratorStartCommand, 
                () => RevGeneratorStart()
            );
            CommandHandler.Register(
                RevGeneratorStopCommand,
                () => RevGeneratorStop()
            );
        }

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of RevDistance's Value triggers a refresh; other property names raised
            // by that object are ignored.
            if (e.PropertyName == "Value")
            {
                RefreshValues();
            }
        }

        private void OnValueIndexChanged(object sender, IndexChangedEventArgs e)
        {
            // Speed, acceleration and deceleration are per-segment arrays; changes to any segment
            // other than Reversion leave the page untouched.
            if (e.Index == (int)MN.Positioning.ProfileSegments.Reversion)
            {
                RefreshValues();
            }
        }

        private void RefreshValues()
        {
            // Returns at once when called during another refresh or while RevGeneratorStart writes
            // the model, so model events raised by the page's own writes don't re-read it.
            if (_isRefreshing) return;

            _isRefreshing = true;
            // Order matters: inputs are loaded first, then times are computed, then the distance
            // is raised to the minimum the speed needs, and finally the speed is lowered to what
            // that distance allows. Because the times are computed before the clamps, they use the
            // speed as read from the model.
            RefreshReversionSettings();
            RefreshReversionTimes();
            RefreshMinimumDistance();
            RefreshMaximumSpeed();

            _isRefreshing = false;
        }

        /// <summary>
        /// Every property setter on this page ends up here. A change to one reversion input
        /// recalculates only the values that depend on it. The flag stops the setters called inside
        /// from recursing; their changes are still announced.
        /// </summary>
        protected override void OnPropertyChanged(PropertyName property)
        {
            if (_isRefreshing) { base.OnPropertyChanged(property); return; }

            _isRefreshing = true;

            // Each input refreshes only what depends on it. ReversionDistance leaves
            // MinimumDistance alone and ReversionSpeed leaves MaximumSpeed alone, because each of
            // those is the limit on the other input. A clamp made here, such as ReversionSpeed
            // lowered by RefreshMaximumSpeed, is announced but doesn't start its own round of
            // dependents.
            if (property.Equals(() => ReversionAcceleration))
            {
                RefreshMinimumDistance();
                RefreshMaximumSpeed();
                RefreshReversionTimes();
            }

            if (property.Equals(() => ReversionDeceleration))
            {
                RefreshMinimumDistance();
                RefreshMaximumSpeed();
                RefreshReversionTimes();
            }

            if (property.Equals(() => ReversionDistance))
            {
                RefreshMaximumSpeed();
                RefreshReversionTimes();
            }

            if (property.Equals(() => ReversionSpeed))
            {
                RefreshMinimumDistance();
                RefreshReversionTimes();
            }

            _isRefreshing = false;

            // The triggering notification is raised after those of its dependents.
            base.OnPropertyChanged(property);
        }

        private void ApplyReversionSettings()
        {
            // Writes the four reversion values into the model's Reversion slots; RevGeneratorStart
            // is the only caller.
            Model.PositionAcceleration.Values[(int)MN.Positioning.ProfileSegments.Reversion] = ReversionAcceleration;
            Model.PositionDeceleration.Values[(int)MN.Positioning.ProfileSegments.Reversion] = ReversionDeceleration;
            Model.PositionSpeed.Values[(int)MN.Positioning.ProfileSegments.Reversion] = ReversionSpeed;
            Model.RevDistance.Value = ReversionDistance;
        }

        private void RefreshReversionSettings()
        {
            // Each assignment goes through a setter and raises a notification; when called from
            // RefreshValues, the flag keeps these from triggering recalculation.
            ReversionAcceleration = Model.PositionAcceleration.Values[(int)MN.Positioning.ProfileSegments.Reversion];
            ReversionDeceleration = Model.PositionDeceleration.Values[(int)MN.Positioning.ProfileSegments.Reversion];
            ReversionSpeed = Model.PositionSpeed.Values[(int)MN.Positioning.ProfileSegments.Reversion];
            ReversionDistance = Model.RevDistance.Value;
        }

        private void RefreshReversionTimes()
        {
            // Ramp time from standstill to speed, scaled by 100. For speed 100 and acceleration
            // 1000 this gives 100 / 1000 * 100 = 10. Double division doesn't throw, so a zero
            // acceleration gives infinity, or NaN when the speed is also zero.
            AccelerationTime = ReversionSpeed / ReversionAcceleration * 100;
            DecelerationTime = ReversionSpeed / ReversionDeceleration * 100;
        }

        private void RefreshMaximumSpeed()
        {
            // Highest speed that fits into the distance when accelerating and decelerating at the
            // given rates: v = sqrt(2d / (1/a + 1/b)). With d = 50 and a = b = 1000, 1/a + 1/b =
            // 0.002 and 100 / 0.002 = 50000, so v is about 223.6; a larger ReversionSpeed is cut
            // down to it.
            MaximumSpeed = Math.Sqrt(2 * ReversionDistance / (1 / ReversionAcceleration + 1 / ReversionDeceleration) );
            if (ReversionSpeed > MaximumSpeed)
                ReversionSpeed = MaximumSpeed;
        }

        private void RefreshMinimumDistance()
        {
            // Inverse of the maximum-speed formula: the distance used by ramping up to the speed
            // and back down, d = v² / 2 * (1/a + 1/b). Speed 100 with a = b = 1000 gives 0.5 *
            // 10000 * 0.002 = 10, and a shorter ReversionDistance is raised to 10.
            MinimumDistance = 0.5d * Math.Pow(ReversionSpeed, 2) * (1 / ReversionAcceleration + 1 / ReversionDeceleration);
            if (ReversionDistance < MinimumDistance)
                ReversionDistance = MinimumDistance;
        }

        private void RevGeneratorStart()
        {
            // The flag is set while writing the model. Any IndexChanged or RevDistance change
            // events raised by the writes then reach RefreshValues only to return, leaving the
            // page values as they were set. The times are then recomputed from those values.
            _isRefreshing = true;
            ApplyReversionSettings();
            RefreshReversionTimes();
            _isRefreshing = false;

            // This call passes zeros for the numeric arguments, so the reversion values reach the
            // model only through ApplyReversionSettings above.
            _service.SendMovementCommand(MovementMode.StartReversingProcess, 0, 0, 0, true);
        }

        private void RevGeneratorStop()
        {
            // Stopping the reversing process sends the same NormalStop mode as TestDriveStop.
            _service.SendMovementCommand(MovementMode.NormalStop, 0, 0, 0, true);
        }

        private void TestDriveStart()
        {
            // TargetPosition, Speed and Acceleration are taken as bound by the view, with defaults
            // of 0, 100 and 3000.
            _service.SendMovementCommand(MovementMode.MoveToPosition, TargetPosition, Speed, Acceleration, true);
        }

        private void TestDriveStop()
        {
            _service.SendMovementCommand(MovementMode.NormalStop, 0, 0, 0, true);
        }

        private void TestDriveJogForward()
        {
            // This and the jog, speed and torque handlers below pass zeros for position, speed and
            // acceleration and differ only in the movement mode.
            _service.SendMovementCommand(MovementMode.JogForward, 0, 0, 0, true);
        }

        private void TestDriveJogBackward()
        {
            _service.SendMovementCommand(MovementMode.JogBackwards, 0, 0, 0, true);
        }

        private void TestDriveSpeedForward()
        {
            _service.SendMovementCommand(MovementMode.MoveRPMForward, 0, 0, 0, true);
        }

        private void TestDriveSpeedBackward()
        {
            _service.SendMovementCommand(MovementMode.MoveRPMBackwards, 0, 0, 0, true);
        }

        private void TestDriveTorqueForward()
        {
            _service.SendMovementCommand(MovementMode.MoveTorqueForward, 0, 0, 0, true);
        }

        private void TestDriveTorqueBackward()
        {
            _service.SendMovementCommand(MovementMode.MoveTorqueBackwards, 0, 0, 0, true);
        }

        private void TestDriveTorqueStartForward()
        {
            // These two send MoveForward and MoveBackwards, not the MoveTorque modes used by the
            // two handlers above.
            _service.SendMovementCommand(MovementMode.MoveForward, 0, 0, 0, true);
        }

        private void TestDriveTorqueStartBackward()
        {
            _service.SendMovementCommand(MovementMode.MoveBackwards, 0, 0, 0, true);
        }

        #endregion
    }
}
