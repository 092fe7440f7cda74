/*
 * Drives the startup and title-bar flow through a TestApp container. StartupModules fills the
 * Bootstrapper's module catalogue so modules can be loaded by name into a ModuleManager.
 * NavigationTargets records where the global navigate command is sent. The flows covered are
 * licence acceptance followed by migration or an update check, end-of-life detection, the About
 * window, log level mapping, sign-in and licence rejection, switching user, and account settings.
 * The commands on ApplicationCommands are static, so handlers registered in one test stay
 * registered for the rest of the run.
 */
using System.Collections.Generic;
using System.Linq;
using Intel.OBRORIO.AccountManagement.ViewModels;
using Intel.OBRORIO.Client;
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Infrastructure.Services;
using Intel.OBRORIO.Migration;
using Intel.OBRORIO.TitleBar;
using Intel.OBRORIO.Update;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Xunit;
using Settings = Intel.OBRORIO.Infrastructure.Properties.Settings;

namespace Intel.OBRORIO.Tests
{
    /// <summary>
    /// ShellViewModel's startup steps name the views (WPF types), so Mono cannot run them; these
    /// tests drive the parts of the startup and title bar that it joins.
    /// </summary>
    public class ClientTests
    {
        /// <summary>
        /// The Bootstrapper's module catalogue, run by the module manager.
        /// </summary>
        private class StartupModules : Bootstrapper
        {
            public IModuleManager For(TestApp app)
            {
                // LoadModule finds modules by name in ModuleCatalog, so the catalogue must be
                // filled before the manager is built on it.
                ConfigureModuleCatalog();
                return new ModuleManager(app.Container, ModuleCatalog);
            }
        }

        private static List<object> NavigationTargets()
        {
            var targets = new List<object>();
            // NavigateCommand is static and the registration is never removed, so each test takes
            // a fresh list and reads only its own entries.
            ApplicationCommands.NavigateCommand.RegisterCommand(new DelegateCommand<object>(targets.Add));
            return targets;
        }

        [Fact]
        public void AcceptingTheLicenceKeepsItAndThenMigratesOrChecksForAnUpdate()
        {
            using (var app = new TestApp())
            {
                var events = app.Resolve<IEventAggregator>();
                var settings = app.Resolve<ISettingsService>();
                // Starts as null rather than false, so the later assertion proves the event was
                // actually published.
                bool? accepted = null;
                int migrations = 0, updateChecks = 0;
                events.GetEvent<EulaAcceptedEvent>().Subscribe(a => accepted = a);
                events.GetEvent<MigrationCompleteEvent>().Subscribe(m => migrations++);
                ApplicationCommands.CheckUpdateCommand.RegisterCommand(new DelegateCommand(() => updateChecks++));
                // The shell records the migration when it completes; its update check, loaded here
                // once, does nothing later.
                var modules = new StartupModules().For(app);
                modules.LoadModule(typeof(UpdateModule).Name);
                // The shell is built only for its reaction to the licence and migration events and
                // is not kept.
                new ShellViewModel(app.Resolve<IRegionManager>(), settings, modules, events, app.Resolve<ILoggerFacade>());
                var eula = new EulaViewModel(events, settings, modules);

                eula.AcceptCommand.Execute();
                // Reloads the persisted settings, so the check below proves the acceptance was
                // saved and is not only held in memory.
                Settings.Default.Reload();
                Assert.True(settings.IsEulaAccepted());
                Assert.True(accepted);
                Assert.Equal(1, migrations);
                Assert.False(settings.IsMigrationRequired());
                // On the first acceptance, migration runs and no update check is made yet.
                Assert.Equal(0, updateChecks);

                // Accepting again finds migration already done, so the count stays at 1. The
                // update check is expected only when the internet is reachable, so the test also
                // passes offline.
                eula.AcceptCommand.Execute();
                Assert.Equal(1, migrations);
                Assert.Equal(InternetAvailability.IsInternetAvailable() ? 1 : 0, updateChecks);
            }
        }

        [Fact]
        public void TheUpdateCheckRecordsEndOfLifeAndCompletesAlsoWithoutTheServer()
        {
            using (var app = new TestApp())
            {
                var settings = app.Resolve<ISettingsService>();
                var completed = 0;
                app.Resolve<IEventAggregator>().GetEvent<UpdateCompleteEvent>().Subscribe(e => completed++);

                // Loading the module runs one update check; with the default server data it does
                // not mark end-of-life and publishes one completion.
                new StartupModules().For(app).LoadModule(typeof(UpdateModule).Name);
                Assert.False(settings.IsEOL());
                Assert.Equal(1, completed);

                // Raising the lowest version the server serves makes the next check, run directly
                // on the resolved module, set the end-of-life flag.
                app.Server.Data.LowestServedVersion = "2.0.0";
                app.Resolve<UpdateModule>().Initialize();
                Assert.True(settings.IsEOL());

                // With the server gone the check still publishes completion and keeps the flag
                // already stored, giving three completions in all.
                app.Server.Dispose();
                app.Resolve<UpdateModule>().Initialize();
                Assert.True(settings.IsEOL());
                Assert.Equal(3, completed);
            }
        }

        [Fact]
        public void TheAboutCommandOpensTheShellsAboutWindow()
        {
            using (var app = new TestApp())
            {
                // Loaded here once, so an update check that reaches this shell later does nothing.
                var modules = new StartupModules().For(app);
                modules.LoadModule(typeof(UpdateModule).Name);
                var shell = new ShellViewModel(app.Resolve<IRegionManager>(), app.Resolve<ISettingsService>(), modules,
                    app.Resolve<IEventAggregator>(), app.Resolve<ILoggerFacade>());

                // The About window opens through the static command the shell registered, not
                // through a call on the shell object.
                ApplicationCommands.ShowAboutCommand.Execute(null);

                Assert.Equal(Xceed.Wpf.Toolkit.WindowState.Open, shell.AboutWindowState);
            }
        }

        [Fact]
        public void CustomLoggerWritesPrismCategoriesAsLog4netLevels()
        {
            var appender = new MemoryAppender();
            // Attaches the memory appender to log4net's root configuration, so CustomLogger's
            // output can be read back in order.
            BasicConfigurator.Configure(appender);
            var logger = new CustomLogger();

            logger.Log("failed", Category.Exception, Priority.High);
            logger.Log("careful", Category.Warn, Priority.Low);
            // Priority varies across the three calls, yet only the category decides the level:
            // Exception becomes Error, Warn stays Warn and Info stays Info.
            logger.Log("started", Category.Info, Priority.None);

            var events = appender.GetEvents();
            Assert.Equal(new[] { Level.Error, Level.Warn, Level.Info }, events.Select(e => e.Level));
            Assert.Equal(new[] { "failed", "careful", "started" }, events.Select(e => e.RenderedMessage));
        }

        [Fact]
        public void SigningInOpensTheServerLibraryAndRejectingTheLicenceSignsOutToTheLicencePage()
        {
            using (var app = new TestApp())
            {
                var settings = app.Resolve<ISettingsService>();
                var targets = NavigationTargets();
                // The licence is accepted first, so the title bar starts in its normal state
                // rather than on the licence page.
                settings.AcceptEula();
                var titleBar = app.Resolve<TitleBarViewModel>();
                var logOutChanges = 0;
                titleBar.LogOutCommand.CanExecuteChanged += (s, e) => logOutChanges++;
                Assert.False(titleBar.LibraryCommand.CanExecute());

                app.SignIn();
                // The login event is published by hand, so the title bar is expected to react to
                // that event and not to the sign-in call itself.
                app.Resolve<IEventAggregator>().GetEvent<LoggedInChangedEvent>().Publish(true);
                Assert.True(titleBar.LibraryCommand.CanExecute());
                // The login change raises CanExecuteChanged on the log-out command exactly once.
                Assert.Equal(1, logOutChanges);
                Assert.Equal("Intel.OBRORIO.Library.Views.LibraryView?LoadFromServer=true", targets.Last());

                // Rejecting the licence clears the acceptance, ends the session, disables the
                // library and navigates back to the licence view.
                titleBar.RejectEulaCommand.Execute();
                Assert.False(settings.IsEulaAccepted());
                Assert.False(settings.IsLoggedIn());
                Assert.False(titleBar.LibraryCommand.CanExecute());
                Assert.Equal("Intel.OBRORIO.Client.EULAView", targets.Last());
            }
        }

        [Fact]
        public void SwitchingUserOpensTheLocalLibraryOfAProfileStoredOnThisMachine()
        {
            using (var app = new TestApp())
            {
                app.SignIn();
                // Logging out ends the session but keeps the stored profile, which is the one
                // SwitchUserViewModel lists.
                app.Resolve<IAccountManagementService>().Logout();
                // The recorder is registered after sign-in, so only the navigation made by
                // switching user is recorded.
                var targets = NavigationTargets();
                var switchUser = app.Resolve<SwitchUserViewModel>();

                switchUser.SwitchUserCommand.Execute(switchUser.Profiles.Single());

                Assert.Equal(TestApp.Alice, ApplicationGlobals.CurrentUserMsisdn);
                // The target has no LoadFromServer parameter, so the switched user opens the local
                // library.
                Assert.Equal("Intel.OBRORIO.Library.Views.LibraryView", targets.Last());
            }
        }

        [Fact]
        public void AccountSettingsShowTheSignedInProfile()
        {
            using (var app = new TestApp())
            {
                app.SignIn();
                var account = app.Resolve<AccountSettingsViewModel>();

                // OnNavigatedTo loads the signed-in profile into Name and Email; null is passed
                // because no navigation context is read here.
                account.OnNavigatedTo(null);

                Assert.Equal("Alice Example", account.Name);
                Assert.Equal("alice@example.com", account.Email);
                Assert.True(account.IsNavigationTarget(null));
                // An invalid address blocks submit, as the email attribute rules require.
                account.Email = "not an address";
                Assert.False(account.SubmitCommand.CanExecute());
            }
        }
    }
}
