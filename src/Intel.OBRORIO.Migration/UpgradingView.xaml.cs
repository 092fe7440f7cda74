using System.Windows.Controls;

namespace Intel.OBRORIO.Migration
{
    /// <summary>
    /// Shown while the settings of an earlier version are taken over.
    /// </summary>
    public partial class UpgradingView : UserControl
    {
        public UpgradingView()
        {
            InitializeComponent();
        }
    }
}
