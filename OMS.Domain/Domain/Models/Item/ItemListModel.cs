/*
 * Holds one row of an item list for binding. Only Selected, SyncStatus, LastSyncDate, SKUNumber,
 * ListingState and ToolTipItemList raise property-change events; every other property is a plain
 * auto-property. Three values are computed on each read. SalesPriceDisplay formats the price and
 * adds the selling unit. MSRPDiscountPercent is (MSRP - SalePriceA) / MSRP * 100 when MSRP is
 * above zero, and 0 otherwise; for example, MSRP 20 and SalePriceA 15 give 25, and SalePriceA 24
 * gives -20. UnderSafetyStock compares safety stock with available stock for inventory and
 * assembly types.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Orders;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Ecommerce;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Models;
using ObjectsComparer;
using OMS.Shared.Common.Discount.Data.Enums;

namespace OMS.Domain.Models.Item
{
    /// <summary>
    /// BusinessObjectType is fixed to Item, so sync code that reads it through ISyncEntityViewModel
    /// always sees an item, whatever data the row holds.
    /// </summary>
    public class ItemListModel : SimpleNotifyModel, IBaseListItemModel, ISyncEntityViewModel
    {
        private bool _selected;
        private EntitySyncStatus _syncStatus;
        private DateTime? _lastSyncDate;
        private ObservableCollection<ItemIncomingPoInfoDto> _toolTipItemList;

        /// <summary>
        ///     Unit Per Case for Pending Receive Qty (the Qty related this Item in “To Receive” sales to customer) warning popup
        /// </summary>
        private decimal? _unitPerCase;
        private ECommerceListingState _listingState;
        private string _skuNumber;

        /// <summary>
        /// Raises the UnderSafetyStock change once, during construction. A handler subscribed after
        /// the object is built does not receive it.
        /// </summary>
        public ItemListModel()
        {
            OnPropertyChanged(nameof(UnderSafetyStock));
        }

        /// <summary>
        /// Raises a change only when the value actually differs. SetSelection, by contrast, raises
        /// a change on every call.
        /// </summary>
        public bool Selected
        {
            get => _selected;
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    OnPropertyChanged(nameof(Selected));
                }
            }
        }


        public long? Id { get; set; }

        public BusinessObjectType BusinessObjectType => BusinessObjectType.Item;

        /// <summary>
        /// Raises a change on every set, even when the value is the same. LastSyncDate, SKUNumber,
        /// ListingState and ToolTipItemList do the same.
        /// </summary>
        public EntitySyncStatus SyncStatus
        {
            get => _syncStatus;
            set
            {
                _syncStatus = value;
                OnPropertyChanged(nameof(SyncStatus));
            }
        }

        public DateTime? LastSyncDate
        {
            get => _lastSyncDate;
            set
            {
                _lastSyncDate = value;
                OnPropertyChanged(nameof(LastSyncDate));
            }
        }

        public string Name { get; set; }


        public ItemType Type { get; set; }


        public long? DepartmentId { get; set; }


        public string DepartmentName { get; set; }

        /// <summary>
        /// The item's barcode.
        /// </summary>
        public string Barcode { get; set; }

        public string Description { get; set; }


        /// <summary>
        ///     Qty item received in stock.
        /// </summary>
        public decimal? Received { get; set; }


        public decimal InStock { get; set; }

        public decimal NegativeInStock { get; set; }


        public decimal? SafetyStock { get; set; }


        public decimal AvailableInStock { get; set; }


        public decimal? DamageInStock { get; set; }

        public PrintBarCodeForItemType? PrintBarCode { get; set; }


        public decimal IncomingPo { get; set; }


        public decimal AvailableFromIncomingPo { get; set; }


        public decimal AvailableFromSlt { get; set; }


        public decimal NotReservedSo { get; set; }


        public decimal Allocated { get; set; }


        public decimal? ItemCost { get; set; }

        public decimal CostValue { get; set; }


        public decimal? SoldQty { get; set; }

        /// <summary>
        ///     Qty Drop Shipped Items From Vendors.
        /// </summary>
        public decimal? DropShipSoldQty { get; set; }


        public decimal AvgCost { get; set; }

        public decimal SalesPrice { get; set; }

        public decimal? ItemListCost { get; set; }


        public decimal? NotReserved { get; set; }


        public decimal? SoDraftQty { get; set; }


        public decimal? SoldLast30Days { get; set; }


        public decimal? SoldMore30Less60Days { get; set; }


        public decimal? SoldMore60Less90Days { get; set; }


        public decimal? SoldMore90Days { get; set; }

        /// <summary>
        /// Formats SalesPrice with RoundConstants.RateWithCurrencySymbolStringFormat. When
        /// SellingUnitOfMeasureAbbreviation is null or empty it returns only the price; otherwise
        /// it returns the price, " / ", and the abbreviation.
        /// </summary>
        public string SalesPriceDisplay
        {
            get
            {
                var price = string.Format(RoundConstants.RateWithCurrencySymbolStringFormat, SalesPrice);

                if (string.IsNullOrEmpty(SellingUnitOfMeasureAbbreviation))
                {
                    return price;
                }

                return $"{price} / {SellingUnitOfMeasureAbbreviation}";
            }
        }

        public decimal SaleValue { get; set; }

        public decimal EstimatedProfit { get; set; }


        public DateTime? DiscountPriceFrom { get; set; }

        public DateTime? DiscountPriceTo { get; set; }

        public decimal? DiscountPrice { get; set; }

        public DiscountType DiscountPriceType { get; set; }

        public DateTime? LastSold { get; set; }


        public decimal TotalBillOfMaterials { get; set; }


        public long? UnitOfMeasureSetId { get; set; }


        public long? UnitOfMeasureId { get; set; }


        public string UnitOfMeasureName { get; set; }


        public string SKUNumber
        {
            get => _skuNumber;
            set
            {
                _skuNumber = value;
                OnPropertyChanged(nameof(SKUNumber));
            }
        }


        public bool IsInactive { get; set; }


        public long? ParentId { get; set; }


        public bool IsParent { get; set; }

        public int NestedLevel { get; set; }

        public long? RootId { get; set; }

        public string DisplayName { get; set; }


        public bool IsDimensionItem { get; set; }

        public string Dimensions { get; set; }


        public string SellingUnitOfMeasureAbbreviation { get; set; }

        public decimal SalePriceA { get; set; }

        public decimal SalePriceB { get; set; }

        public decimal SalePriceC { get; set; }

        public List<NameDto> Sizes { get; set; }

        public List<NameDto> Colors { get; set; }

        public List<BrandDto> Brands { get; set; }

        public List<NameDescriptionDto> Categories { get; set; }

        public List<NameDescriptionDto> ItemClasses { get; set; }

        public List<NameDescriptionDto> DynamicDictionaryItems { get; set; }

        public OrderItemCustomDataModel CustomData { get; set; }


        public bool HasChannels { get; set; }


        public long? ImageId { get; set; }

        public decimal? SltQty { get; set; }

        /// <summary>
        ///     Item MSRP
        /// </summary>
        public decimal? MSRP { get; set; }

        /// <summary>
        ///     Discount percent depend on MSRP.
        /// </summary>
        public decimal? MSRPDiscountPercent =>
            MSRP.GetValueOrDefault() > 0 ? (MSRP.Value - SalePriceA) / MSRP.Value * 100 : 0;

        /// <summary>
        ///     Total landed cost amount.
        /// </summary>
        public decimal? LandedCostAmount { get; set; }

        /// <summary>
        ///     Previous landed cost amount before created bill.
        /// </summary>
        public decimal? LastLandedCostAmount { get; set; }

        public decimal? Total { get; set; }

        public decimal? TotalCost { get; set; }


        public decimal? Percent { get; set; }

        public decimal? PiecesPerUnit { get; set; }

        public decimal? UnitsPerCase { get; set; }

        /// <summary>
        ///     Item weight in Case. in lbs
        /// </summary>
        public decimal? CartonWeight { get; set; }

        public decimal? CasePerPallet { get; set; }

        public decimal? SqFtPerCase { get; set; }

        public decimal? SqFtPerPallet { get; set; }

        public decimal? WeightPerPallet { get; set; }

        public bool Orderable { get; set; }


        public decimal? InventoryValue { get; set; }
        public decimal InTransitQty { get; set; }

        /// <summary>
        /// Read-only and computed on each access. SafetyStock, AvailableInStock and Type raise no
        /// change events, so nothing signals when this value moves.
        /// </summary>
        public bool UnderSafetyStock
        {
            get
            {
                var safetyStock = SafetyStock;
                var availableInStock = AvailableInStock;
                // A null SafetyStock makes the lifted comparison false, so an item with no safety
                // stock is never under it. For example, SafetyStock 10 and AvailableInStock 4 give
                // true only if Type.IsInventoryOrAssembly() is also true.
                return safetyStock > availableInStock && Type.IsInventoryOrAssembly();
            }
        }

        public string ManufacturerPartNumber { get; set; }

        public decimal OutboundQty { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime? LastReceiveDate { get; set; }

        /// <summary>
        ///     Qty of items which is produced today, can be used for Assemblies to display "Produced Qty".
        /// </summary>
        public decimal? PendingProductionQty { get; set; }

        public decimal? ProducedQty { get; set; }
        public decimal? InProductionQty { get; set; }

        public ECommerceListingState ListingState
        {
            get => _listingState;
            set
            {
                _listingState = value;
                OnPropertyChanged(nameof(ListingState));
            }
        }

        public decimal SecondaryStoreInStock { get; set; }
        public decimal? SecondaryStoreSafetyStock { get; set; }
        public decimal SecondaryStoreInTransitQty { get; set; }
        public decimal? SecondaryStoreSoldQty { get; set; }

        /// <summary>
        /// A change is raised only when the whole collection is replaced. Adding or removing
        /// entries raises the collection's own CollectionChanged event instead.
        /// </summary>
        public ObservableCollection<ItemIncomingPoInfoDto> ToolTipItemList
        {
            get => _toolTipItemList;
            set
            {
                _toolTipItemList = value;
                OnPropertyChanged(nameof(ToolTipItemList));
            }
        }

        /// <summary>
        /// Returns Name, which can be null.
        /// </summary>
        public override string ToString() => Name;

        /// <summary>
        /// Writes the field directly and always raises Selected, even when the value is unchanged.
        /// This lets a caller force bound views to refresh.
        /// </summary>
        public void SetSelection(bool isSelected)
        {
            _selected = isSelected;
            OnPropertyChanged(nameof(Selected));
        }
    }
}
