/*
 * Holds one row of an item list grid as settable values plus three computed ones: TotalCost adds
 * landed cost to average cost, and both InventoryValue and Percent read TotalCost, so a change to
 * AvgCost or LandedCostAmount moves all three. The cost rule id, tax code id, account ids and the
 * *Str strings are kept out of JSON, so a client receives only the nested objects and lists.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Interfaces.DynamicDictionary;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Taxes;
using OMS.UnitOfMeasure.Models;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Item.Item
{
    /// <summary>
    /// Flattened row for item list grids, holding stock, cost and price totals.
    /// </summary>
    public class ItemListDto : NameDto, IBrandRelation, ICategoryRelation, IUomObject, IItemClassRelation, IDynamicDictionaryItemRelation, IOrderItemCustomData
    {
        /// <summary>
        /// A plain int rather than an enum, so it serializes as a number.
        /// </summary>
        public int Type { get; set; }
        public long? DepartmentId { get; set; }
        public long? ImageId { get; set; }
        public string DepartmentName { get; set; }
        public string Description { get; set; }
        public decimal? Received { get; set; }
        public decimal? InStock { get; set; }
        public decimal? NegativeInStock { get; set; }
        public decimal? SafetyStock { get; set; }
        /// <summary>
        /// Stored as given; nothing in this class derives it from InStock, Allocated or the other
        /// stock figures.
        /// </summary>
        public decimal? AvailableInStock { get; set; }
        public decimal? DamageInStock { get; set; }
        public decimal? PrintBarCode { get; set; }
        public decimal? Allocated { get; set; }
        public decimal? IncomingPo { get; set; }

        /// <summary>
        /// Unlike the nullable stock figures above, this and the next two are plain decimals and
        /// read 0, not null, when never set.
        /// </summary>
        public decimal AvailableFromIncomingPo { get; set; }

        public decimal AvailableFromSlt { get; set; }

        public decimal NotReservedSo { get; set; }

        public decimal? SltQty { get; set; }
        public decimal? LandedCostAmount { get; set; }
        public decimal? LastLandedCostAmount { get; set; }
        public decimal? ItemCost { get; set; }
        public decimal? MSRP { get; set; }
        /// <summary>
        /// Stored separately from InventoryValue below; the class does not keep the two equal.
        /// </summary>
        public decimal CostValue { get; set; }

        /// <summary>
        /// Not nullable, so TotalCost always has a value even though its type allows null, and
        /// InventoryValue's fallback for a null TotalCost is never reached.
        /// </summary>
        public decimal AvgCost { get; set; }

        /// <summary>
        /// Average cost plus landed cost, where a missing landed cost counts as 0, e.g. AvgCost 8
        /// with LandedCostAmount 2 gives 10.
        /// </summary>
        public decimal? TotalCost => AvgCost + (LandedCostAmount ?? 0);

        /// <summary>
        /// Missing InStock counts as 0, so the value is 0 rather than null, e.g. TotalCost 10 with
        /// InStock 3 gives 30.
        /// </summary>
        public decimal? InventoryValue => (TotalCost ?? 0) * (InStock ?? 0);

        public decimal? SoldQty { get; set; }
        public decimal? DropShipSoldQty { get; set; }

        /// <summary>
        /// Feeds Percent; a price below TotalCost gives a negative margin, e.g. price 10 with total
        /// cost 12 gives -20, and price 10 with total cost 20 gives -100, the same value a missing
        /// price returns.
        /// </summary>
        public decimal? SalesPrice { get; set; }
        /// <summary>
        /// Margin as a percent of sales price, e.g. price 20 and total cost 15 give 25. A null or 0
        /// price returns -100 instead of dividing by zero.
        /// </summary>
        public decimal? Percent => SalesPrice == 0 || SalesPrice == null ? -100 : ((decimal)(SalesPrice - TotalCost) / SalesPrice) * 100;
        /// <summary>
        /// Not serialized, so it is null after a JSON round trip.
        /// </summary>
        [JsonIgnore]
        public long? CbmRuleId { get; set; }

        /// <summary>
        /// The carton and pallet figures down to WeightPerPallet are separate values; for example
        /// SqFtPerPallet is not computed from SqFtPerCase and CasePerPallet here.
        /// </summary>
        public decimal? PiecesPerUnit { get; set; }

        public decimal? UnitsPerCase { get; set; }

        public decimal? CartonWeight { get; set; }

        public decimal? CasePerPallet { get; set; }

        public decimal? SqFtPerCase { get; set; }

        public decimal? SqFtPerPallet { get; set; }

        public decimal? WeightPerPallet { get; set; }
        public bool Orderable { get; set; }
        public decimal InTransitQty { get; set; }
        /// <summary>
        /// SaleValue and EstimatedProfit are stored as given, not derived from SalesPrice, Percent
        /// or TotalCost.
        /// </summary>
        public decimal SaleValue { get; set; }
        public decimal EstimatedProfit { get; set; }
        public DateTime? DiscountPriceFrom { get; set; }

        public DateTime? DiscountPriceTo { get; set; }

        public decimal? DiscountPrice { get; set; }

        public DateTime? LastSold { get; set; }

        public decimal TotalBillOfMaterials { get; set; }
        public long? UnitOfMeasureSetId { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public string UnitOfMeasureName { get; set; }
        /// <summary>
        /// ParentId, IsParent, Level and RootId are set by the caller; nothing here checks that
        /// they agree.
        /// </summary>
        public long? ParentId { get; set; }
        public string ParentName { get; set; }
        public bool IsParent { get; set; }
        public int Level { get; set; }
        public long? RootId { get; set; }
        public string DisplayName { get; set; }
        public string SKUNumber { get; set; }
        public string ItemImageLink { get; set; }
        public string BarcodeForPrint { get; set; }
        public bool IsInactive { get; set; }
        public bool IsDimensionItem { get; set; }
        public string Dimensions { get; set; }
        public long? SalesPriceUnitOfMeasureId { get; set; }
        public string SellingUnitOfMeasureAbbreviation { get; set; }
        /// <summary>
        /// The three lettered prices are separate from SalesPrice, which is the only price Percent
        /// uses.
        /// </summary>
        public decimal SalePriceA { get; set; }
        public decimal SalePriceB { get; set; }
        public decimal SalePriceC { get; set; }
        public string ManufacturerPartNumber { get; set; }
        public decimal PoRequested { get; set; }
        public decimal TransferRequested { get; set; }
        public decimal SecondaryStoreInStock { get; set; }
        public decimal? SecondaryStoreSafetyStock { get; set; }
        public decimal SecondaryStoreInTransitQty { get; set; }
        public decimal? SecondaryStoreSoldQty { get; set; }
        public string Upc { get; set; }
        public string VendorName { get; set; }
        /// <summary>
        /// The account and tax ids below are not serialized; clients see only the nested TaxCode
        /// and account objects.
        /// </summary>
        [JsonIgnore]
        public long? TaxCodeId { get; set; }
        public TaxCodeDto TaxCode { get; set; }
        public decimal? Weight { get; set; }
        public decimal? Length { get; set; }
        public decimal? Width { get; set; }
        public decimal? Height { get; set; }
        [JsonIgnore]
        public long? IncomeChartOfAccountId { get; set; }
        public NameDto IncomeAccount { get; set; }
        [JsonIgnore]
        public long? SoldChartOfAccountId { get; set; }
        public NameDto CogsAccount { get; set; }
        [JsonIgnore]
        public long? AssetChartOfAccountId { get; set; }
        public NameDto AssetAccount { get; set; }
        /// <summary>
        /// The *Str strings are not serialized; only the list forms are sent.
        /// </summary>
        [JsonIgnore]
        public string SizesStr { get; set; }
        /// <summary>
        /// Sizes and Colors hold NameDto while the other dictionary lists hold NameDescriptionDto;
        /// nothing in this class fills any list from the *Str strings.
        /// </summary>
        public List<NameDto> Sizes { get; set; }
        [JsonIgnore]
        public string ColorsStr { get; set; }
        public List<NameDto> Colors { get; set; }
        public List<BrandDto> Brands { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }
        public List<NameDescriptionDto> ItemClasses { get; set; }
        [JsonIgnore]
        public string DynamicItemsStr { get; set; }
        public List<NameDescriptionDto> DynamicDictionaryItems { get; set; }
        public OrderItemCustomDataModel CustomData { get; set; }
        public bool HasChannels { get; set; }
        public decimal OutboundQty { get; set; }
        public string Keywords { get; set; }
        public decimal? ItemListCost { get; set; }

        public decimal? NotReserved { get; set; }

        public decimal? SoDraftQty { get; set; }

        /// <summary>
        /// The four sold-age buckets are stored values; this class does not sum them into SoldQty.
        /// </summary>
        public decimal? SoldLast30Days { get; set; }
        public decimal? SoldMore30Less60Days { get; set; }
        public decimal? SoldMore60Less90Days { get; set; }
        public decimal? SoldMore90Days { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime? LastReceiveDate { get; set; }
        public bool Trackable { get; set; }
        public decimal? PendingProductionQty { get; set; }
        public decimal? ProducedQty { get; set; }
        public decimal? InProductionQty { get; set; }

        /// <summary>
        /// Returns the Name inherited from NameDto, with no fallback to DisplayName or SKUNumber.
        /// </summary>
        public override string ToString() => Name;
    }
}
