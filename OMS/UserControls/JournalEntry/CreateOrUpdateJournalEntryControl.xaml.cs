/*
 * Code-behind limited to building the markup-defined control tree via InitializeComponent.
 */
namespace OMS.UserControls.JournalEntry;

public partial class CreateOrUpdateJournalEntryControl
{
    public CreateOrUpdateJournalEntryControl()
    {
        InitializeComponent();
    }
}
