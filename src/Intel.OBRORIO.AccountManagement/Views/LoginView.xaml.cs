/*
 * Code-behind for the login form. The injected ILoginViewModel becomes the DataContext, and
 * reading ViewModel casts the DataContext back to that interface.
 */
using System.Windows.Controls;
using Intel.OBRORIO.AccountManagement.ViewModels;
using Intel.OBRORIO.Infrastructure;

namespace Intel.OBRORIO.AccountManagement.Views
{
    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    public partial class LoginView : IView
    {
        public LoginView(ILoginViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
        }

        public IViewModel ViewModel
        {
            get { return (ILoginViewModel) DataContext; }
            set { DataContext = value; }
        }
    }
}
