/*
 * Hosts the profile picker: the container hands in the SwitchUserViewModel, and the view binds to
 * it through DataContext.
 */
using System.Windows.Controls;
using Intel.OBRORIO.AccountManagement.ViewModels;
using Intel.OBRORIO.Infrastructure;

namespace Intel.OBRORIO.AccountManagement.Views
{
    /// <summary>
    /// Interaction logic for SwitchUserView.xaml
    /// </summary>
    public partial class SwitchUserView : UserControl, IView
    {
        public SwitchUserView(SwitchUserViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
        }

        public IViewModel ViewModel
        {
            // The getter throws unless DataContext holds a SwitchUserViewModel.
            get { return (SwitchUserViewModel)DataContext; }
            set { DataContext = value; }
        }
    }
}
