/*
 * Code-behind that only calls InitializeComponent to load the control's XAML markup.
 */
namespace OMS.UserControls.JournalEntry;

public partial class InvoiceJournalEntryDialogControl
{
    public InvoiceJournalEntryDialogControl()
    {
        InitializeComponent();
    }
}
