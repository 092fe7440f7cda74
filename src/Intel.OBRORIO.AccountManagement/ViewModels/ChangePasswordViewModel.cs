/*
 * View model for changing the current user's password. Each setter validates its field and
 * refreshes whether SubmitCommand can run, which requires an internet connection and no validation
 * errors. Submitting revalidates and rejects mismatched new and confirm values. It then sends a
 * ChangePasswordDto carrying the current user's number to the service asynchronously, shows the
 * result in a message box and returns to account settings on success.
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
    public class ChangePasswordViewModel : ValidatableModel, IChangePasswordViewModel
    {
        #region Private Member Variables

        private IAccountManagementService _service;
        private string _oldPassword;
        private string _newPassword;
        private string _confirmPassword;

        #endregion

        #region Properties

        public DelegateCommand SubmitCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }

        [Required]
        public string OldPassword
        {
            get { return _oldPassword; }
            set
            {
                SetAndValProperty(ref _oldPassword, value);
                SubmitCommand.RaiseCanExecuteChanged();
            }
        }


        [Required]
        [System.ComponentModel.DataAnnotations.Display(Name = "New Password")]
        public string NewPassword
        {
            get { return _newPassword; }
            set
            {
                SetAndValProperty(ref _newPassword, value);
                SubmitCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Compare ties this field to NewPassword, so validating it reports an error when the two
        /// differ.
        /// </summary>
        [Required]
        [Compare("NewPassword")]
        [System.ComponentModel.DataAnnotations.Display(Name = "Confirm Password")]
        public string ConfirmPassword
        {
            get { return _confirmPassword; }
            set
            {
                SetAndValProperty(ref _confirmPassword, value);
                SubmitCommand.RaiseCanExecuteChanged();
            }
        }

        #endregion

        #region Contructor

        public ChangePasswordViewModel(IAccountManagementService service)
        {
            _service = service;

            SubmitCommand = new DelegateCommand(ChangePassword, CanSubmit);
            CancelCommand = new DelegateCommand(Cancel);
        }
        #endregion

        #region Private Methods

        private void Cancel()
        {
            ApplicationCommands.NavigateCommand.Execute(typeof(AccountSettingsView));
        }

        private void ChangePassword()
        {
            Validate();

            if(HasErrors) {return;}

            // A second, direct comparison after validation. For example, new "abc" with confirm
            // "abd" shows "Passwords do not match" and nothing is sent.
            if (NewPassword != ConfirmPassword) { MessageBox.Show("Passwords do not match"); return; }
            
            IsBusy = true;

            _service.ChangePasswordAsync((sender, result) =>
            {
                IsBusy = false;

                // The service reports a boolean. True returns to AccountSettingsView, while false
                // leaves the form open for another attempt.
                if (result) { MessageBox.Show("Password Changed Successfully");  ApplicationCommands.NavigateCommand.Execute(typeof(AccountSettingsView)); return; }

                MessageBox.Show("Failed to Change Password");
            }, new ChangePasswordDto
                {
                    Msisdn = ApplicationGlobals.CurrentUserMsisdn,
                    OldPassword = OldPassword,
                    NewPassword = NewPassword,
                    ConfirmPassword = ConfirmPassword
                });
        }

        /// <summary>
        /// Being offline disables submission regardless of validation state.
        /// </summary>
        private bool CanSubmit()
        {
            if (InternetAvailability.IsInternetAvailable())
            {
                return !HasErrors;
            }

            return false;
        }
        #endregion

        #region Implementation of INavigationAware

        /// <summary>
        /// Returning false means an existing instance is never reused for navigation, so each visit
        /// gets a new view and view model from the container.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext) { return false; }

        public void OnNavigatedFrom(NavigationContext navigationContext) { }

        public void OnNavigatedTo(NavigationContext navigationContext) { }
        #endregion
    }
}
