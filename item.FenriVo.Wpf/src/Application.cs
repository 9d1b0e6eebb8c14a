using item.FenriVo.Wpf.ViewModels;
using item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperationNew;
using Ninject;
using Ninject.Modules;

namespace item.FenriVo.Wpf
{
    /// <summary>
    /// The pages' access to the application: the kernel that creates them, the shared options and
    /// the movement warning. The program's start sets Kernel (loaded with the service module)
    /// before any page is created.
    /// </summary>
    public static class Application
    {
        private static IKernel _kernel;

        /// <summary>
        /// Setting the kernel also binds what the pages share (one MotorSettings).
        /// </summary>
        public static IKernel Kernel
        {
            get { return _kernel; }
            set
            {
                _kernel = value;
                ((INinjectModule)new PageModule()).OnLoad(value);
            }
        }

        public static ApplicationOptions Options { get; } = new ApplicationOptions();

        /// <summary>
        /// Creates a page or view model, its constructor's parameters (IServiceInterface,
        /// MotorSettings, MessageModel) given by the kernel.
        /// </summary>
        public static T Create<T>()
        {
            return Kernel.Get<T>();
        }

        /// <summary>
        /// Warns that the motor is about to move; Accept lets the movement start.
        /// </summary>
        public static MessageResult ShowMovementWarning()
        {
            return Message.Show("Warning_Movement", "Title_Warning", MessageButton.OKCancel);
        }

        private class PageModule : NinjectModule
        {
            public override void Load()
            {
                Bind<MotorSettings>().To<MotorSettings>().InSingletonScope();
            }
        }
    }
}
