/*
 * Builds a self-contained application for each test. It starts a ZentarioServer on a free loopback
 * port, deletes the OBRORIO folder under ApplicationData, resets the settings to point at that
 * server, and registers the services in a Unity container. Tests then resolve services from the
 * container, wait on callback-based calls with Await, and sign in with SignIn. The local folder,
 * Settings.Default and ApplicationGlobals are process-wide, which is why the assembly turns off
 * parallel test runs.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Intel.OBRORIO.DAL;
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Infrastructure.Services;
using Intel.OBRORIO.LocalData;
using Intel.OBRORIO.LocalData.Repositories;
using Intel.OBRORIO.Services;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using Xunit;
using Settings = Intel.OBRORIO.Infrastructure.Properties.Settings;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Intel.OBRORIO.Tests
{
    /// <summary>
    /// The store server stand-in on a free loopback port, a fresh local store and session, and a
    /// container registered as the Bootstrapper registers it (its ConfigureContainer names the
    /// Shell window, which Mono cannot load).
    /// </summary>
    public sealed class TestApp : IDisposable
    {
        public const string Alice = "07700900001";

        public TestApp()
        {
            // Port 0 asks the OS for a free port. The listener is stopped only after reading the
            // number, so the server can bind to it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            Server = new ZentarioServer.Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "server.json"), "http://localhost:" + port + "/");
            Server.Start();

            var appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "OBRORIO");
            // Deleting the OBRORIO data folder means each test starts with no local store,
            // profiles or downloads from an earlier test.
            if (Directory.Exists(appData)) Directory.Delete(appData, true);
            // Reset drops settings changed by earlier tests, such as licence acceptance, before
            // ServerUrl is pointed at this test's server.
            Settings.Default.Reset();
            Settings.Default["ServerUrl"] = Server.Url;

            Container = new UnityContainer();
            Container.RegisterInstance<ILoggerFacade>(new Logger());
            // The services registered with ContainerControlledLifetimeManager are shared by every
            // Resolve in one TestApp. Repositories and the account service are created anew on
            // each resolve but use the same shared DataContext.
            Container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IRegionManager, RegionManager>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IZentarioAPI, ZentarioAPI>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IDatabaseFactory, DatabaseFactory>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IDataContext, DataContext>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IDownloadRepository, DownloadRepository>();
            Container.RegisterType<IProfileRepository, ProfileRepository>();
            Container.RegisterType<ISettingRepository, SettingRepository>();
            Container.RegisterType<IAccountManagementService, AccountManagementService>();
            Container.RegisterType<ISettingsService, SettingsService>(new ContainerControlledLifetimeManager());
            // Runs after every registration above, so the module can resolve what it needs from
            // this container.
            Container.Resolve<ServicesModule>().Initialize();
        }

        public ZentarioServer.Server Server { get; private set; }
        public IUnityContainer Container { get; private set; }

        public T Resolve<T>()
        {
            return Container.Resolve<T>();
        }

        /// <summary>
        /// Starts an async service call and waits for its callback.
        /// </summary>
        public static T Await<T>(Action<Action<object, T>> call)
        {
            var result = default(T);
            using (var done = new ManualResetEventSlim())
            {
                // The callback stores the result before signalling, so the value read after Wait
                // is the one the service delivered.
                call((sender, r) => { result = r; done.Set(); });
                // A callback that never arrives fails the test after 20 seconds instead of hanging
                // the run.
                Assert.True(done.Wait(TimeSpan.FromSeconds(20)));
            }
            return result;
        }

        /// <summary>
        /// Signs in through the account service.
        /// </summary>
        public void SignIn(string msisdn = Alice, string country = "GB", string password = "alice-pass")
        {
            var result = Await<DTO.ResultDto<DTO.LoginResultDto>>(callback => Resolve<IAccountManagementService>().LoginAsync(callback,
                new DTO.LoginDto { Msisdn = msisdn, Country = new DTO.CountryDto { Value = country }, Password = password }));
            // The server's error message becomes the assertion message, so a failed sign-in shows
            // why.
            Assert.True(result.Object.Success, result.Object.ErrorMessage);
        }

        public void Dispose()
        {
            // Only the server is released; the local data folder is cleared by the next TestApp
            // constructor.
            Server.Dispose();
        }

        /// <summary>
        /// Discards every message, so services that log during the tests produce no output.
        /// </summary>
        private class Logger : ILoggerFacade
        {
            public void Log(string message, Category category, Priority priority)
            {
            }
        }
    }
}
