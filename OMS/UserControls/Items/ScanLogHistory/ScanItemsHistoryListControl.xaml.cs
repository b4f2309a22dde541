/*
 * WPF user control whose constructor calls InitializeComponent to create its XAML-declared
 * elements and adds nothing else.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Items.ScanLogHistory
{
    /// <summary>
    /// Interaction logic for ScanItemsHistoryListControl.xaml
    /// </summary>
    public partial class ScanItemsHistoryListControl : UserControl
    {
        public ScanItemsHistoryListControl()
        {
            InitializeComponent();
        }
    }
}
