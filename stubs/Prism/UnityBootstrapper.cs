// Stand-in for Prism 4.1's UnityBootstrapper (Microsoft.Practices.Prism.UnityExtensions).
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;

namespace Microsoft.Practices.Prism.UnityExtensions
{
    /// <summary>
    /// Builds the container and the module catalogue, creates the shell and starts the modules.
    /// </summary>
    public abstract class UnityBootstrapper
    {
        protected ILoggerFacade Logger { get; private set; }
        private readonly ModuleCatalog _moduleCatalog = new ModuleCatalog();

        protected ModuleCatalog ModuleCatalog { get { return _moduleCatalog; } }
        public IUnityContainer Container { get; private set; }

        public void Run()
        {
            Logger = CreateLogger();
            ConfigureModuleCatalog();
            Container = new UnityContainer();
            ConfigureContainer();
            // The region manager exists before the shell, so that the shell's regions reach it.
            Container.Resolve<IRegionManager>();
            CreateShell();
            InitializeModules();
        }

        protected abstract DependencyObject CreateShell();

        protected abstract ILoggerFacade CreateLogger();

        protected virtual void ConfigureModuleCatalog()
        {
        }

        /// <summary>
        /// Adds the framework's services, each only where the application registered none.
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance(Logger);
            Container.RegisterInstance(ModuleCatalog);
            if (!Container.IsRegistered(typeof(IEventAggregator)))
                Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            if (!Container.IsRegistered(typeof(IRegionManager)))
                Container.RegisterType<IRegionManager, RegionManager>(new ContainerControlledLifetimeManager());
            if (!Container.IsRegistered(typeof(IModuleManager)))
                Container.RegisterType<IModuleManager, ModuleManager>(new ContainerControlledLifetimeManager());
        }

        protected virtual void InitializeModules()
        {
            Container.Resolve<IModuleManager>().Run();
        }
    }
}
