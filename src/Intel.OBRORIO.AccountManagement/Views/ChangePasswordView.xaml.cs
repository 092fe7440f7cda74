/*
 * Code-behind for the change-password form. It receives its view model through constructor
 * injection and exposes it as both DataContext and ViewModel, whose getter casts DataContext to
 * IChangePasswordViewModel.
 */
using System.Windows.Controls;
using Intel.OBRORIO.AccountManagement.ViewModels;
using Intel.OBRORIO.Infrastructure;

namespace Intel.OBRORIO.AccountManagement.Views
{
    /// <summary>
    /// Interaction logic for ChangePasswordView.xaml
    /// </summary>
    public partial class ChangePasswordView : IView
    {
        public ChangePasswordView(IChangePasswordViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
        }

        public IViewModel ViewModel
        {
            get { return (IChangePasswordViewModel) DataContext; }
            set { DataContext = value; }
        }
    }
}
