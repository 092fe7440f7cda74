/*
 * Exercises the account, settings and library services against the local server and a local store
 * that TestApp empties for each test. Sign-in, failed sign-in, password change and profile update
 * go through the callback-based account service, waited on with TestApp.Await. The library tests
 * merge the server list with local downloads, scope it to the signed-in user, and check that local
 * store writes wait for pending cached images.
 */
using System.IO;
using System.Linq;
using Intel.OBRORIO.DTO;
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Infrastructure.Services;
using Intel.OBRORIO.LocalData;
using Intel.OBRORIO.LocalData.Repositories;
using Intel.OBRORIO.Services;
using Xunit;

namespace Intel.OBRORIO.Tests
{
    public class ServicesTests
    {
        [Fact]
        public void SignInKeepsTheSessionAndProfileAndLogoutClearsIt()
        {
            using (var app = new TestApp())
            {
                var account = app.Resolve<IAccountManagementService>();
                var settings = app.Resolve<ISettingsService>();
                // Before any sign-in there is no current user.
                Assert.Null(account.GetLoggedInUser());

                app.SignIn();

                Assert.True(settings.IsLoggedIn());
                Assert.Equal(TestApp.Alice, ApplicationGlobals.CurrentUserMsisdn);
                Assert.Equal(1, ApplicationGlobals.StoreId);
                Assert.Equal("Alice Example", account.GetLoggedInUser().FullName);

                // Logout clears the session and current user but keeps the profile in the local
                // repository, which switching user relies on.
                account.Logout();
                Assert.False(settings.IsLoggedIn());
                Assert.Null(account.GetLoggedInUser());
                Assert.Equal("Alice Example", app.Resolve<IProfileRepository>().Get(TestApp.Alice).FullName);
            }
        }

        [Fact]
        public void AWrongPasswordOrAnUnreachableServerFailsTheSignInWithAMessage()
        {
            using (var app = new TestApp())
            {
                var account = app.Resolve<IAccountManagementService>();
                var login = new LoginDto { Msisdn = TestApp.Alice, Country = new CountryDto { Value = "GB" }, Password = "wrong" };

                // A wrong password still gets a callback; Success is false and the message is the
                // fixed credentials text.
                var result = TestApp.Await<ResultDto<LoginResultDto>>(callback => account.LoginAsync(callback, login));
                Assert.False(result.Object.Success);
                Assert.Equal("The mobile number, country or password is not correct.", result.Object.ErrorMessage);

                // With the server gone, even the correct password fails with some message, and no
                // session is kept.
                app.Server.Dispose();
                login.Password = "alice-pass";
                result = TestApp.Await<ResultDto<LoginResultDto>>(callback => account.LoginAsync(callback, login));
                Assert.False(result.Object.Success);
                Assert.False(string.IsNullOrEmpty(result.Object.ErrorMessage));
                Assert.False(app.Resolve<ISettingsService>().IsLoggedIn());
            }
        }

        [Fact]
        public void ChangePasswordNeedsTheOldPassword()
        {
            using (var app = new TestApp())
            {
                app.SignIn();
                var account = app.Resolve<IAccountManagementService>();
                var change = new ChangePasswordDto { Msisdn = TestApp.Alice, OldPassword = "wrong", NewPassword = "new-pass", ConfirmPassword = "new-pass" };

                Assert.False(TestApp.Await<bool>(callback => account.ChangePasswordAsync(callback, change)));

                change.OldPassword = "alice-pass";
                Assert.True(TestApp.Await<bool>(callback => account.ChangePasswordAsync(callback, change)));
                // SignIn asserts success, so signing in with the new password proves the server
                // applied the change.
                app.SignIn(password: "new-pass");
            }
        }

        [Fact]
        public void UpdateDetailsKeepsTheServersProfileAndRefusesAnotherNumber()
        {
            using (var app = new TestApp())
            {
                app.SignIn();
                var account = app.Resolve<IAccountManagementService>();

                // The returned profile comes from the server and the current user is updated from
                // it, so the new email is visible locally.
                var updated = TestApp.Await<ProfileDto>(callback => account.UpdateAccountDetailsAsync(callback,
                    new ProfileDto { MobileNumber = TestApp.Alice, FullName = "Alice Renamed", Email = "alice@example.org" }));
                Assert.Equal("Alice Renamed", updated.FullName);
                Assert.Equal("alice@example.org", account.GetLoggedInUser().Email);

                // A profile for a different number is refused: the result carries an empty
                // MobileNumber and the local user keeps the earlier name.
                var refused = TestApp.Await<ProfileDto>(callback => account.UpdateAccountDetailsAsync(callback,
                    new ProfileDto { MobileNumber = "0000", FullName = "Someone" }));
                Assert.True(string.IsNullOrEmpty(refused.MobileNumber));
                Assert.Equal("Alice Renamed", account.GetLoggedInUser().FullName);
            }
        }

        [Fact]
        public void SettingsServiceKeepsTheLicenceMigrationAndEndOfLifeFlags()
        {
            using (var app = new TestApp())
            {
                var settings = app.Resolve<ISettingsService>();

                // On a fresh store the licence is not accepted, migration is required and
                // end-of-life is not set.
                Assert.False(settings.IsEulaAccepted());
                settings.AcceptEula();
                Assert.True(settings.IsEulaAccepted());
                settings.RemoveEula();
                Assert.False(settings.IsEulaAccepted());

                Assert.True(settings.IsMigrationRequired());
                settings.MigrationDone();
                Assert.False(settings.IsMigrationRequired());

                Assert.False(settings.IsEOL());
                // The flag is written straight through the setting repository as the text "True",
                // and IsEOL is expected to read it from there.
                app.Resolve<ISettingRepository>().Set(SettingsService.EndOfLifeSetting, bool.TrueString);
                Assert.True(settings.IsEOL());

                // A session token on its own does not count as being signed in.
                ApplicationGlobals.SessionToken = "token";
                Assert.False(settings.IsLoggedIn());
            }
        }

        [Fact]
        public void EpubAssetsAreFetchedIntoTheContentFolderWhenAbsent()
        {
            using (var app = new TestApp())
            {
                var reader = Path.Combine(ApplicationGlobals.GetContentFolder(), "EpubReader", "reader.js");

                // The reader script is not expected to be present beforehand; after this call it
                // must exist in the content folder.
                app.Resolve<ISettingsService>().CheckForEpubAssets();

                Assert.True(File.Exists(reader));
            }
        }

        [Fact]
        public void ServerLibraryIsMergedWithLocalDownloadsAndDeleteRemovesTheFiles()
        {
            using (var app = new TestApp())
            {
                app.SignIn();
                var library = app.Resolve<ILibraryService>();

                var items = library.GetLibrary(true);
                // The server lists five items for this user, and with nothing downloaded each one
                // offers Download.
                Assert.Equal(5, items.Count);
                Assert.All(items, item => Assert.Equal("Download", item.BtnName));

                var pdf = items.Single(i => i.Id == 1);
                File.WriteAllText(Path.Combine(ApplicationGlobals.GetContentFolder(), "a.pdf"), "pdf");
                // The item is marked as a downloaded file with a file really on disk, as a
                // completed download would leave it.
                pdf.Name = pdf.Url = "a.pdf";
                pdf.File = true;
                pdf.BtnName = "View";
                library.AddDownload(pdf);

                Assert.Equal("View", library.GetLibrary(true).Single(i => i.Id == 1).BtnName);
                // GetLibrary(true) merges the server list with local downloads, while
                // GetLibrary(false) returns only the local downloads, here just item 1.
                Assert.Equal(new long[] { 1 }, library.GetLibrary(false).Select(i => i.Id));

                // A download of item 1 is returned for another number with the same Url and with
                // Msisdn set to the number asked for. Item 2 was never downloaded, so it gives
                // null.
                var forBob = library.ExistingDownload(1, "08500900002");
                Assert.Equal("a.pdf", forBob.Url);
                Assert.Equal("08500900002", forBob.Msisdn);
                Assert.Null(library.ExistingDownload(2, TestApp.Alice));

                // Deleting removes the store entry and the file on disk, so no existing download
                // remains for any number.
                library.DeleteDownload(1);
                Assert.Empty(library.GetLibrary(false));
                Assert.False(File.Exists(Path.Combine(ApplicationGlobals.GetContentFolder(), "a.pdf")));
                Assert.Null(library.ExistingDownload(1, "08500900002"));
            }
        }

        [Fact]
        public void TheLibraryAndItsDownloadsAreAskedForAsTheSignedInUser()
        {
            using (var app = new TestApp())
            {
                // A second account in another country sees only items 1 and 3 and may download 1
                // but not 2, so library and download rights follow the signed-in user.
                app.SignIn(msisdn: "08500900002", country: "IE", password: "bob-pass");
                var library = app.Resolve<ILibraryService>();

                Assert.Equal(new long[] { 1, 3 }, library.GetLibrary(true).Select(i => i.Id));
                Assert.True(library.CanDownload(1));
                Assert.False(library.CanDownload(2));
            }
        }

        [Fact]
        public void TheLocalStoreIsWrittenWhenThePendingImagesAreDoneAndReadBackAfterAReload()
        {
            using (var app = new TestApp())
            {
                app.SignIn();
                var library = app.Resolve<ILibraryService>();
                var items = library.GetLibrary(true);
                library.AddDownload(items[0]);
                library.AddDownload(items[1]);

                // Cached images are stored for every item except the last. A new DataContext, read
                // separately from the container's shared one, still sees the original http image
                // URL, so nothing is written yet.
                for (var i = 0; i < items.Count - 1; i++) library.StoreCachedImage(items[i].Id, "Images/" + items[i].Id + ".png");
                Assert.StartsWith("http", new DataContext(new DatabaseFactory()).Downloads.Single(d => d.Id == items[0].Id).Image);

                // After this call the store on disk holds the cached image path and the signed-in
                // profile.
                library.DecrementPendingWrites();
                var reloaded = new DataContext(new DatabaseFactory());
                Assert.Equal("Images/" + items[0].Id + ".png", reloaded.Downloads.Single(d => d.Id == items[0].Id).Image);
                Assert.Equal("Alice Example", reloaded.Profiles.Single().FullName);
            }
        }
    }
}
