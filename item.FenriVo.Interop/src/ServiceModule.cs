/*
 * Registers ServiceInterface as IServiceInterface in singleton scope, so every resolution from the
 * kernel shares one instance.
 */
using item.FenriVo.Services;
using Ninject.Modules;

namespace item.FenriVo.Interop
{
    public class ServiceModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IServiceInterface>().To<ServiceInterface>().InSingletonScope();
        }
    }
}
