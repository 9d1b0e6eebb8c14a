using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using item.FenriVo.Models.DataObjects;
using item.FenriVo.Services;
using item.FenriVo.Wpf.ViewModels;
using item.FenriVo.Wpf.ViewModels.DialogModels;
using item.FenriVo.Wpf.ViewModels.FunctionalAreas;
using item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperationNew;
using item.FenriVo.Wpf.ViewModels.FunctionalAreas.Positioning;
using Microsoft.Win32;
using WpfApplication = item.FenriVo.Wpf.Application;

namespace item.FenriVo
{
    /// <summary>
    /// The main window: the areas the code groups (initial-operation wizard, ParameterGroups' groups, the
    /// positioning pages), the selected one's view, and what the service and the dialogs offer.
    /// </summary>
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        private const string ProjectFileFilter = "iMD (*.imd)|*.imd";

        private readonly IServiceInterface _service;
        private FunctionalArea _selectedArea;
        private readonly BitmaskData _lockStatus;
        private bool _isLocked;
        private bool _isCloseConfirmed;

        public event PropertyChangedEventHandler PropertyChanged;

        public IEnumerable<ComDeviceType> Devices =>
            ((ComDeviceType[])Enum.GetValues(typeof(ComDeviceType))).Where(device => device != ComDeviceType.NO);

        public IList<FunctionalArea> Areas { get; }

        public FunctionalArea SelectedArea
        {
            get { return _selectedArea; }
            private set
            {
                SetShown(_selectedArea, false);
                _selectedArea = value;
                SetShown(_selectedArea, true);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SelectedArea)));
            }
        }

        /// <summary>
        /// The pages react to being shown (refresh, polling, subscriptions) through IsActive; for the wizard that is
        /// its selected page.
        /// </summary>
        private static void SetShown(FunctionalArea area, bool isShown)
        {
            var page = area as FunctionalPage ?? (area as WizardGroup)?.SelectedPage;
            if (page != null)
                page.IsActive = isShown;
        }

        public MainWindow(IServiceInterface service)
        {
            _service = service;

            Areas = new List<FunctionalArea>
            {
                WpfApplication.Create<InitializationWizard>(),
                ParameterGroups.SafetyParameters,
                ParameterGroups.DeviceParameters,
                ParameterGroups.InOutParameters,
                ParameterGroups.CommunicationParameters,
                WpfApplication.Create<CourseProgram>(),
                WpfApplication.Create<ReferenceDrive>(),
                WpfApplication.Create<TestDrive>(),
            };

            _lockStatus = service.GetDrivePrerequisites().ControllerLockStatus;
            _lockStatus.PropertyChanged += OnLockStatusChanged;

            InitializeComponent();
            // Restriction reads the options only when an entry is made: a changed option makes the entries again.
            WpfApplication.Options.PropertyChanged += (sender, e) => Navigation.Items.Refresh();
            DataContext = this;
            SelectedArea = Areas[0];
        }

        /// <summary>
        /// When the controller reports a lock (status bits 16 to 26) that it did not report before, shows the reasons.
        /// </summary>
        private void OnLockStatusChanged(object sender, PropertyChangedEventArgs e)
        {
            var isLocked = Enumerable.Range(16, 11).Any(bit => _lockStatus.Values[bit]);
            if (isLocked && !_isLocked)
                Dispatcher.BeginInvoke(new Action(() => new ControllerLockedDialog(_lockStatus).RunOnce()));
            _isLocked = isLocked;
        }

        private void OnSelectedAreaChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // A parameter group only lists its pages; a page or the wizard is shown.
            if (e.NewValue is FunctionalPage || e.NewValue is WizardGroup)
                SelectedArea = (FunctionalArea)e.NewValue;
        }

        private void OnConnect(object sender, RoutedEventArgs e)
        {
            _service.Connect((ComDeviceType)((MenuItem)e.OriginalSource).DataContext);
        }

        private void OnDisconnect(object sender, RoutedEventArgs e)
        {
            _service.Disconnect();
        }

        private async void OnOpenProject(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = ProjectFileFilter };
            if (dialog.ShowDialog(this) == true)
                await _service.OpenFromFile(dialog.FileName);
        }

        private async void OnSaveProject(object sender, RoutedEventArgs e)
        {
            await SaveProjectFile();
        }

        private async System.Threading.Tasks.Task<bool> SaveProjectFile()
        {
            var dialog = new SaveFileDialog { Filter = ProjectFileFilter };
            if (dialog.ShowDialog(this) != true)
                return false;
            await _service.SaveToFile(dialog.FileName);
            return true;
        }

        private async void OnSaveToController(object sender, RoutedEventArgs e)
        {
            await _service.SaveToController();
        }

        private void OnFirmwareUpdate(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            if (dialog.ShowDialog(this) != true)
                return;
            var update = WpfApplication.Create<FirmwareUpdate>();
            update.FileName = dialog.FileName;
            update.RunOnce();
        }

        /// <summary>
        /// Asks whether to save the project before the window closes; Cancel keeps it open.
        /// </summary>
        private async void OnClosing(object sender, CancelEventArgs e)
        {
            if (_isCloseConfirmed)
                return;
            e.Cancel = true;

            switch (new SaveProjectDialog().RunOnce())
            {
                case SaveProjectDialog.DialogResult.Cancel:
                    return;
                case SaveProjectDialog.DialogResult.Save:
                    await _service.SaveToController();
                    break;
                case SaveProjectDialog.DialogResult.SaveFile:
                    if (!await SaveProjectFile())
                        return;
                    break;
            }

            // Closing again from inside this handler is not allowed: close once it has returned.
            _isCloseConfirmed = true;
            Dispatcher.BeginInvoke(new Action(Close));
        }
    }
}
