/*
 * Code-behind for a BaseChildControl that only loads its XAML layout.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.Quoting.UserControls.QuoteRejectReason
{
    public partial class QuoteRejectReasonListWindow : BaseChildControl
    {
        public QuoteRejectReasonListWindow()
        {
            InitializeComponent();
        }
    }
}
