using Intel.OBRORIO.Infrastructure;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace Intel.OBRORIO.TitleBar
{
    /// <summary>
    /// The module that sets up the titlebar view to display it in the container
    /// </summary>
    public class TitleBarModule : ModuleBase
    {
        /// <summary>
        /// Constructor taking in the container, regions and event aggregator
        /// </summary>
        public TitleBarModule(IUnityContainer container, IRegionManager manager, IEventAggregator eventAggregator)
            : base(container, manager, eventAggregator)
        {

        }

        /// <summary>
        /// Initialises the module, displaying the title bar in the title region
        /// </summary>
        protected override void InitializeModule()
        {
            // Prism resolves TitleBar from the container when the Title region is created, so the
            // registrations in RegisterTypes must already exist by then.
            this.RegionManager.RegisterViewWithRegion(RegionNames.Title, typeof(TitleBar));
        }

        /// <summary>
        /// Registers types with Unity
        /// </summary>
        protected override void RegisterTypes()
        {
            this.Container.RegisterType<TitleBar>();
            // Not registered as a singleton, so each resolved TitleBar gets its own view model
            // with its own event subscriptions.
            this.Container.RegisterType<ITitleBarViewModel, TitleBarViewModel>();
        }
    }
}
