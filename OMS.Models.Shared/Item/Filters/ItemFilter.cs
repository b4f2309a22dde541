/*
 * Gathers the criteria a caller can set when searching items, on top of the name search from
 * NameFilter. Nullable members stay null until they are set, and each bool defaults to false, so a
 * filter that sets only a few members leaves the rest at those defaults. Ranges come as From and
 * To pairs, and the id lists hold brand, category, item class, dictionary and warehouse ids.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Item.Filters;

public class ItemFilter : NameFilter
{
    public string Barcode { get; set; }
    public string Vendor { get; set; }
    public string ManufactureNumber { get; set; }
    public long? DepartmentId { get; set; }
    public bool WithNoDepartment { get; set; }
    public long? JoltChannelId { get; set; }
    public long? CustomerTypeId { get; set; }
    public decimal? SafetyStockQty { get; set; }
    public bool UnderSafetyStock { get; set; }
    /// <summary>
    /// Three item type lists sit side by side here, separate from the single ItemType further down,
    /// and any of them may be null.
    /// </summary>
    public IList<ItemType> ItemTypes { get; set; }
    public IList<ItemType> SkipItemTypes { get; set; }
    public IList<ItemType> SupportedItemTypes { get; set; }
    public ActiveState ActiveState { get; set; }
    public string Description { get; set; }
    /// <summary>
    /// Price and stock bounds are nullable decimals, so either end of each range can be null on its
    /// own.
    /// </summary>
    public decimal? SalePriceFrom { get; set; }
    public decimal? SalePriceTo { get; set; }
    public decimal? InStockFrom { get; set; }
    public decimal? InStockTo { get; set; }
    public bool OnlyInStock { get; set; }
    public bool BelowSafetyStock { get; set; }
    public bool OnlyAvailableInStock { get; set; }
    public bool IncludeAllBrands { get; set; }
    public bool WithNoBrands { get; set; }
    public bool IncludeAllCategories { get; set; }
    public bool WithNoCategories { get; set; }
    public bool IncludeReserved { get; set; }
    public bool LowSafetyStock { get; set; }

    /// <summary>
    /// Ids here and ItemIds further down are two separate lists of item ids.
    /// </summary>
    public IList<long> Ids { get; set; }
    public IList<long> BrandIds { get; set; }
    public IList<long> CategoryIds { get; set; }
    public IList<long> ItemClassIds { get; set; }
    public IList<long> DynamicDictionariesItemIds { get; set; }
    public IList<long> DynamicDictionariesSizeIds { get; set; }
    public IList<long> DynamicDictionariesColorIds { get; set; }
    public IList<long> WarehouseIds { get; set; }
    /// <summary>
    /// A single nullable warehouse id, kept apart from the WarehouseIds list and set next to
    /// OnlyAvailableOnSecondaryWarehouse.
    /// </summary>
    public long? SecondaryWarehouseId { get; set; }
    public bool OnlyAvailableOnSecondaryWarehouse { get; set; }
    public bool ExtendedView { get; set; }
    public bool ViewItemsInHierarchicalMode { get; set; }
    public bool NotCalculateStockAvailableAllocated { get; set; }
    public bool ShowOnlyExcluded { get; set; }
    public bool InProduction { get; set; }
    public bool FastLoad { get; set; }
    /// <summary>
    /// Dates come in From and To pairs for general, creation, last-received, sale order and
    /// requested ship dates, and each end is nullable.
    /// </summary>
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    public DateTime? CreateDateFrom { get; set; }
    public DateTime? CreateDateTo { get; set; }
    public DateTime? LastReceivedOnDateFrom { get; set; }
    public DateTime? LastReceivedOnDateTo { get; set; }

    public DateTime? SaleOrderDateFrom { get; set; }
    public DateTime? SaleOrderDateTo { get; set; }
    public DateTime? RequestedShipDateFrom { get; set; }
    public DateTime? RequestedShipDateTo { get; set; }

    public bool IncludeOrdersWithNoRequestedShipDate { get; set; }

    /// <summary>
    /// Purchase and transfer order ids are single nullable values, not lists.
    /// </summary>
    public long? PurchaseOrderId { get; set; }

    public long? TransferOrderId { get; set; }

    public bool CalculateRequests { get; set; }

    public bool ExcludeItemWithRequests { get; set; }

    /// <summary>
    /// A warehouse id list distinct from WarehouseIds, set next to OnlyOutboundInStock.
    /// </summary>
    public IList<long> OutboundWarehouseIds { get; set; }

    public bool OnlyOutboundInStock { get; set; }

    public bool CalculateTotals { get; set; }

    public bool CalculateCounters { get; set; }
    public IList<long> ItemIds { get; set; }

    /// <summary>
    /// One type to match; ItemType.None matches items of every type.
    /// </summary>
    public ItemType? ItemType { get; set; }
    public bool HasStockOnFromStoreAndZeroQtyOnToStore { get; set; }
    /// <summary>
    /// WithNoItemClass sits beside ItemClassIds in the same way that WithNoBrands and
    /// WithNoCategories sit beside BrandIds and CategoryIds.
    /// </summary>
    public bool WithNoItemClass { get; set; }

    public bool ExcludeIncomingPo { get; set; }

    public bool ShowOnlyNotInStock { get; set; }

    public bool ShowOnlyRequests { get; set; }

    public bool LoadAdditionalData { get; set; }

    public bool LoadIncomingPoQty { get; set; }

    public bool ShowOnlyStockItems { get; set; }

    public bool IncludeSaleOrdersInAdditionalData { get; set; }
}
