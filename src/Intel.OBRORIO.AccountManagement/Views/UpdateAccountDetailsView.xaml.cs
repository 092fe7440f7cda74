/*
 * Code-behind for the account-details editing form. It uses the same view model interface as
 * AccountSettingsView but receives its own instance from the container and exposes it as
 * DataContext.
 */
using System.Windows.Controls;
using Intel.OBRORIO.AccountManagement.ViewModels;
using Intel.OBRORIO.Infrastructure;

namespace Intel.OBRORIO.AccountManagement.Views
{
    /// <summary>
    /// Interaction logic for UpdateAccountDetailsView.xaml
    /// </summary>
    public partial class UpdateAccountDetailsView : IView
    {
        public UpdateAccountDetailsView(IAccountSettingsViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
        }

        public IViewModel ViewModel
        {
            get { return (IAccountSettingsViewModel)DataContext; }
            set { DataContext = value; }
        }
    }
}
