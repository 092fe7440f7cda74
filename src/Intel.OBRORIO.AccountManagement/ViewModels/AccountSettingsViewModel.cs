/*
 * View model for viewing and editing the logged-in user's name, mobile number and email. On
 * navigation it loads the profile from the account management service, or triggers logout when
 * none is returned. Each property setter validates its value and refreshes the submit command's
 * enabled state. Submitting revalidates, marks the model busy and sends a ProfileDto to the
 * service asynchronously, reporting the outcome in a message box. Other commands navigate to the
 * change-password and update-details views and are gated on internet availability.
 */
using System.ComponentModel.DataAnnotations;
using System.Windows;
using Intel.OBRORIO.AccountManagement.Views;
using Intel.OBRORIO.DTO;
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Infrastructure.Services;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;


namespace Intel.OBRORIO.AccountManagement.ViewModels
{
    public class AccountSettingsViewModel : ValidatableModel, IAccountSettingsViewModel
    {
        #region Private Member Variables

        private IAccountManagementService _service;
        private string _name;
        /// <summary>
        /// Public fields: assigning them directly bypasses the property setters, so no validation
        /// runs and SubmitCommand is not re-queried.
        /// </summary>
        public string _mobileNumber;
        public string _email;

        #endregion

        #region Properties

        public DelegateCommand SubmitCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }
        public DelegateCommand ChangePasswordCommand { get; private set; }
        public DelegateCommand UpdateAccountDetailsCommand { get; private set; }

        [Required]
        public string Name
        {
            get { return _name; }
            set
            {
                SetAndValProperty(ref _name, value);
                SubmitCommand.RaiseCanExecuteChanged();
            }
        }

        [Required]
        public string MobileNumber
        {
            get { return _mobileNumber; }
            set
            {
                SetAndValProperty(ref _mobileNumber, value);
                SubmitCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Email has no Required attribute, so an empty value passes. A non-empty value must match
        /// the whole email pattern.
        /// </summary>
        [OBRORIOEmailAddress]
        [DataType(DataType.EmailAddress)]
        public string Email
        {
            get { return _email; }
            set
            {
                SetAndValProperty(ref _email, value);
                SubmitCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region Contructor

        public AccountSettingsViewModel(IAccountManagementService service)
        {
            _service = service;

            // Commands are created here before any property can be set, because every setter calls
            // SubmitCommand.RaiseCanExecuteChanged.
            SubmitCommand = new DelegateCommand(SubmitDetails, CanSubmit);
            CancelCommand = new DelegateCommand(Cancel);
            ChangePasswordCommand = new DelegateCommand(ChangePassword, Online);
            UpdateAccountDetailsCommand = new DelegateCommand(UpdateDetails, Online);
        }

        #endregion

        #region Private Methods

        private void Cancel()
        {
            ApplicationCommands.NavigateCommand.Execute(typeof(AccountSettingsView));
        }

        private bool CanSubmit()
        {
            return InternetAvailability.IsInternetAvailable() && !HasErrors;
        }

        private void SubmitDetails()
        {
            // Validate runs before the HasErrors check, so submission rests on a fresh validation
            // pass rather than only on the per-setter results.
            Validate();

            if (HasErrors) { return; }

            IsBusy = true;

            _service.UpdateAccountDetailsAsync(
                (sender, result) =>
                    {
                        IsBusy = false;

                        // A result with a blank MobileNumber is treated as a failed update. On
                        // success the view navigates to AccountSettingsView.
                        if (string.IsNullOrWhiteSpace(result.MobileNumber)) { MessageBox.Show("Failed to Update Details"); return; }

                        MessageBox.Show("Details Updated Successfully");
                        ApplicationCommands.NavigateCommand.Execute(typeof(AccountSettingsView));

                    }, new ProfileDto
                                 {
                                     MobileNumber = MobileNumber,
                                     FullName = Name,
                                     Email = Email
                                 });
        }

        private bool Online()
        {
            return InternetAvailability.IsInternetAvailable();
        }

        private void ChangePassword()
        {
            ApplicationCommands.NavigateCommand.Execute(typeof(ChangePasswordView));
        }

        private void UpdateDetails()
        {
            ApplicationCommands.NavigateCommand.Execute(typeof(UpdateAccountDetailsView));
        }
        #endregion

        #region Implementation of INavigationAware

        /// <summary>
        /// Lets the navigation system reuse this instance only when it already holds the current
        /// user's number. For example, after a different user logs in the numbers differ, false is
        /// returned, and the existing instance is not reused.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return ApplicationGlobals.CurrentUserMsisdn == MobileNumber;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext) 
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            ProfileDto profile = _service.GetLoggedInUser();

            // Without a logged-in profile the user is logged out and no fields are filled.
            if (profile == null) { ApplicationCommands.LogOutCommand.Execute(null); return; }

            // Assigning through the properties runs validation and refreshes SubmitCommand for
            // each loaded value.
            Name = profile.FullName;
            MobileNumber = profile.MobileNumber;
            Email = profile.Email;
        }

        #endregion
    }
}
