/*
 * Code-behind that sets the container-supplied account settings view model as the DataContext. The
 * ViewModel getter casts DataContext back, so a DataContext of another type would throw on read.
 */
using System.Windows.Controls;
using Intel.OBRORIO.AccountManagement.ViewModels;
using Intel.OBRORIO.Infrastructure;

namespace Intel.OBRORIO.AccountManagement.Views
{
    /// <summary>
    /// Interaction logic for AccountSettingsView.xaml
    /// </summary>
    public partial class AccountSettingsView : IView
    {
        public AccountSettingsView(IAccountSettingsViewModel viewModel)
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
