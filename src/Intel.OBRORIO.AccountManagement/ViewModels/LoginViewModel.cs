/*
 * View model for the login screen. It collects a country, mobile number and password, validates
 * each on assignment, and enables SubmitCommand only when all three are filled in and no errors
 * exist. Logging in sends a LoginDto to the account service asynchronously. Success is announced
 * by publishing LoggedInChangedEvent through the event aggregator, and failure shows the service's
 * error message. The forgotten-password and register commands open web addresses and are enabled
 * only when the internet is available.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Windows;
using Intel.OBRORIO.DTO;
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Infrastructure.Services;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;

namespace Intel.OBRORIO.AccountManagement.ViewModels
{
    public class LoginViewModel : ValidatableModel, ILoginViewModel
    {
        #region Private Member Variables
        private IAccountManagementService _service;
        private IEventAggregator _eventAggregator;
        private string _zipcode;
        private string _msisdn;
        private string _password;
       
        #endregion

        #region Constructor
        public LoginViewModel(IAccountManagementService service, IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;

            SubmitCommand = new DelegateCommand(Login, CanSubmit);
            ForgottenPasswordCommand = new DelegateCommand(ForgottenPassword, CanRegister);
            RegisterCommand = new DelegateCommand(Register, CanRegister);

            // The country list is loaded once at construction. ZipCode holds the Value of one of
            // these entries.
            AvaliableCountries = ApplicationGlobals.GetAvailableCountries();

            _service = service;
        }
        #endregion

        #region Properties

        public DelegateCommand RegisterCommand { get; private set; }
        public DelegateCommand SubmitCommand { get; private set; }
        public DelegateCommand ForgottenPasswordCommand { get; private set; }

        public List<CountryDto> AvaliableCountries { get; set; }

        /// <summary>
        /// Holds the selected country's Value, which Login uses to look up the matching CountryDto.
        /// The required message refers to the country.
        /// </summary>
        [Required(ErrorMessage = "The Country is required!")]
        public string ZipCode
        {
            get { return _zipcode; }
            set
            {
                SetAndValProperty(ref _zipcode, value);
                SubmitCommand.RaiseCanExecuteChanged();
            }
        }

        [Required(ErrorMessage="The Mobile Number is required")]
        [Phone(ErrorMessage = "The Mobile Number is not a recognised phone number")]
        public string Msisdn
        {
            get { return _msisdn; }
            set
            {
                SetAndValProperty(ref _msisdn, value);
                SubmitCommand.RaiseCanExecuteChanged();
            }
        }

        [Required]
        public string Password
        {
            get { return _password; }
            set
            {
                SetAndValProperty(ref _password, value);
                SubmitCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region Private Methods

        private void Login()
        {
            Validate();

            if (HasErrors) { return; }

            IsBusy = true;

            _service.LoginAsync(
                (sender, result) =>
                    {
                        IsBusy = false;

                        // Success publishes true on LoggedInChangedEvent so subscribers can react
                        // to the login. This view model does not navigate itself.
                        if (result.Object.Success)
                        {
                            _eventAggregator.GetEvent<LoggedInChangedEvent>().Publish(true);
                        }
                        else
                        {
                            MessageBox.Show(result.Object.ErrorMessage);
                        }

                    },
                new LoginDto
                    {
                        Msisdn = Msisdn,
                        Country = AvaliableCountries.Find(c => c.Value == ZipCode),
                        Password = Password
                    });
        }


        private void ForgottenPassword()
        {
            // Process.Start with a URL hands it to the shell, which opens it in the default
            // browser.
            Process.Start(ApplicationGlobals.WebStoreUrl);
        }
        private void Register()
        {
            Process.Start(ApplicationGlobals.RegisterUrl);
        }

        #endregion

        #region Validation

        /// <summary>
        /// Checks the backing fields for content rather than relying only on HasErrors. For
        /// example, country "44", number "   " and any password give false because the number is
        /// whitespace. Unlike the other commands, this one does not check internet availability.
        /// </summary>
        private bool CanSubmit()
        {
            var canSubmit = true;

            canSubmit = canSubmit && !string.IsNullOrWhiteSpace(_zipcode);
            canSubmit = canSubmit && !string.IsNullOrWhiteSpace(_msisdn);
            canSubmit = canSubmit && !string.IsNullOrWhiteSpace(_password);

            return (HasErrors == false && canSubmit);
        }

        private bool CanRegister()
        {
            return InternetAvailability.IsInternetAvailable();
        }

        #endregion

        #region Implementation of IViewModel

        public string ViewName { get { return "Login"; } }

        #endregion

        #region Implementation of INavigationAware
        /// <summary>
        /// False keeps the navigation system from reusing an existing login instance.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) { return false; }

        public void OnNavigatedFrom(NavigationContext navigationContext) { }

        public void OnNavigatedTo(NavigationContext navigationContext) { }
        #endregion
    }
}
