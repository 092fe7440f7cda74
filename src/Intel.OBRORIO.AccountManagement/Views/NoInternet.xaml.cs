/*
 * Code-behind for the no-internet screen, whose button handler shuts down the whole application.
 */
using System.Windows;
using System.Windows.Controls;

namespace Intel.OBRORIO.AccountManagement.Views
{
    /// <summary>
    /// Interaction logic for NoInternet.xaml
    /// </summary>
    public partial class NoInternet : UserControl
    {
        public NoInternet()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }
    }
}
