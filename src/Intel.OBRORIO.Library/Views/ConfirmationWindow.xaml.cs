/*
 * Shows a Prism Confirmation and writes the user's answer back into that same object, which the
 * requester reads once the window closes.
 */
using System.Windows;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace Intel.OBRORIO.Library.Views
{
    /// <summary>
    /// Shows a confirmation's title and content; Yes confirms it, No or closing declines it.
    /// </summary>
    public partial class ConfirmationWindow : Window
    {
        private readonly Confirmation _confirmation;

        public ConfirmationWindow(Confirmation confirmation)
        {
            InitializeComponent();
            _confirmation = confirmation;
            DataContext = confirmation;
            // Owned by the main window, so it stays above it and is minimised with it.
            Owner = Application.Current.MainWindow;
        }

        private void Yes_Click(object sender, RoutedEventArgs e)
        {
            _confirmation.Confirmed = true;
            Close();
        }

        private void No_Click(object sender, RoutedEventArgs e)
        {
            _confirmation.Confirmed = false;
            // Closing by the title bar skips both handlers and leaves Confirmed as it was.
            Close();
        }
    }
}
