/*
 * Code-behind for the voucher edit dialog that only loads its XAML markup.
 */
namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Vouchers;

public partial class VoucherEditDialog
{
    public VoucherEditDialog()
    {
        InitializeComponent();
    }
}
