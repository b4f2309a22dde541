/*
 * Code-behind for a plain WPF UserControl panel; the constructor only calls InitializeComponent to
 * load its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.ViewModels.Invoice;

namespace OMS.UserControls.Invoice.DetailedPanel;

/// <summary>
/// Interaction logic for InvoiceActionsManagerDetailedPanel.xaml
/// </summary>
public partial class InvoiceActionsManagerDetailedPanel : UserControl
{
    public InvoiceActionsManagerDetailedPanel()
    {
        InitializeComponent();
    }
}
