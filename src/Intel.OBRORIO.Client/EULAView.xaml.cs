/*
 * Shows the license page in a web browser control and binds to the EULA view model supplied by the
 * container.
 */
using System;
using System.IO;
using Intel.OBRORIO.Infrastructure;
using System.Windows;
using System.Windows.Controls;

namespace Intel.OBRORIO.Client
{
    /// <summary>
    /// Interaction logic for EULAView.xaml
    /// </summary>
    public partial class EULAView : UserControl, IView
    {
        public EULAView(IEulaViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
            // The page is read from the Eula folder under the current working directory, which is
            // not necessarily the executable's folder.
            webbrowser.Source = new Uri("file:///" + Path.Combine(Environment.CurrentDirectory, "Eula", "eula.html"));
        }

        public IViewModel ViewModel
        {
            get { return (IEulaViewModel)DataContext; }
            set { DataContext = value; }
        }
    }
}
