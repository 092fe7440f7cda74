/*
 * Checks the account view models' validation and the email attribute without a server. Login needs
 * a country, a password and a mobile number that parses before its submit command can run. The
 * change-password confirmation must equal the new password. The email attribute rejects partial
 * addresses but passes empty input.
 */
using System.Linq;
using Intel.OBRORIO.AccountManagement;
using Intel.OBRORIO.AccountManagement.ViewModels;
using Microsoft.Practices.Prism.Events;
using Xunit;

namespace Intel.OBRORIO.Tests
{
    public class AccountManagementTests
    {
        [Fact]
        public void LoginNeedsEveryFieldAndAPhoneNumberBeforeSubmitIsEnabled()
        {
            var login = new LoginViewModel(null, new EventAggregator());
            Assert.NotEmpty(login.AvaliableCountries);

            // Validate runs every rule at once, so the untouched form already reports the missing
            // number before any property is set.
            login.Validate();
            Assert.True(login.HasErrors);
            Assert.Equal("The Mobile Number is required", login.GetErrors("Msisdn").Cast<string>().Single());
            Assert.False(login.SubmitCommand.CanExecute());

            login.ZipCode = login.AvaliableCountries[0].Value;
            login.Password = "secret";
            login.Msisdn = "not a number!";
            Assert.Equal("The Mobile Number is not a recognised phone number", login.GetErrors("Msisdn").Cast<string>().Single());
            Assert.False(login.SubmitCommand.CanExecute());

            login.Msisdn = "07700900123";
            Assert.False(login.HasErrors);
            Assert.True(login.SubmitCommand.CanExecute());

            // A password of a single space counts as missing again, so submit turns off even
            // though the number is now valid.
            login.Password = " ";
            Assert.False(login.SubmitCommand.CanExecute());
        }

        [Fact]
        public void ConfirmPasswordMustMatchTheNewPassword()
        {
            var changePassword = new ChangePasswordViewModel(null) { OldPassword = "old", NewPassword = "new1" };

            changePassword.ConfirmPassword = "new2";
            Assert.NotEmpty(changePassword.GetErrors("ConfirmPassword").Cast<string>());

            changePassword.ConfirmPassword = "new1";
            changePassword.Validate();
            Assert.False(changePassword.HasErrors);
        }

        [Fact]
        public void EmailAttributeAcceptsOnlyAWholeAddressAndLeavesEmptyToRequired()
        {
            var email = new OBRORIOEmailAddressAttribute();

            Assert.True(email.IsValid("jo.bloggs@example.co.uk"));
            // Empty and null pass this attribute, so reporting a blank address is left to a
            // separate required rule.
            Assert.True(email.IsValid(""));
            Assert.True(email.IsValid(null));
            Assert.False(email.IsValid("jo bloggs@example.com"));
            Assert.False(email.IsValid("jo@example"));
        }
    }
}
