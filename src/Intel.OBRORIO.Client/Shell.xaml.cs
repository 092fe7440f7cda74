/*
 * Main window, resolved as the container's singleton IShell. Its data context is the shell view
 * model, and its explicit IShell.Show simply shows the window.
 */
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Splash.Interfaces;
using System.Windows;

namespace Intel.OBRORIO.Client
{
    /// <summary>
    /// Interaction logic for Shell.xaml
    /// </summary>
    public partial class Shell : Window, IShell, IView
    {
        public Shell(IShellViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
        }

        public IViewModel ViewModel
        {
            // The getter casts DataContext back to IShellViewModel, the type the constructor
            // receives.
            get { return (IShellViewModel)DataContext; }
            set { DataContext = value; }
        }

        #region IShell Members

        void IShell.Show()
        {
            Show();
        }

        #endregion
    }
}
