/*
 * Loads the layout declared in XAML and adds nothing further to BaseChildControl, with no state or
 * event wiring.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.UserControls.Bill.BulkPayments
{
    /// <summary>
    /// Interaction logic for BillBulkPaymentControl.xaml
    /// </summary>
    public partial class BillBulkPaymentControl : BaseChildControl
    {
        public BillBulkPaymentControl()
        {
            this.InitializeComponent();
        }
    }
}
