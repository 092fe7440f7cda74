/*
 * Sets up the Prism/Unity composition for the client: a log4net-backed logger, container
 * registrations for data, settings, account and shell types, and a catalog of seven modules.
 * UnityBootstrapper.Run calls these overrides in a fixed order: CreateLogger,
 * ConfigureModuleCatalog, ConfigureContainer, CreateShell, then InitializeModules. Modules marked
 * WhenAvailable load during InitializeModules. The migration and update modules are OnDemand and
 * load only when a view model calls LoadModule with their type name.
 */
using System;
using System.Windows;
using Intel.OBRORIO.Client.Properties;
using Intel.OBRORIO.DAL;
using Intel.OBRORIO.LocalData;
using Intel.OBRORIO.LocalData.Repositories;
using Intel.OBRORIO.Services;
using Intel.OBRORIO.Splash;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.UnityExtensions;
using Microsoft.Practices.Unity;
using Intel.OBRORIO.Infrastructure;
using AccountManagement = Intel.OBRORIO.AccountManagement;
using Intel.OBRORIO.Infrastructure.Services;
using Intel.OBRORIO.Update;
using Intel.OBRORIO.Library;
using Intel.OBRORIO.Migration;
using SplashInterface = Intel.OBRORIO.Splash.Interfaces;
using Intel.OBRORIO.TitleBar;

namespace Intel.OBRORIO.Client
{
    public class Bootstrapper : UnityBootstrapper
    {
        //Use the custom logger class instead of builtin loggers
        private CustomLogger _logger = new CustomLogger();

        protected override DependencyObject CreateShell()
        {
            //Get the Shell
            return Container.Resolve<SplashInterface.IShell>() as DependencyObject;
        }

        /// <summary>
        /// Returns the custom logger instance
        /// </summary>
        protected override ILoggerFacade CreateLogger()
        {
            return _logger;
        }

        /// <summary>
        /// Configure the Container
        /// </summary>
        protected override void ConfigureContainer()
        {
            //Register classes for containers
            Container.RegisterType<IZentarioAPI, ZentarioAPI>(new ContainerControlledLifetimeManager());
            // ContainerControlledLifetimeManager keeps one shared instance per container for these
            // registrations. Types registered without it, such as the repositories, get a new
            // instance on each resolve.
            Container.RegisterType<IDatabaseFactory, DatabaseFactory>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IDataContext, DataContext>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IDownloadRepository, DownloadRepository>();
            Container.RegisterType<IProfileRepository, ProfileRepository>();
            Container.RegisterType<ISettingRepository, SettingRepository>();
            Container.RegisterType<IAccountManagementService, AccountManagementService>();
            Container.RegisterType<ISettingsService, SettingsService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<SplashInterface.IShell, Shell>(new ContainerControlledLifetimeManager());
            
            // The base call adds Prism's own services, such as the region manager, module manager
            // and event aggregator that the view models take in their constructors. It only fills
            // types not already registered, so the registrations above are kept.
            base.ConfigureContainer();

            this.Container.RegisterTypeForNavigation<EULAView>();
            // Both view models are registered without a lifetime manager, so each resolve builds a
            // new one.
            this.Container.RegisterType<IShellViewModel, ShellViewModel>();
            this.Container.RegisterType<IEulaViewModel, EulaViewModel>();
        }

        /// <summary>
        /// Defines the modules to be loaded.
        /// </summary>
        protected override void ConfigureModuleCatalog()
        {
            // Add Splash
            Type splashType = typeof(SplashModule);
            // ModuleName is the type's short name, the same string passed to LoadModule in the
            // view models. ModuleType is the assembly-qualified name so the catalog can locate the
            // type.
            ModuleCatalog.AddModule(new ModuleInfo()
            {
                ModuleName = splashType.Name,
                ModuleType = splashType.AssemblyQualifiedName,
                InitializationMode = InitializationMode.WhenAvailable,
            });

            // Add Services
            Type servicesModuleType = typeof(Services.ServicesModule);

            ModuleCatalog.AddModule(new ModuleInfo()
            {
                ModuleName = servicesModuleType.Name,
                ModuleType = servicesModuleType.AssemblyQualifiedName,
                InitializationMode = InitializationMode.WhenAvailable,
            });

            Type migrationType = typeof(MigrationModule);

            // The migration module stays unloaded until the EULA or shell view model loads it
            // because settings report a pending migration.
            ModuleCatalog.AddModule(new ModuleInfo()
            {
                ModuleName = migrationType.Name,
                ModuleType = migrationType.AssemblyQualifiedName,
                InitializationMode = InitializationMode.OnDemand,
            });

            Type updateType = typeof(UpdateModule);

            // Also OnDemand; the shell view model loads it to check for updates.
            ModuleCatalog.AddModule(new ModuleInfo()
            {
                ModuleName = updateType.Name,
                ModuleType = updateType.AssemblyQualifiedName,
                InitializationMode = InitializationMode.OnDemand,
            });

            Type titleBarType = typeof(TitleBarModule);

            ModuleCatalog.AddModule(new ModuleInfo()
            {
                ModuleName = titleBarType.Name,
                ModuleType = titleBarType.AssemblyQualifiedName,
                InitializationMode = InitializationMode.WhenAvailable,
            });
            
            // Counting splash, services, title bar, library and account management, five modules
            // are WhenAvailable and load during InitializeModules.
            Type libraryType = typeof(LibraryModule);

            ModuleCatalog.AddModule(new ModuleInfo()
            {
                ModuleName = libraryType.Name,
                ModuleType = libraryType.AssemblyQualifiedName,
                InitializationMode = InitializationMode.WhenAvailable,
            });

            Type accountManagementType = typeof(AccountManagement.AccountManagementModule);

            ModuleCatalog.AddModule(new ModuleInfo()
            {
                ModuleName = accountManagementType.Name,
                ModuleType = accountManagementType.AssemblyQualifiedName,
                InitializationMode = InitializationMode.WhenAvailable,
            });
        }

        protected override void InitializeModules()
        {
            // Adds nothing to the base behaviour, which initializes the WhenAvailable modules from
            // the catalog.
            base.InitializeModules();
        }
    }
}
