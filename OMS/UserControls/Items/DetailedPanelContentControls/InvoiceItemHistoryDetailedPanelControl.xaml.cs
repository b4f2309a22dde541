/*
 * Code-behind for a WPF user control whose constructor only loads its XAML layout, leaving
 * everything else to the markup and its bindings.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Items.DetailedPanelContentControls
{
    /// <summary>
    /// Interaction logic for InvoiceItemHistoryDetailedPanelControl.xaml
    /// </summary>
    public partial class InvoiceItemHistoryDetailedPanelControl : UserControl
    {
        public InvoiceItemHistoryDetailedPanelControl()
        {
            InitializeComponent();
        }
    }
}
