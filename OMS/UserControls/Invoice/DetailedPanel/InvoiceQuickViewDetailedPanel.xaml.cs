/*
 * Code-behind for a plain WPF UserControl panel whose constructor just loads the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Invoice.DetailedPanel;

/// <summary>
/// Interaction logic for InvoiceQuickViewDetailedPanel.xaml
/// </summary>
public partial class InvoiceQuickViewDetailedPanel : UserControl
{
    public InvoiceQuickViewDetailedPanel()
    {
        InitializeComponent();
    }
}
