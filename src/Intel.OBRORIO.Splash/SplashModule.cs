using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Splash.Interfaces;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace Intel.OBRORIO.Splash.Interfaces
{
    /// <summary>
    /// The main window, as the splash module shows it.
    /// </summary>
    public interface IShell
    {
        void Show();
    }
}

namespace Intel.OBRORIO.Splash
{
    /// <summary>
    /// The first module: shows the shell.
    /// </summary>
    public class SplashModule : ModuleBase
    {
        public SplashModule(IUnityContainer container, IRegionManager manager, IEventAggregator eventAggregator)
            : base(container, manager, eventAggregator)
        {
        }

        protected override void RegisterTypes()
        {
        }

        protected override void InitializeModule()
        {
            Container.Resolve<IShell>().Show();
        }
    }
}
