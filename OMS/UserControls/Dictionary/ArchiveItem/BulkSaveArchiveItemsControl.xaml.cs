/*
 * Code-behind for bulk-saving archive items; it only loads the markup.
 */
namespace OMS.UserControls.Dictionary.ArchiveItem;

public partial class BulkSaveArchiveItemsControl
{
    public BulkSaveArchiveItemsControl()
    {
        InitializeComponent();
    }
}
