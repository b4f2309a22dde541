/*
 * Code-behind that only loads the control's XAML layout; it adds no logic.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Customer.Dialogs
{
    public partial class FollowUpRequestEditControl : BaseChildControl
    {
        public FollowUpRequestEditControl()
        {
            this.InitializeComponent();
        }
    }
}
