using System;
using System.Net;
using System.Windows;
using Intel.OBRORIO.DAL;
using Intel.OBRORIO.DTO;
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.LocalData;
using Intel.OBRORIO.LocalData.Repositories;
using Intel.OBRORIO.Services;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;

namespace Intel.OBRORIO.Update
{
    /// <summary>The update check is over, whatever its outcome.</summary>
    public class UpdateCompleteEvent : CompositePresentationEvent<UpdateCompleteEvent> { }

    /// <summary>
    /// Asks the server for the latest client version, records whether this version reached its
    /// end of life, and offers a newer version. Loaded on demand, so it is not counted among the
    /// modules of the startup sequence.
    /// </summary>
    public class UpdateModule : IModule
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IZentarioAPI _api;
        private readonly ISettingRepository _settings;
        private readonly IDataContext _dataContext;
        private readonly ILoggerFacade _logger;

        public UpdateModule(IEventAggregator eventAggregator, IZentarioAPI api, ISettingRepository settings, IDataContext dataContext, ILoggerFacade logger)
        {
            _eventAggregator = eventAggregator;
            _api = api;
            _settings = settings;
            _dataContext = dataContext;
            _logger = logger;
        }

        public void Initialize()
        {
            var current = typeof(UpdateModule).Assembly.GetName().Version;
            try
            {
                var latest = _api.GetLatestVersion(current.ToString());
                _settings.Set(SettingsService.EndOfLifeSetting, latest.EndOfLife.ToString());
                _dataContext.Commit();

                if (new Version(latest.Version) > current) OfferUpdate(latest);
            }
            catch (WebException e)
            {
                _logger.Log("Update check failed: " + e.Message, Category.Warn, Priority.Medium);
            }

            _eventAggregator.GetEvent<UpdateCompleteEvent>().Publish(new UpdateCompleteEvent());
        }

        private void OfferUpdate(VersionDto latest)
        {
            var answer = MessageBox.Show("Version " + latest.Version + " is available. Download it now?", "Update", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (answer == MessageBoxResult.Yes) ApplicationCommands.LaunchUrlCommand.Execute(latest.Url);
        }
    }
}
