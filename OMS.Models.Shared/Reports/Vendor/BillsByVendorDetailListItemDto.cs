/*
 * One row of the bills by vendor detail report, extending BaseDto with vendor, warehouse, document
 * number and date, total, open balance and the transaction's business object type.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports.Vendor;

public class BillsByVendorDetailListItemDto : BaseDto
{
    public string VendorName { get; set; }
    public string WarehouseName { get; set; }
    public string Number { get; set; }
    public DateTime OrderDate { get; set; }
    public decimal OrderTotal { get; set; }
    public decimal OpenBalance { get; set; }
    public BusinessObjectType TransactionType { get; set; }
}
