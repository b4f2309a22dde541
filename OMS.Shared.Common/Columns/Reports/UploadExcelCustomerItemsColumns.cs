/*
 * Lists the header texts of a customer item upload sheet. Unlike most other upload classes here,
 * it defines no Error or Error Reason headers.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class UploadExcelCustomerItemsColumns
{
    public const string CustomerName = "Customer Name";
    public const string Item = "Item";
    public const string Description = "Description";
    public const string CustomDescription = "Custom Description";
    public const string UOM = "UOM";
    public const string CustomPrice = "Custom Price";
    public const string Discount = "Discount %";
    public const string Department = "Department";
}
