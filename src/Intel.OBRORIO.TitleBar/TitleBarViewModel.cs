using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Infrastructure.Services;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media.Animation;

namespace Intel.OBRORIO.TitleBar
{
    /// <summary>
    /// The view model that backs the title bar view
    /// </summary>
    public class TitleBarViewModel : ViewModelBase, ITitleBarViewModel
    {
        #region FIELDS AND PROPERTIES

        private IEventAggregator _eventAggregator;
        private IAccountManagementService _accountManagement;
        private ISettingsService _settingsService;

        private bool _eulaAccepted;
        private bool _loggedIn;
        private bool _showWarning;

        public DelegateCommand RejectEulaCommand { get; set; }

        /// <summary>
        /// Gets the logout command.
        /// </summary>
        /// <value>
        /// The account management logout command.
        /// </value>
        public DelegateCommand LogOutCommand { get; private set; }
        /// <summary>
        /// Gets the launch store command.
        /// </summary>
        /// <value>
        /// The launch store command.
        /// </value>
        public DelegateCommand LaunchStoreCommand { get; private set; }
        /// <summary>
        /// Gets the library command.
        /// </summary>
        /// <value>
        /// The library command.
        /// </value>
        public DelegateCommand LibraryCommand { get; private set; }
        /// <summary>
        /// Gets the sync library command.
        /// </summary>
        /// <value>
        /// The sync library command.
        /// </value>
        public DelegateCommand SyncLibraryCommand { get; private set; }
        /// <summary>
        /// Gets the account settings command.
        /// </summary>
        /// <value>
        /// The account settings command.
        /// </value>
        public DelegateCommand AccountSettingsCommand { get; private set; }
        /// <summary>
        /// Gets the close warning command.
        /// </summary>
        /// <value>
        /// The close warning command.
        /// </value>
        public DelegateCommand CloseWarningCommand { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether EULA accepted.
        /// </summary>
        /// <value>
        /// <c>true</c> if [eula accepted]; otherwise, <c>false</c>.
        /// </value>
        public bool EulaAccepted
        {
            get { return _eulaAccepted; }
            set { SetProperty(ref _eulaAccepted, value);
                LaunchStoreCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [logged in].
        /// </summary>
        /// <value>
        /// <c>true</c> if [logged in]; otherwise, <c>false</c>.
        /// </value>
        public bool LoggedIn
        {
            get { return _loggedIn; }
            set { SetProperty(ref _loggedIn, value);
                LibraryCommand.RaiseCanExecuteChanged();
                SyncLibraryCommand.RaiseCanExecuteChanged();
                AccountSettingsCommand.RaiseCanExecuteChanged();
                LogOutCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Gets a bool value indicating whether the connection warning should be shown
        /// </summary>
        /// <value>
        /// <c>true</c> if [show warning]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowWarning
        {
            get { return _showWarning; }
            set { SetProperty(ref _showWarning, value);
            }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="TitleBarViewModel"/> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="accountManagement">The account management.</param>
        /// <param name="settings">The settings.</param>
        public TitleBarViewModel(IEventAggregator eventAggregator, IAccountManagementService accountManagement, ISettingsService settings)
        {
            this._accountManagement = accountManagement;
            _settingsService = settings;

            // The commands must exist before EulaAccepted and LoggedIn are set below, because
            // their setters call RaiseCanExecuteChanged on these commands and would throw on null.
            this.LaunchStoreCommand = new DelegateCommand(LaunchStore, CanLaunchStore);
            this.LibraryCommand = new DelegateCommand(GotoLibrary, IsLoggedIn);
            this.SyncLibraryCommand = new DelegateCommand(SyncLibrary, IsLoggedIn);
            this.AccountSettingsCommand = new DelegateCommand(GotoAccountSettings, IsLoggedIn);
            this.CloseWarningCommand = new DelegateCommand(CloseWarning);
            this.LogOutCommand = new DelegateCommand(Logout, IsLoggedIn);

            this._eventAggregator = eventAggregator;
            // Both subscriptions are made before the initial values are read from settings, so the
            // settings supply the starting state and later events update it.
            this._eventAggregator.GetEvent<EulaAcceptedEvent>().Subscribe(EulaUpdated);
            this._eventAggregator.GetEvent<LoggedInChangedEvent>().Subscribe(LoggedInChanged);

            this.EulaAccepted = _settingsService.IsEulaAccepted();
            this.LoggedIn = _settingsService.IsLoggedIn();
            // Internet availability is checked only once here; the warning does not reappear by
            // itself if the connection drops later.
            this.ShowWarning = !InternetAvailability.IsInternetAvailable();

            // InTesting always returns true, so rejecting the EULA is always enabled.
            RejectEulaCommand = new DelegateCommand(RejectEula, InTesting);
            // LogOutCommand is also registered with the shared application-wide LogOutCommand, so a
            // logout triggered elsewhere runs Logout here, including its confirmation prompt.
            ApplicationCommands.LogOutCommand.RegisterCommand(LogOutCommand);
            // Runs last so that EulaAccepted already holds the value from settings.
            InitialisationChecks();
        }

        /// <summary>
        /// Initialisations the checks.
        /// </summary>
        private void InitialisationChecks()
        {
            // Asset checks need both an accepted EULA and a connection; otherwise they are skipped
            // until the next EulaAccepted event.
            if (EulaAccepted && InternetAvailability.IsInternetAvailable())
            {
                _settingsService.CheckForEpubAssets();
            }
        }

        /// <summary>
        /// Closes the warning away.
        /// </summary>
        private void CloseWarning()
        {
            this.ShowWarning = false;
        }

        /// <summary>
        /// For testing purposes, returns true, as no eula.
        /// </summary>
        /// <returns>True</returns>
        private bool InTesting()
        {
            return true;
        }

        /// <summary>
        /// Invoked when the Eula is rejected. Will logout and navigate to the Eula view
        /// </summary>
        private void RejectEula()
        {
            // EULA acceptance is cleared before logging out, so LaunchStoreCommand is disabled
            // first.
            this.EulaAccepted = false;
            _settingsService.RemoveEula();
            _accountManagement.Logout();
            // Setting this refreshes the CanExecute state of the library, sync, account and
            // logout commands.
            this.LoggedIn = false;
            ApplicationCommands.NavigateCommand.Execute("Intel.OBRORIO.Client.EULAView");
        }

        /// <summary>
        /// Invoked when the logout command is executed
        /// </summary>
        private void Logout()
        {
            // The default result is No, so dismissing the dialog or pressing Enter leaves the user
            // logged in.
            MessageBoxResult result = MessageBox.Show("If you log out you must be online to login again. Are you sure you want to continue?", "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            if (result == MessageBoxResult.Yes)
            {
                _accountManagement.Logout();
                this.LoggedIn = false;
                // The login view needs a connection, so when offline the user is sent to the
                // NoInternet view instead.
                if (InternetAvailability.IsInternetAvailable())
                {
                    ApplicationCommands.NavigateCommand.Execute("Intel.OBRORIO.AccountManagement.Views.LoginView");
                }
                else
                {
                    ApplicationCommands.NavigateCommand.Execute("Intel.OBRORIO.AccountManagement.Views.NoInternet");
                }
            }   
        }

        /// <summary>
        /// Invoked when the [logged in] property chances
        /// </summary>
        private void LoggedInChanged(bool loggedIn)
        {
            this.LoggedIn = loggedIn;
            if (loggedIn) 
            {
                // Any argument other than "local" loads from the server, so each login triggers a
                // server sync of the library.
                this.NavigateToLibrary("server");
            }
        }

        /// <summary>
        /// Invoked to determine if the user is logged in, used as the CanExecute for certain buttons
        /// </summary>
        /// <returns><c>true</c> if  [is logged in]; otherwise, <c>false</c>.</returns>
        private bool IsLoggedIn()
        {
            return this.LoggedIn;
        }

        /// <summary>
        /// Navigates to the library view.
        /// </summary>
        /// <param name="library">Specify which library, local or online, to load</param>
        private void NavigateToLibrary(string library = "local")
        {
            string destination = "Intel.OBRORIO.Library.Views.LibraryView";
            // For example, "server" produces
            // "Intel.OBRORIO.Library.Views.LibraryView?LoadFromServer=true", while "local" navigates
            // with no query.
            if (library != "local")
            {
                UriQuery query = new UriQuery();
                query.Add("LoadFromServer", "true");
                destination += query.ToString();
            }

            ApplicationCommands.NavigateCommand.Execute(destination);
        }

        /// <summary>
        /// Invoked when the LibraryCommand executes, loads the local library view
        /// </summary>
        private void GotoLibrary()
        {
            NavigateToLibrary("local");
        }

        /// <summary>
        /// Invoked when the SyncLibraryCommand executes, goes to server to load library books
        /// </summary>
        private void SyncLibrary()
        {
            NavigateToLibrary("server");
        }

        /// <summary>
        /// Invoked when the AccountSettingsCommand executes, goes to the relevant view
        /// </summary>
        private void GotoAccountSettings()
        {
            ApplicationCommands.NavigateCommand.Execute("Intel.OBRORIO.AccountManagement.Views.AccountSettingsView");
        }

        /// <summary>
        /// Invoked when the EulaAccepted event is fired
        /// </summary>
        /// <param name="accepted">if set to <c>true</c> the EULA was accepted.</param>
        private void EulaUpdated(bool accepted)
        {
            // The property setter updates LaunchStoreCommand; the checks then run again, so the
            // asset check happens as soon as the EULA is accepted while online.
            this.EulaAccepted = accepted;
            this.InitialisationChecks();
        }

        /// <summary>
        /// Invoked when LaunchStoreCommand is executed
        /// </summary>
        private void LaunchStore()
        {
            Process.Start(ApplicationGlobals.WebStoreUrl);
        }

        /// <summary>
        /// The CanExecute delegate of the LaunchStore Command. Determines if the web store can be reached
        /// </summary>
        /// <returns><c>true</c> if [can launch store]; otherwise, <c>false</c>.</returns>
        private bool CanLaunchStore()
        {
            // Internet availability is re-checked each time CanExecute is queried, but the button
            // only refreshes when EulaAccepted changes or WPF requeries.
            return this.EulaAccepted && InternetAvailability.IsInternetAvailable();
        }
    }
}
