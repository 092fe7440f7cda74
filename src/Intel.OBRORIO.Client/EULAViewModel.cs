/*
 * Backs the EULA view. Accepting records the acceptance in settings and in the persisted globals,
 * starts migration or an update check, and publishes EulaAcceptedEvent. Rejecting shuts the
 * application down.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Intel.OBRORIO.Client;
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Infrastructure.Services;
using Intel.OBRORIO.Migration;
using Microsoft.Practices.Prism.Modularity;
using System.Windows;

namespace Intel.OBRORIO.Client
{
    internal class EulaViewModel : ViewModelBase, IEulaViewModel
    {
        #region FIELDS

        private IEventAggregator _eventAggregator;
        private ISettingsService _settings;
        private IModuleManager _moduleManager;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Command to accept EULA
        /// </summary>
        public DelegateCommand AcceptCommand { get; set; }

        /// <summary>
        /// Command to reject and Exit application
        /// </summary>
        public DelegateCommand RejectCommand { get; set; }

        #endregion

        #region CONSTRUCTOR

        public EulaViewModel(Microsoft.Practices.Prism.Events.IEventAggregator eventaggregator, ISettingsService settings, IModuleManager moduleManager)
        {
            _eventAggregator = eventaggregator;
            _settings = settings;
            _moduleManager = moduleManager;
            AcceptCommand = new DelegateCommand(AcceptEula);
            RejectCommand = new DelegateCommand(RejectEula);
        }

        #endregion

        #region  PRIVATE METHODS

        private void AcceptEula()
        {
            // Acceptance is stored both in the settings service and in ApplicationGlobals, and the
            // globals are saved at once rather than only at exit.
            _settings.AcceptEula();
            ApplicationGlobals.EulaAccepted = true;
            ApplicationGlobals.Save();

            // Migration takes precedence. When none is needed and the internet is reachable, the
            // composite CheckUpdateCommand runs; the shell view model has registered into it to
            // load the update module. With no connection, neither step runs here.
            if (_settings.IsMigrationRequired())
                _moduleManager.LoadModule(typeof(MigrationModule).Name);
            else
            {
                if (InternetAvailability.IsInternetAvailable())
                    ApplicationCommands.CheckUpdateCommand.Execute(this);
            }

            // The event is published in every case, after the migration load or update check has
            // been started.
            _eventAggregator.GetEvent<EulaAcceptedEvent>().Publish(true);
        }

        private void RejectEula()
        {
            Application.Current.Shutdown();
        }

        #endregion
    }
}
