/*
 * Code-behind for a plain WPF UserControl tab whose constructor only builds the layout from its
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace OMS.UserControls.Invoice.Tabs;

/// <summary>
/// Interaction logic for InvoiceJournalEntryTab.xaml
/// </summary>
public partial class InvoiceJournalEntryTab : UserControl
{
    public InvoiceJournalEntryTab()
    {
        InitializeComponent();
    }
}
