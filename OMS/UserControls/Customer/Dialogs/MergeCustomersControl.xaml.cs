/*
 * Code-behind for a BaseChildControl that only loads its XAML.
 */
using System.Windows;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.Customer.Dialogs
{
    public partial class MergeCustomersControl : BaseChildControl
    {
        public MergeCustomersControl()
        {
            this.InitializeComponent();
        }
    }
}
