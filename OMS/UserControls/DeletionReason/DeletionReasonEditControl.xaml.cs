/*
 * Code-behind that only loads the deletion reason edit layout from XAML.
 */
namespace OMS.UserControls.DeletionReason;

public partial class DeletionReasonEditControl
{
    public DeletionReasonEditControl()
    {
        InitializeComponent();
    }
}
