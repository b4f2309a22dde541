using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Models.Shared.PurchaseOrder;

/// <summary>
/// Row of the open purchase order list.
/// </summary>
public class OpenPurchaseOrderListItemDto : BaseDto, IPurchaseOrderListItemDto
{
    /// <summary>
    ///     PO Number
    /// </summary>
    public string PONumber { get; set; }

    /// <summary>
    ///     PO Date
    /// </summary>
    public DateTime? PODate { get; set; }

    /// <summary>
    ///     Expected Date
    /// </summary>
    public DateTime? ExpectedDate { get; set; }

    /// <summary>
    ///     PO Amount
    /// </summary>
    public decimal Amount { get; set; }

    /// <summary>
    ///     Amount paid
    /// </summary>
    public decimal? PaidAmount { get; set; }

    /// <summary>
    ///     Open balance (Amount-Applied Amount)
    /// </summary>
    public decimal? OpenBalance { get; set; }

    /// <summary>
    ///     Vendor ID
    /// </summary>
    public long VendorId { get; set; }

    /// <summary>
    ///     Vendor PO
    /// </summary>
    public string VendorPONumber { get; set; }

    /// <summary>
    ///     Vendor Name
    /// </summary>
    public string VendorName { get; set; }

    /// <summary>
    ///     Brands
    /// </summary>
    public List<BrandDto> Brands { get; set; }

    /// <summary>
    /// Categories of items on the order.
    /// </summary>
    public List<NameDescriptionDto> Categories { get; set; }

    /// <summary>
    ///     Receiving Status
    /// </summary>
    public ItemReceiptStatus ReceiptStatus { get; set; }

    /// <summary>
    ///     PO Status
    /// </summary>
    public PurchaseOrderStatus PoStatus { get; set; }

    /// <summary>
    ///     Receipt ID
    /// </summary>
    public long? DraftReceiptId { get; set; }

    /// <summary>
    /// Documents linked to the order, by id and name.
    /// </summary>
    public IList<NameDto> LinkedDocuments { get; set; }
    public IList<NameDto> Customers { get; set; }
    public IList<NameSltDto> ContainerLoadOrders { get; set; }
    public bool Consignment { get; set; }
    public string CreatedBy { get; set; }
    /// <summary>
    /// Shows whether the order's costs have changed.
    /// </summary>
    public CostChangeIndicator CostChangeIndicator { get; set; }

    /// <summary>
    /// Lets the row show as its PO number.
    /// </summary>
    public override string ToString()
    {
        return PONumber;
    }
}
