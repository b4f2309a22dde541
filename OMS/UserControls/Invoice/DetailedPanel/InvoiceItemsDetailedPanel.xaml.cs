/*
 * Code-behind for a plain WPF UserControl panel; the constructor only loads its markup.
 */
using System.Windows.Controls;
using DevExpress.Xpf.Grid;

namespace OMS.UserControls.Invoice.DetailedPanel;

/// <summary>
/// Interaction logic for InvoiceItemsDetailedPanel.xaml
/// </summary>
public partial class InvoiceItemsDetailedPanel : UserControl
{
    public InvoiceItemsDetailedPanel()
    {
        InitializeComponent();
    }
}
