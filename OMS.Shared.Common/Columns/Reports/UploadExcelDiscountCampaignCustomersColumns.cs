/*
 * Holds the header texts of a discount campaign customer upload sheet. Discount and DiscountAmount
 * are separate columns, and there are no error headers.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class UploadExcelDiscountCampaignCustomersColumns
{
    public const string Customer = "Customer";
    public const string Discount = "Discount";
    public const string DiscountAmount = "Discount Amount";
    public const string MinQty = "Min Qty";
    public const string MaxQty = "Max Qty";
    public const string CouponNumber = "Coupon #";
}
