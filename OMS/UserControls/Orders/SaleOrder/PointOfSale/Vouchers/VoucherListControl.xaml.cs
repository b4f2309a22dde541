/*
 * Code-behind for the voucher list control that only loads its XAML markup.
 */
namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Vouchers;

public partial class VoucherListControl
{
    public VoucherListControl()
    {
        InitializeComponent();
    }
}
