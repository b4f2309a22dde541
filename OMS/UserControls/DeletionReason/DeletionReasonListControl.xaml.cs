/*
 * Code-behind for the deletion reason list; all behaviour is in markup.
 */
namespace OMS.UserControls.DeletionReason;

public partial class DeletionReasonListControl
{
    public DeletionReasonListControl()
    {
        InitializeComponent();
    }
}
