/*
 * WPF user control code-behind; construction just runs InitializeComponent to build the panel's
 * XAML-declared elements.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Items.ScanLogHistory
{
    /// <summary>
    /// Interaction logic for ScanItemsDetailedPanel.xaml
    /// </summary>
    public partial class ScanItemsDetailedPanel : UserControl
    {
        public ScanItemsDetailedPanel()
        {
            InitializeComponent();
        }
    }
}
