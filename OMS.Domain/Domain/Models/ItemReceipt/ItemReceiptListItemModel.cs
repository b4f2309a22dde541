/*
 * Gives the summary of one item receipt as shown in a list: number, dates, vendor and its PO
 * numbers, total, status, type, warehouse, linked transfer, purchase and ship orders, brands,
 * categories and a cost change indicator. It holds only settable data plus a ToString that returns
 * the number.
 */
using OMS.Domain.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Interfaces;
using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models.ItemReceipt;

public class ItemReceiptListItemModel: IdModel, IBrandRelation, ICategoryRelation
{
    public string Number { get; set; }
    
    public DateTime? PODate { get; set; }

    public IList<NameDto> VendorPONumbers { get; set; }

    public decimal Total { get; set; }
    
    public long? VendorId { get; set; }
    
    public string VendorName { get; set; }

    public DateTime? ReceiptReturnDate { get; set; }

    public ItemReceiptStatus Status { get; set; }

    public long? WarehouseId { get; set; }
    
    public string WarehouseName { get; set; }
    
    public IList<NameModel>? TransferOrders { get; set; }
    
    public IList<NameModel>? PurchaseOrders { get; set; }
    
    public IList<NameModel>? ShipOrders { get; set; }
    
    public List<BrandDto> Brands { get; set; }
    
    public List<NameDescriptionDto> Categories { get; set; }

    public string ReferenceNumber { get; set; }
    public string? ContainerNumber { get; set; }
    public string? TruckingInfo { get; set; }
    /// <summary>
    /// Holds the delivery date as text, unlike PODate and ReceiptReturnDate, which are DateTime
    /// values.
    /// </summary>
    public string DeliveryDateString { get; set; }
    public CostChangeIndicator CostChangeIndicator { get; set; }

    /// <summary>
    /// Whether the document is a receipt, a return or another kind of receipt.
    /// </summary>
    public ItemReceiptType Type { get; set; }

    /// <summary>
    /// Returns Number, so the receipt number is shown wherever a list item is turned into text, and
    /// null when Number is unset.
    /// </summary>
    public override string ToString() => Number;
}
