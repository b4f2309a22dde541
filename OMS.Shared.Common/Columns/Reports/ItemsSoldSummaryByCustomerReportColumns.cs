/*
 * Holds the column-name strings and TableKey for an items-sold summary report by customer.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class ItemsSoldSummaryByCustomerReportColumns
{
    public const string TableKey = nameof(ItemsSoldSummaryByCustomerReportColumns);

    public const string ItemName = "Item Name";
    public const string ItemDescription = "Item Description";
    public const string ItemQty = "Item Qty";
    public const string Customer = "Customer";
    /// <summary>
    /// nameof gives the values "CustomerPhoneNumber" and "CustomerAddress", with no spaces, unlike
    /// the other labels here. Renaming either member changes its value.
    /// </summary>
    public const string CustomerPhoneNumber = nameof(CustomerPhoneNumber);
    public const string CustomerAddress = nameof(CustomerAddress);
}
