/*
 * ItemMapper converts item data between server-side contracts or DTOs and client-side models
 * through overloads of Map, and the compiler picks one by the static type of the argument. The
 * QuickBooks info, adjustment line, expense item and list row overloads build client models, while
 * the item edit and dimension overloads build contracts to send back. The class holds no fields,
 * so calls share no state and can run in any order. Most members copy straight across; the
 * exceptions are the derived display text, the null guards and the nulls turned into zero.
 */
using System.Linq;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Item.InventoryAdjustment;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.InventoryAdjustment;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.Item;
using OMS.Shared.Common.Enums.Item;
using OMS.Domain.Models.Dimension;
using ItemContract = OMS.Models.Shared.Item.ItemContract;
using ItemDimensionContract = OMS.Models.Shared.Item.Item.ItemDimensionContract;
using ItemQbInfoModel = OMS.Domain.Models.Item.ItemQbInfoModel;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Extensions;

namespace OMS.Remote.Mappers;

/// <summary>
/// Each overload either returns null for a guarded null input or builds a new object from its
/// single argument, so one instance can serve any number of calls.
/// </summary>
public class ItemMapper
{
    /// <summary>
    /// Flattens the QuickBooks item info into the client model; name lists and parent item are
    /// derived after the object initializer.
    /// </summary>
    public ItemQbInfoModel Map(ItemQbInfo contract)
    {
        // Contract is dereferenced with no null check, so a null argument throws
        // NullReferenceException. Each of the three account names prefers the nested account
        // object's Name and falls back to the flat text. For example, with IncomeAccount null and
        // IncomeAccountName "Sales", the result is "Sales". The sold account falls back to
        // COGSAccountName, not a field named like itself. Trackable is filled from SerializedItem.
        var item = new ItemQbInfoModel
        {
            Id = contract.ItemId,
            SKU = contract.SKU,
            SKUNotOriginal = contract.SKUNotOriginal,
            UPC = contract.UPC,
            ItemImageLink = contract.ImageLink,
            UPCNotOriginal = contract.UPCNotOriginal,
            ItemName = contract.ItemName,
            Description = contract.Description,
            ManufacturingSku = contract.ManufacturingSku,
            SafetyStock = contract.SafetyStock,
            StockItem = contract.StockItem,
            CreatePoRequest = contract.CreatePoRequest,
            SyncItemAs = contract.SyncItemAs,
            ReplaceOnSyncItemName = contract.ReplaceOnSyncItemName,
            ReplaceOnSyncItem = contract.ReplaceOnSyncItem,
            IsDropShip = contract.IsDropShip,
            Package = contract.Package,
            RawMaterial = contract.RawMaterial,
            ItemCost = contract.ItemCost,
            ListCost = contract.ListCost,
            MSRP = contract.MSRP,
            TaxCode = contract.TaxCode,
            UomSetId = contract.UomSetId,
            UomSet = contract.UomSet,
            LowestCaseUom = contract.LowestCaseUom,
            LowestCaseUomId = contract.LowestCaseUomId,
            LowestQtyInCase = contract.LowestQtyInCase,
            ItemType = contract.ItemType,
            BrandNames = contract.BrandNames,
            Brands = contract.Brands,
            Vendor = contract.Vendor,
            VendorName = contract.VendorName,
            MarkVendorAsPreferred = contract.MarkVendorAsPreferred,
            Orderable = contract.Orderable,
            CategoryNames = contract.CategoryNames,
            Categories = contract.Categories,
            ItemClasses = contract.ItemClasses,
            ItemClassNames = contract.ItemClassNames,
            DepartmentName = contract.DepartmentName,
            Department = contract.Department,
            PriceLevelA = contract.PriceLevelA,
            PriceLevelB = contract.PriceLevelB,
            PriceLevelC = contract.PriceLevelC,
            Adjustment = contract.Adjustment,
            PiecesPerUnit = contract.PiecesPerUnit,
            UnitsPerCase = contract.UnitsPerCase,
            CaseLength = contract.CaseLength,
            CaseWidth = contract.CaseWidth,
            CaseHeight = contract.CaseHeight,
            CaseWeight = contract.CaseWeight,
            CasePerPallet = contract.CasePerPallet,
            SqFtPerCase = contract.SqFtPerCase,
            SqFtPerPallet = contract.SqFtPerPallet,
            WeightPerPallet = contract.WeightPerPallet,
            IsDefaultCaseRule = contract.IsDefaultCaseRule,
            RoundupCaseRule = contract.RoundupCaseRule,
            Height = contract.Height,
            Width = contract.Width,
            Length = contract.Length,
            Weight = contract.Weight,
            SizeValues = contract.SizeValues,
            Sizes = contract.Sizes,
            ColorValues = contract.ColorValues,
            Colors = contract.Colors,
            DynamicItemValues = contract.DynamicItemValues,
            DynamicItems = contract.DynamicItems,
            Error = contract.Error,
            ErrorReason = contract.ErrorReason,
            Keywords = contract.Keywords,
            IncomeAccountName = contract.IncomeAccount != null ? contract.IncomeAccount.Name : contract.IncomeAccountName,
            AssetAccountName = contract.AssetAccount != null ? contract.AssetAccount.Name : contract.AssetAccountName,
            SoldAccountName = contract.SoldAccount != null ? contract.SoldAccount.Name : contract.COGSAccountName,
            IncomeAccount = contract.IncomeAccount,
            AssetAccount = contract.AssetAccount,
            SoldAccount = contract.SoldAccount,
            CustomFields = contract.CustomFields,
            CustomDictionaries = contract.CustomDictionaries,
            CustomColumns = contract.CustomColumns,
            Trackable = contract.SerializedItem,
            LotNumbered = contract.LotNumbered
        };

        // Overrides the BrandNames copied above with the joined brand names, for example brands
        // "Acme" and "Zen" give "Acme,Zen". A null or empty list keeps the copied value.
        if (contract.Brands?.Count > 0)
        {
            // string.Join writes a null element as an empty string, so brand names "Acme" and null
            // give "Acme,". Names keep list order and are not deduplicated.
            item.BrandNames = string.Join(",", contract.Brands.Select(x => x.Name));
        }

        // Same rule as brands: a non-empty category list replaces the copied CategoryNames text.
        if (contract.Categories?.Count > 0)
        {
            // Duplicates survive as they are, so two categories named "Tile" give "Tile,Tile". An
            // empty list keeps the CategoryNames text copied in the initializer.
            item.CategoryNames = string.Join(",", contract.Categories.Select(x => x.Name));
        }

        // A parent reference is built only when a parent name is present, so a parent id without a
        // name leaves ParentItem unset.
        if (!string.IsNullOrWhiteSpace(contract.ParentItemName))
        {
            // IsNullOrWhiteSpace also treats a name of only spaces as missing, so "  " leaves
            // ParentItem unset even when ParentItemId has a value.
            item.ParentItem = new OMS.Models.Shared.Base.NameDto(contract.ParentItemId, contract.ParentItemName);
        }

        return item;
    }

    /// <summary>
    /// Builds an adjustment line and its display text; a null input yields null rather than an
    /// exception.
    /// </summary>
    public InventoryAdjustmentItemModel Map(InventoryAdjustmentItemDto contract)
    {
        // Unlike the QuickBooks, edit form and expense overloads, this one tolerates a null input,
        // so callers may pass optional lines straight through.
        if (contract == null)
        {
            return null;
        }

        // The initializer only copies values; ItemTypeDescription is derived afterwards from Type
        // and Qty. Type must therefore be set here before the branch below reads mod.Type.
        // ParentId, Level, RootId and IsParent pass through unchanged.
        var mod = new InventoryAdjustmentItemModel
        {
            Id = contract.Id,
            Name = contract.Name,
            Description = contract.Description,
            ItemCost = contract.ItemCost,
            SalesPrice = contract.SalesPrice,
            TotalQtyInStock = contract.TotalQtyInStock,
            Qty = contract.Qty,
            RuleQty = contract.RuleQty,
            Allocated = contract.Allocated,
            Type = contract.Type,
            OriginalAvarageItemCost = contract.OriginalAvarageItemCost,
            OriginalValue = contract.OriginalValue,
            UnitOfMeasureSetId = contract.UnitOfMeasureSetId,
            UnitOfMeasure = contract.UnitOfMeasure,
            InventoryUnitOfMeasure = contract.InventoryUnitOfMeasure,
            ParentId = contract.ParentId,
            Level = contract.Level,
            RootId = contract.RootId,
            DisplayName = contract.DisplayName,
            IsParent = contract.IsParent,
            Channels = contract.Channels,
            SKUNumber = contract.SKUNumber,
            SyncAdjustmentQBType = contract.SyncAdjustmentQBType
        };
        // Assigned only when present, so a null location leaves whatever default the model
        // constructor sets.
        if (contract.DefaultLocation != null)
        {
            mod.DefaultLocation = contract.DefaultLocation;
        }

        // Stocked types show quantity and unit, other types show the item type's display name. The
        // format groups thousands and keeps up to five decimals, so 1234.5 with unit "ea" reads
        // "1,234.5 ea"; zero or negative quantity reads "Not in Stock". A null unit leaves a
        // trailing space after the number.
        if (mod.Type.IsInventoryOrAssembly())
        {
            // The group separator and decimal mark follow the current culture. Digits past the
            // fifth decimal are rounded, so 0.1234567 with unit "ea" reads "0.12346 ea". The 0
            // before the point keeps a leading zero for fractions. The stock test uses
            // contract.Qty, which equals mod.Qty here.
            mod.ItemTypeDescription = contract.Qty > 0 ? $"{contract.Qty:#,0.#####} {mod.UnitOfMeasure?.Name}" : "Not in Stock";
        }
        else
        {
            // Non-stock types ignore Qty entirely, so a line of another type with Qty 5 still
            // shows only the type's display name and no quantity.
            mod.ItemTypeDescription = AttributeHelper.GetDisplayName<ItemType>(contract.Type);
        }

        return mod;
    }

    /// <summary>
    /// Builds the server contract for saving an item edit form. Units of measure and the master
    /// setting travel as ids only, with null when the object is absent.
    /// </summary>
    public ItemContract Map(ItemDto model)
    {
        // Model is dereferenced without a null check, so a null argument throws. A few names
        // differ between the two sides: AssetChartOfAccountId becomes AssetAccountId and ParentId
        // becomes ParentItemId. These are easy to miss when fields are added. The sales price
        // unit, the inventory unit and the master setting are reduced to their Id with ?., so a
        // missing object sends null rather than throwing.
        ItemContract contract = new ItemContract
        {
            Id = model.Id,
            ImageId = model.ImageId,
            ExternalImageLink = model.ExternalImageLink,
            Name = model.Name,
            IsDimensionSet = model.IsDimensionSet,
            Description = model.Description,
            SecondaryDescription = model.SecondaryDescription,
            DefaultDescriptionType = model.DefaultDescriptionType,
            DiscountPrice = model.DiscountPrice,
            DiscountPriceType = model.DiscountPriceType,
            SafetyStock = model.SafetyStock,
            ReFillStockQty = model.ReFillStockQty,
            DiscountPriceFrom = model.DiscountPriceFrom,
            DiscountPriceTo = model.DiscountPriceTo,
            ManufacturerPartNumber = model.ManufacturerPartNumber,
            Type = model.Type,
            DepartmentId = model.DepartmentId,
            IncomeChartOfAccountId = model.IncomeChartOfAccountId,
            SoldChartOfAccountId = model.SoldChartOfAccountId,
            AssetAccountId = model.AssetChartOfAccountId,
            PrintBarCode = model.PrintBarCode,
            SafetyStockPoRequestScope = model.SafetyStockPoRequestScope,
            IsRawMaterial = model.IsRawMaterial,
            OnHand = model.OnHand,
            TaxCodeId = model.TaxCodeId,
            UnitOfMeasureSetId = model.UnitOfMeasureSetId,
            AlwaysShowUnitOfMeasurePopup = model.AlwaysShowUnitOfMeasurePopup,
            AlwaysShowUnitOfMeasurePopupOnPo = model.AlwaysShowUnitOfMeasurePopupOnPo,
            ParentItemId = model.ParentId,
            IsInactive = model.IsInactive,
            IsMisc = model.IsMisc,
            IsRoundUpEnabled = model.IsRoundUpEnabled,
            UnitOfMeasureDisplayRateId = model.UnitOfMeasureDisplayRateId,
            AcknowledgementType = model.AcknowledgementType,
            Trackable = model.Trackable,
            SalesPriceUnitOfMeasureId = model.SalesPriceUnitOfMeasure?.Id,
            InventoryUnitOfMeasureId = model.InventoryUnitOfMeasure?.Id,
            OverrideVendorMarkup = model.OverrideVendorMarkup,
            InternalNote = model.InternalNote,
            PurchaseInSoUom = model.PurchaseInSoUom,
            UseListCostPercent = model.UseListCostPercent,
            ShareVendorListCost = model.ShareVendorListCost,
            ListCost = model.ListCost,
            MSRP = model.MSRP,
            Sizes = model.Sizes,
            Colors = model.Colors,
            Brands = model.Brands,
            Categories = model.Categories,
            ItemClasses = model.ItemClasses,
            LeadTime = model.LeadTime,
            Orderable = model.Orderable,
            StockItem = model.StockItem,
            ExcludeFromSafetyStockNotifications = model.ExcludeFromSafetyStockNotifications,
            SellingCartonForPriceLevel = model.SellingCartonForPriceLevel,
            OriginalId = model.OriginalId,
            IsDimensionItem = model.IsDimensionItem,
            ReplaceOnSyncItemId = model.ReplaceOnSyncItemId,
            Keywords = model.Keywords,
            ReplenishmentQty = model.ReplenishmentQty,
            ItemMasterSettingId = model.ItemMasterSetting?.Id
        };
        // Cost and price are copied only when set, so a null value leaves the contract's own
        // default rather than overwriting it.
        if (model.ItemCost != null)
        {
            // A value of 0 is not null, so a cost the user set to zero is still sent as 0. Only an
            // absent cost leaves the contract default in place.
            contract.ItemCost = model.ItemCost.Value;
        }

        if (model.SalesPrice != null)
        {
            // Follows the same rule as ItemCost: a SalesPrice of 15.00 is sent as 15.00, and a
            // null one is not assigned at all.
            contract.SalesPrice = model.SalesPrice.Value;
        }

        // Collections such as Sizes, Colors, Brands, Categories and ItemClasses are assigned as
        // given, with no filtering or conversion on the way out.
        return contract;
    }

    /// <summary>
    /// Null dimensions map to null; otherwise the values are copied into an array. Values itself
    /// must not be null or ToArray throws.
    /// </summary>
    public ItemDimensionContract Map(ItemDimensionModel dimensionModel)
    {
        // The is null pattern tests the reference directly and ignores any overloaded == operator
        // on the model type.
        if (dimensionModel is null) return null;
        // ToArray creates a new array, so changing the model's Values collection after mapping
        // does not change the contract's Values. For example, a list of three values gives an
        // array of length 3.
        return new ItemDimensionContract
        {
            ItemId = dimensionModel.ItemId,
            Values = dimensionModel.Values.ToArray()
        };
    }

    /// <summary>
    /// Copies an expense item one to one.
    /// </summary>
    public ExpenseItemModel Map(ExpenseItemDto dto)
    {
        // There is no null guard here, so a null dto throws NullReferenceException instead of
        // returning null the way the adjustment line overload does.
        return new ExpenseItemModel
        {
            Id = dto.Id,
            Name = dto.Name,
            Description = dto.Description,
            IsSelected = dto.IsSelected,
            LinkedExpenseId = dto.LinkedExpenseId
        };
    }

    /// <summary>
    /// Builds an item list row. Quantities that may be null are turned into zero so list totals and
    /// sorting never see null, while other nullable values pass through unchanged.
    /// </summary>
    public ItemListModel Map(ItemListDto contract)
    {
        // Type is cast from its numeric value without a range check, so an unknown number becomes
        // an enum value with no named member rather than an error. PrintBarCode keeps null and
        // casts only a present value. NestedLevel comes from Level. Total adds
        // LastLandedCostAmount to ItemCost, so a landed cost of 2.00 and an item cost of 10.00
        // give 12.00. InStock, NegativeInStock, SalesPrice, Allocated, IncomingPo, SoDraftQty and
        // AvailableInStock default to 0 when null.
        ItemListModel model = new ItemListModel
        {
            Id = contract.Id,
            ImageId = contract.ImageId,
            ItemCost = contract.ItemCost,
            Name = contract.Name,
            Type = (ItemType)contract.Type,
            DepartmentId = contract.DepartmentId,
            DepartmentName = contract.DepartmentName,
            Received = contract.Received,
            InStock = contract.InStock ?? 0,
            NegativeInStock = contract.NegativeInStock ?? 0,
            DiscountPrice = contract.DiscountPrice,
            DiscountPriceFrom = contract.DiscountPriceFrom,
            DiscountPriceTo = contract.DiscountPriceTo,
            PrintBarCode = contract.PrintBarCode == null ? null : (PrintBarCodeForItemType)contract.PrintBarCode,
            SalesPrice = contract.SalesPrice ?? 0,
            SafetyStock = contract.SafetyStock,
            Allocated = contract.Allocated ?? 0,
            IncomingPo = contract.IncomingPo ?? 0,
            AvailableFromIncomingPo = contract.AvailableFromIncomingPo,
            AvailableFromSlt = contract.AvailableFromSlt,
            NotReservedSo = contract.NotReservedSo,
            SoDraftQty = contract.SoDraftQty ?? 0,
            CostValue = contract.CostValue,
            EstimatedProfit = contract.EstimatedProfit,
            LastSold = contract.LastSold,
            AvailableInStock = contract.AvailableInStock ?? 0,
            DamageInStock = contract.DamageInStock,
            Description = contract.Description,
            SaleValue = contract.SaleValue,
            SoldQty = contract.SoldQty,
            DropShipSoldQty = contract.DropShipSoldQty,
            AvgCost = contract.AvgCost,
            TotalBillOfMaterials = contract.TotalBillOfMaterials,
            UnitOfMeasureSetId = contract.UnitOfMeasureSetId,
            UnitOfMeasureId = contract.UnitOfMeasureId,
            UnitOfMeasureName = contract.UnitOfMeasureName,
            SKUNumber = contract.SKUNumber,
            IsInactive = contract.IsInactive,
            IsParent = contract.IsParent,
            ParentId = contract.ParentId,
            NestedLevel = contract.Level,
            RootId = contract.RootId,
            DisplayName = contract.DisplayName,
            IsDimensionItem = contract.IsDimensionItem,
            Dimensions = contract.Dimensions,
            SalePriceA = contract.SalePriceA,
            SalePriceB = contract.SalePriceB,
            SalePriceC = contract.SalePriceC,
            SellingUnitOfMeasureAbbreviation = contract.SellingUnitOfMeasureAbbreviation,
            Colors = contract.Colors,
            Sizes = contract.Sizes,
            Brands = contract.Brands,
            Categories = contract.Categories,
            ItemClasses = contract.ItemClasses,
            DynamicDictionaryItems = contract.DynamicDictionaryItems,
            CustomData = contract.CustomData,
            HasChannels = contract.HasChannels,
            SltQty = contract.SltQty,
            MSRP = contract.MSRP,
            LandedCostAmount = contract.LandedCostAmount,
            LastLandedCostAmount = contract.LastLandedCostAmount,
            Total = contract.LastLandedCostAmount + contract.ItemCost,
            TotalCost = contract.TotalCost,
            InventoryValue = contract.InventoryValue,
            Orderable = contract.Orderable,
            Percent = contract.Percent,
            PiecesPerUnit = contract.PiecesPerUnit,
            UnitsPerCase = contract.UnitsPerCase,
            CartonWeight = contract.CartonWeight,
            CasePerPallet = contract.CasePerPallet,
            SqFtPerCase = contract.SqFtPerCase,
            SqFtPerPallet = contract.SqFtPerPallet,
            WeightPerPallet = contract.WeightPerPallet,
            InTransitQty = contract.InTransitQty,
            ManufacturerPartNumber = contract.ManufacturerPartNumber,
            SecondaryStoreInStock = contract.SecondaryStoreInStock,
            SecondaryStoreInTransitQty = contract.SecondaryStoreInTransitQty,
            SecondaryStoreSafetyStock = contract.SecondaryStoreSafetyStock,
            SecondaryStoreSoldQty = contract.SecondaryStoreSoldQty,
            OutboundQty = contract.OutboundQty,
            ItemListCost = contract.ItemListCost,
            NotReserved = contract.NotReserved,
            SoldLast30Days = contract.SoldLast30Days,
            SoldMore30Less60Days = contract.SoldMore30Less60Days,
            SoldMore60Less90Days = contract.SoldMore60Less90Days,
            SoldMore90Days = contract.SoldMore90Days,
            CreateDate = contract.CreateDate,
            LastReceiveDate = contract.LastReceiveDate,
            InProductionQty = contract.InProductionQty,
            PendingProductionQty = contract.PendingProductionQty,
            ProducedQty = contract.ProducedQty
        };

        // A row with no stock data therefore reads 0 in the seven defaulted fields. Every field
        // copied without ?? keeps whatever the DTO held, including null where its type allows.
        return model;
    }

}
