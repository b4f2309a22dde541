/*
 * Code-behind for a BaseChildControl that only loads its XAML layout.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.Quoting.UserControls.QuotingManagement
{
    public partial class VendorQuotingManagementListWindow : BaseChildControl
    {
        public VendorQuotingManagementListWindow()
        {
            InitializeComponent();
        }
    }
}
