/*
 * Builds its XAML-defined layout on construction; there is no logic beyond the BaseChildControl
 * base.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.AttentionNeededReason
{
    /// <summary>
    /// Interaction logic for AttentionNeededReasonEditControl.xaml
    /// </summary>
    public partial class AttentionNeededReasonEditControl : BaseChildControl
    {
        public AttentionNeededReasonEditControl()
        {
            this.InitializeComponent();
        }
    }
}
