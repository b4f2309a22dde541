/*
 * Tab content control whose constructor only loads the layout declared in its XAML.
 */
#region

using System.Windows.Controls;

#endregion

namespace OMS.UserControls.Invoice;

/// <summary>
///     Interaction logic for InvoiceJournalEntryTabContentControl.xaml
/// </summary>
public partial class InvoiceJournalEntryTabContentControl
{
    public InvoiceJournalEntryTabContentControl()
    {
        InitializeComponent();
    }
}
