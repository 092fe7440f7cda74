/*
 * A view that shows the title bar, keeping its injected view model in DataContext so the XAML
 * bindings resolve against it; the settings button opens its attached context menu.
 */
using Intel.OBRORIO.Infrastructure;
using System.Windows;
using System.Windows.Controls;

namespace Intel.OBRORIO.TitleBar
{
    /// <summary>
    /// Interaction logic for TitleBar.xaml
    /// </summary>
    public partial class TitleBar : UserControl, IView
    {
        public TitleBar(ITitleBarViewModel viewModel)
        {
            this.InitializeComponent();
            this.ViewModel = viewModel;
        }
        public IViewModel ViewModel
        {
            get
            {
                // A null DataContext comes back as null, but any non-null value that does not
                // implement ITitleBarViewModel throws InvalidCastException.
                return (ITitleBarViewModel)this.DataContext;
            }

            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Anchors the sender button's context menu beneath it and opens it on click.
        /// </summary>
        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            (sender as Button).ContextMenu.IsEnabled = true;
            (sender as Button).ContextMenu.PlacementTarget = (sender as Button);
            (sender as Button).ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            (sender as Button).ContextMenu.IsOpen = true;
        }
    }
}
