namespace OMS.Models.Shared.Vouchers;

/// <summary>
/// A voucher chosen or saved in the voucher dialog, to be sold on a point-of-sale line.
/// </summary>
public class SaveVoucherResultModel
{
    public VoucherDto Voucher { get; set; }
}
