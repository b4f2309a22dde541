/*
 * The constructor only loads the paired XAML markup; fields, handlers and overrides are absent on
 * top of BaseChildControl.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.AttentionNeededReason
{
    /// <summary>
    /// Interaction logic for AttentionNeededReasonListControl.xaml
    /// </summary>
    public partial class AttentionNeededReasonListControl : BaseChildControl
    {
        public AttentionNeededReasonListControl()
        {
            this.InitializeComponent();
        }
    }
}
