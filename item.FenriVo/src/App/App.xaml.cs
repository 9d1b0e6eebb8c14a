using System.Windows;
using item.FenriVo.Interop;
using item.FenriVo.Services;
using item.FenriVo.Translation;
using Ninject;
using WpfApplication = item.FenriVo.Wpf.Application;

namespace item.FenriVo
{
    /// <summary>
    /// The main program's start. The generated Main creates the App and loads App.xaml (commands, art, control styles,
    /// page views) before OnStartup, so the resources stand before any page type reads them.
    /// </summary>
    public partial class App : Application
    {
        private IServiceInterface _service;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // The program's translation engine; it initializes the framework's engine over the same ResourceProvider.
            TranslationEngine.Initialize();

            // The pages are created through this kernel: one ServiceInterface (handing controller values to the pages on
            // this thread), one MotorSettings.
            WpfApplication.Kernel = new StandardKernel(new ServiceModule(), new GuiDispatcher.Module());
            _service = WpfApplication.Create<IServiceInterface>();

            MainWindow = new MainWindow(_service);
            MainWindow.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            _service?.ShutDown();
            base.OnExit(e);
        }
    }
}
