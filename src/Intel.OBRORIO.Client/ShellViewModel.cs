/*
 * Drives startup navigation in the shell's content region and serves the app-wide navigate,
 * open-URL, update-check and about commands by registering its own commands into the
 * ApplicationCommands composites. After enough ModuleLoadedEvents, it shows the EULA if it has not
 * been accepted. Otherwise it runs migration if required, then an update check when online, then
 * routes to the library, switch-user, login or no-internet view. Migration and update finish
 * through MigrationCompleteEvent and UpdateCompleteEvent. When either step is skipped, its handler
 * is called directly with null, so both handlers ignore their argument.
 */
using System;
using System.Diagnostics;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Xceed.Wpf.Toolkit;
using AccountManagement = Intel.OBRORIO.AccountManagement;
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Infrastructure.Services;
using Intel.OBRORIO.Library;
using Intel.OBRORIO.Migration;
using Intel.OBRORIO.Update;
using Intel.OBRORIO.Library.Views;


namespace Intel.OBRORIO.Client
{
    public class ShellViewModel
        : ViewModelBase, IShellViewModel
    {
        private readonly IRegionManager _regionManager;
        private readonly ISettingsService _settingsService;
        private readonly IModuleManager _moduleManager;
        private readonly ILoggerFacade _logger;
        /// <summary>
        /// Counts ModuleLoadedEvents; it only increases and is never reset.
        /// </summary>
        private int modulesLoaded;
        private WindowState _aboutWindowState;

        public WindowState AboutWindowState
        {
            get { return _aboutWindowState; }
            set { SetProperty(ref _aboutWindowState, value); }
        }

        public DelegateCommand<object> NavigateCommand { get; private set; }

        public DelegateCommand<object> LaunchUrlCommand { get; private set; }

        public DelegateCommand CheckUpdateCommand { get; private set; }

        public DelegateCommand ShowAboutCommand { get; private set; }


        public ShellViewModel(
          IRegionManager regionManager, ISettingsService settingsService, IModuleManager moduleManager, IEventAggregator eventAggregator, ILoggerFacade logger)
        {
            _regionManager = regionManager;
            _settingsService = settingsService;
            _moduleManager = moduleManager;
            _logger = logger;

            NavigateCommand = new DelegateCommand<object>(Navigate);
            // Registering into the static composite lets other code, such as the EULA view model,
            // trigger these handlers without a reference to this view model.
            ApplicationCommands.NavigateCommand.RegisterCommand(NavigateCommand);

            LaunchUrlCommand = new DelegateCommand<object>(LaunchUrl);
            ApplicationCommands.LaunchUrlCommand.RegisterCommand(LaunchUrlCommand);

            CheckUpdateCommand = new DelegateCommand(CheckUpdate);
            ApplicationCommands.CheckUpdateCommand.RegisterCommand(CheckUpdateCommand);

            ShowAboutCommand = new DelegateCommand(ShowAbout);
            ApplicationCommands.ShowAboutCommand.RegisterCommand(ShowAboutCommand);

            eventAggregator.GetEvent<MigrationCompleteEvent>().Subscribe(MigrationComplete);
            eventAggregator.GetEvent<UpdateCompleteEvent>().Subscribe(UpdateComplete);
            eventAggregator.GetEvent<ModuleLoadedEvent>().Subscribe(ModuleLoaded);
            modulesLoaded = 0;
        }

        private void ShowAbout()
        {
            AboutWindowState = WindowState.Open;
        }

        private void ModuleLoaded(long obj)
        {
            modulesLoaded++;

            // The startup decision runs on the fifth event: after five events the count is 5,
            // which exceeds 4. Any later event also exceeds 4 and runs ModulesLoaded again. The
            // bootstrapper's catalog lists five WhenAvailable modules.
            if (modulesLoaded > 4)
                ModulesLoaded();
        }

        private void ModulesLoaded()
        {
            //If EULA not accepted, Show EULA
            if (!_settingsService.IsEulaAccepted())
            {
                _logger.Log("Eula not accepted", Category.Debug, Priority.Low);
                // The session token, CurrentUserMsisdn and StoreId are reset to empty or zero
                // before the EULA view is placed in the content region.
                ApplicationGlobals.SessionToken = string.Empty;
                ApplicationGlobals.CurrentUserMsisdn = string.Empty;
                ApplicationGlobals.SessionToken = string.Empty;
                ApplicationGlobals.StoreId = 0;

                _regionManager.RegisterViewWithRegion(RegionNames.Content, typeof(EULAView));
            }
            else
            {
                //If migration is pending, show Upgrading messages
                if (_settingsService.IsMigrationRequired())
                {
                    // The migration is marked done in MigrationComplete, when MigrationCompleteEvent
                    // arrives.
                    _moduleManager.LoadModule(typeof(MigrationModule).Name);
                }
                else
                {
                    // Calling the handler directly with null follows the same path as a finished
                    // migration, including marking migration done.
                    MigrationComplete(null);
                }
            }
        }

        //Called by sucessful update or by EULA accepted
        private void UpdateComplete(UpdateCompleteEvent obj)
        {
            //If logged in goto library page
            if (_settingsService.IsLoggedIn())
            {
                // A logged-in user goes to the library regardless of the EOL setting or
                // connectivity.
                GotoLibrary();
            }
            else
            {
                //If EOL, show Switch User page
                if (_settingsService.IsEOL())
                {
                    // Passing a Type makes Navigate use its ToString, the full type name, as the
                    // navigation target in the content region.
                    Navigate(typeof(AccountManagement.Views.SwitchUserView));
  
                }
                //If not, show login page
                else
                {
                    // Login is offered only when the internet is reachable; otherwise the
                    // NoInternet view is shown.
                    if (InternetAvailability.IsInternetAvailable())
                        Navigate(typeof(AccountManagement.Views.LoginView));
                    else
                        Navigate(typeof(AccountManagement.Views.NoInternet));
                }
            }
        }

        //Called by sucessful migration
        private void MigrationComplete(MigrationCompleteEvent obj)
        {
            _logger.Log("Migration Complete", Category.Debug, Priority.Low);
            // Migration is marked done before the update check, including when ModulesLoaded
            // called this directly with no migration pending.
            _settingsService.MigrationDone();

            //If internet is available, check for update
            if (InternetAvailability.IsInternetAvailable())
            {
                // The flow resumes in UpdateComplete when UpdateCompleteEvent arrives after the
                // update module has loaded.
                CheckUpdate();
            }
            else
            {
                //If no internet, goto either library page or login page without showing Update page
                UpdateComplete(null);
            }
        }

        private void GotoLibrary()
        {
            if (_regionManager.Regions.ContainsRegionWithName(RegionNames.Content))
            {
                Navigate(typeof(LibraryView));
            }
            else
            {
                //when loging from the EULA page, the view navigation is not in place yet, hence loading the view manually.
                _moduleManager.LoadModule(typeof(LibraryModule).Name);
                // When the content region is missing, LibraryView is registered with it so Prism
                // adds the view once the region is created; the navigation request is still made
                // afterwards.
                _regionManager.RegisterViewWithRegion(RegionNames.Content, typeof(LibraryView));
                Navigate(typeof(LibraryView));
            }
        }

        private void LaunchUrl(object url)
        {
            if (url != null)
            {
                _logger.Log(string.Format("Opening Url: {0}", url), Category.Debug, Priority.Low);
                // Process.Start opens the URL string with the system's default handler, such as
                // the browser for a web address.
                Process.Start(url.ToString());
            }
        }

        //Navigate to the path supplied
        private void Navigate(object navigatePath)
        {
            // A null path is ignored and nothing is logged.
            if (navigatePath != null)
            {
                _logger.Log(string.Format("Navigating to: {0}", navigatePath), Category.Debug, Priority.Low);
                _regionManager.RequestNavigate(RegionNames.Content, navigatePath.ToString());
            }
        }

        //Check for update
        private void CheckUpdate()
        {
            _logger.Log("Checking for Update", Category.Debug, Priority.Low);
            // Checking for updates means loading the OnDemand update module by its catalog name.
            _moduleManager.LoadModule(typeof(UpdateModule).Name);
        }
    }
}
