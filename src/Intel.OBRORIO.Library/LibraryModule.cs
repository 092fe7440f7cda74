/*
 * Plugs the library feature into the Prism module system. The base class receives the container,
 * region manager and event aggregator, and RegisterTypes registers the library view for navigation
 * and binds ILibraryViewModel to LibraryViewModel. Because no lifetime is given, each resolve of
 * the interface yields a new LibraryViewModel.
 */
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Infrastructure.Services;
using Intel.OBRORIO.Library.Views;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Regions;
using Intel.OBRORIO.Library.ViewModels;
using Microsoft.Practices.Unity;

namespace Intel.OBRORIO.Library
{
    public class LibraryModule : ModuleBase
    {
        private readonly ISettingsService _settingService;

        public LibraryModule(IUnityContainer container, IRegionManager manager, IEventAggregator eventAggregator, ISettingsService settingService)
            : base(container, manager, eventAggregator)
        {
            _settingService = settingService;
        }

        protected override void InitializeModule()
        {

        }

        protected override void RegisterTypes()
        {
            Container.RegisterTypeForNavigation<LibraryView>();
            Container.RegisterType<ILibraryViewModel, LibraryViewModel>();
        }
    }
}
