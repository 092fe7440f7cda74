/*
 * Library page shell: the container passes in the library view model, which becomes the
 * DataContext that the XAML binds to once InitializeComponent has built the controls.
 */
using System.Windows.Controls;
using Intel.OBRORIO.Infrastructure;
using Intel.OBRORIO.Library.ViewModels;

namespace Intel.OBRORIO.Library.Views
{
    /// <summary>
    /// Interaction logic for LibraryView.xaml
    /// </summary>
    public partial class LibraryView : UserControl, IView
    {
        public LibraryView(ILibraryViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
        }

        public IViewModel ViewModel
        {
            get { return (ILibraryViewModel)DataContext; }
            set { DataContext = value; }
        }
    }
}
