/*
 * Starts the application by running the Prism bootstrapper. Any startup exception becomes an error
 * dialog followed by shutdown. On exit, the application globals are saved and content storage is
 * unmounted.
 */
using System;
using System.Windows;
using Intel.OBRORIO.Infrastructure;
using Microsoft.Practices.Prism.Logging;


namespace Intel.OBRORIO.Client
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            try
            {
                var bootstrapper = new Bootstrapper();
                bootstrapper.Run();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Unexpected Error", MessageBoxButton.OK, MessageBoxImage.Error);
                // Shutdown raises the Exit event, so OnExit and its cleanup also run after a
                // failed start.
                Shutdown();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
            CleanExit();
        }

        private void CleanExit()
        {
            ApplicationGlobals.Save();
            ContentStorage.Instance.UnMount();
        }

    }
}
