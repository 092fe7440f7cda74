using Intel.OBRORIO.Infrastructure;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using Settings = Intel.OBRORIO.Infrastructure.Properties.Settings;

namespace Intel.OBRORIO.Migration
{
    /// <summary>The migration is over.</summary>
    public class MigrationCompleteEvent : CompositePresentationEvent<MigrationCompleteEvent> { }

    /// <summary>
    /// Shows the upgrading page and takes over the user settings of an earlier version. Loaded
    /// on demand, so it is not counted among the modules of the startup sequence.
    /// </summary>
    public class MigrationModule : IModule
    {
        private readonly IUnityContainer _container;
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;

        public MigrationModule(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            _container = container;
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
        }

        public void Initialize()
        {
            if (_regionManager.Regions.ContainsRegionWithName(RegionNames.Content)) ShowUpgradingView();

            Settings.Default.Upgrade();
            Settings.Default.Save();

            _eventAggregator.GetEvent<MigrationCompleteEvent>().Publish(new MigrationCompleteEvent());
        }

        private void ShowUpgradingView()
        {
            _container.RegisterTypeForNavigation<UpgradingView>();
            _regionManager.RequestNavigate(RegionNames.Content, typeof(UpgradingView).FullName);
        }
    }
}
