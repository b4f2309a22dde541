/*
 * Code-behind for a BaseChildControl whose constructor only loads its XAML and adds nothing else.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.Quoting.UserControls.QuotingManagement
{
    public partial class CustomerQuotingManagementListWindow : BaseChildControl
    {
        public CustomerQuotingManagementListWindow()
        {
            InitializeComponent();
        }
    }
}
