using System;
using System.Windows.Threading;
using item.FenriVo.Services;
using Ninject.Modules;

namespace item.FenriVo
{
    /// <summary>
    /// The UI thread's dispatcher, through which the service hands controller values and its events to the pages.
    /// Made on the UI thread when the kernel creates the service.
    /// </summary>
    public class GuiDispatcher : IGuiDispatcher
    {
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

        public void BeginInvoke(Action action)
        {
            _dispatcher.BeginInvoke(action);
        }

        public void Invoke(Action action)
        {
            _dispatcher.Invoke(action);
        }

        internal class Module : NinjectModule
        {
            public override void Load()
            {
                Bind<IGuiDispatcher>().To<GuiDispatcher>().InSingletonScope();
            }
        }
    }
}
