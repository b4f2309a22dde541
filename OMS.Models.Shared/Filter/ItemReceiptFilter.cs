/*
 * Item receipt search criteria that combine receipt fields, delivery and receipt/return date
 * ranges, item attribute id lists, a warehouse and an item. Nested filters for container load
 * orders, open purchase orders and transfers are carried along as whole objects. The class also
 * implements the vendor code filter interface.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Filter.Interfaces.Vendor;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.Filter.Transfer;

namespace OMS.Models.Shared.Filter;

public class ItemReceiptFilter : BaseFilter, IVendorCodeFilter
{
    public string Number { get; set; }

    public bool ScanMode { get; set; }

    public string ReferenceNumber { get; set; }
    public string ContainerNumber { get; set; }
    public long? VendorId { get; set; }
    public DateTime? ReceiptReturnDateFrom { get; set; }
    public DateTime? ReceiptReturnDateTo { get; set; }
    public DateTime? DeliveryDateFrom { get; set; }
    public DateTime? DeliveryDateTo { get; set; }
    /// <summary>
    /// Amount is kept as text rather than as a number.
    /// </summary>
    public string Amount { get; set; }
    /// <summary>
    /// This enum is not nullable, so an unset Type holds the enum's default value.
    /// </summary>
    public ItemReceiptType Type { get; set; }
    public IList<ItemReceiptStatus> Statuses { get; set; }
    public bool ViewAll { get; set; }
    public long? PurchaseOrderId { get; set; }

    /// <summary>
    /// Newtonsoft skips this property, so any value a sender supplies is dropped and the user id
    /// must be assigned in code after deserialization.
    /// </summary>
    [JsonIgnore]
    public long? UserId { get; set; }

    public IList<long> ItemReceiptIds { get; set; }

    public IList<long> BrandIds { get; set; }

    public IList<long> CategoryIds { get; set; }

    public IList<long> ItemClassIds { get; set; }

    public IList<long> DepartmentIds { get; set; }

    public IList<long> ColorIds { get; set; }

    public IList<long> SizeIds { get; set; }
    public long? WarehouseId { get; set; }

    public string ShipOrderNumber { get; set; }

    public long? ItemId { get; set; }

    public string VendorPONumber { get; set; }

    public bool LoadVendorCode { get; set; }
    public bool ShowOnlyOrdersWithNotChangedPrice { get; set; }
    /// <summary>
    /// These three nested filters are null unless a caller assigns them.
    /// </summary>
    public ContainerLoadOrderFilterModel ContainerLoadOrderFilter { get; set; }
    public OpenPurchaseOrderFilter OpenPurchaseOrderFilter { get; set; }
    public TransferFilter TransferOrderFilter { get; set; }
}
