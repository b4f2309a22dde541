/*
 * A child control whose only logic is loading its XAML in the constructor.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.ApprovalReason;

public partial class ApprovalReasonListControl : BaseChildControl
{
    public ApprovalReasonListControl()
    {
        InitializeComponent();
    }
}
