using System.Threading;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace Intel.OBRORIO.Infrastructure
{
    /// <summary>
    /// Base of the modules that take part in the startup count: registers the module's types,
    /// initialises it, then announces it through ModuleLoadedEvent.
    /// </summary>
    public abstract class ModuleBase : IModule
    {
        private static long _modulesLoaded;

        protected ModuleBase(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            Container = container;
            RegionManager = regionManager;
            EventAggregator = eventAggregator;
        }

        protected IUnityContainer Container { get; private set; }
        protected IRegionManager RegionManager { get; private set; }
        protected IEventAggregator EventAggregator { get; private set; }

        protected abstract void RegisterTypes();

        protected abstract void InitializeModule();

        /// <summary>
        /// The payload is the number of modules loaded so far in this process.
        /// </summary>
        public void Initialize()
        {
            RegisterTypes();
            InitializeModule();
            EventAggregator.GetEvent<ModuleLoadedEvent>().Publish(Interlocked.Increment(ref _modulesLoaded));
        }
    }
}
