/*
 * Holds one row of an open purchase order list: order numbers and dates, status, vendor, amount
 * with a nullable paid amount and open balance, customers, brands, categories, linked container
 * loads and documents, receipt status, an optional draft receipt, consignment flag, creator and
 * cost change indicator. It is plain data with no change notification.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Domain.Models.PurchaseOrders;

public class OpenPurchaseOrderListItemModel : IdModel
{
    public string PONumber { get; set; }
    public string VendorPONumber { get; set; }
    public DateTime? PODate { get; set; }
    public DateTime? ExpectedDate { get; set; }
    public PurchaseOrderStatus PoStatus { get; set; }
    public long VendorId { get; set; }
    public string VendorName { get; set; }
    public decimal Amount { get; set; }
    public decimal? PaidAmount { get; set; }
    public decimal? OpenBalance { get; set; }
    public string CustomerDisplayNames { get; set; }
    public List<BrandDto> Brands { get; set; }
    public List<NameDescriptionDto> Categories { get; set; }
    public IList<NameSltDto> ContainerLoadOrders { get; set; }
    public ItemReceiptStatus ReceiptStatus { get; set; }
    public IList<NameDto> LinkedDocuments { get; set; }
    public IList<NameDto> Customers { get; set; }
    public long? DraftReceiptId { get; set; }     
    public bool Consignment { get; set; }
    public string CreatedBy { get; set; }
    public CostChangeIndicator CostChangeIndicator { get; set; }

    /// <summary>
    /// Shows the row as its PO number, which is null when PONumber is unset.
    /// </summary>
    public override string ToString()
    {
        return PONumber;
    }
}
