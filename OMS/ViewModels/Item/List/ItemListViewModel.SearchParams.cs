/*
 * Copies the screen's search inputs into the shared Filter before each item list load, then, after
 * the load, refreshes the column picker and fetches sync statuses for the rows just fetched. It
 * also keeps the active-state dropdown in step with the selected item type, adding a
 * low-safety-stock option only for inventory or assembly types. Paged lookups for warehouses and
 * vendors replace their collection on the first page and append on later pages. A small predicate
 * decides which rows may be added to an order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;

namespace OMS.ViewModels.Item.List;

public partial class ItemListViewModel : ListViewModel<ItemListModel, ItemFilter, ItemListModel>,
    IContainsMarkerDetailedPanel, IInvoiceDetailedPanelParent
{
    protected override async Task ActionAfterLoad(bool concat)
    {
        await base.ActionAfterLoad(concat);

        // A fresh (non-concatenated) load replaces the rows, so the column selector is refreshed;
        // appending a page keeps the current columns.
        if (!concat)
        {
            ColumnSelector?.Refresh();
        }

        // Only the page just loaded is sent for status lookup: with Skip 50 and Take 50, rows 50
        // to 99 that implement ISyncEntityViewModel are passed, and earlier rows are not queried
        // again.
        var syncEntityItemsToLoad = Items.Skip((int)Filter.Skip).Take((int)Filter.Take).OfType<ISyncEntityViewModel>().ToList();
        await _syncEntityManager.LoadStatuses(syncEntityItemsToLoad);
    }

    protected override void InitCounters()
    {
        ListCounters = new ItemCounters();
    }

    protected override void ApplySearchParams()
    {
        // The base values are set first, so any field assigned below overrides what the base step
        // wrote.
        base.ApplySearchParams();

        Filter.LoadIncomingPoQty = true;

        Filter.Barcode = Barcode;
        Filter.Name = Name;
        Filter.ManufactureNumber = ManufacturingNumber;

        // A null or empty range clears both bounds, so a date limit from an earlier search cannot
        // carry over into this one; the same pattern repeats for the four ranges below.
        if (DateRange is { IsEmpty: false })
        {
            Filter.DateFrom = DateRange.StartDate;
            Filter.DateTo = DateRange.EndDate;
        }
        else
        {
            Filter.DateFrom = null;
            Filter.DateTo = null;
        }

        if (DateCreatedRange is { IsEmpty: false })
        {
            Filter.CreateDateFrom = DateCreatedRange.StartDate;
            Filter.CreateDateTo = DateCreatedRange.EndDate;
        }
        else
        {
            Filter.CreateDateFrom = null;
            Filter.CreateDateTo = null;
        }

        if (LastReceivedOnDateRange is { IsEmpty: false })
        {
            Filter.LastReceivedOnDateFrom = LastReceivedOnDateRange.StartDate;
            Filter.LastReceivedOnDateTo = LastReceivedOnDateRange.EndDate;
        }
        else
        {
            Filter.LastReceivedOnDateFrom = null;
            Filter.LastReceivedOnDateTo = null;
        }

        if (SaleOrderDateRange is { IsEmpty: false })
        {
            Filter.SaleOrderDateFrom = SaleOrderDateRange.StartDate;
            Filter.SaleOrderDateTo = SaleOrderDateRange.EndDate;
        }
        else
        {
            Filter.SaleOrderDateFrom = null;
            Filter.SaleOrderDateTo = null;
        }

        if (RequestedShipDateRange is { IsEmpty: false })
        {
            Filter.RequestedShipDateFrom = RequestedShipDateRange.StartDate;
            Filter.RequestedShipDateTo = RequestedShipDateRange.EndDate;
        }
        else
        {
            Filter.RequestedShipDateFrom = null;
            Filter.RequestedShipDateTo = null;
        }

        Filter.IncludeOrdersWithNoRequestedShipDate = IncludeOrdersWithNoRequestedShipDate;
        Filter.SupportedItemTypes = SupportedItemTypes;
        // All maps to every supported type, and a concrete type to a one-item list; when
        // SelectedType is null, ItemTypes is not assigned here and keeps whatever value it already
        // had.
        if (SelectedType == ItemType.All)
        {
            Filter.ItemTypes = SupportedItemTypes;
        }
        else if (SelectedType != null)
        {
            Filter.ItemTypes = new List<ItemType> { SelectedType.Value };
        }

        Filter.DepartmentId = SelectedDepartmentFilter?.Id;
        Filter.JoltChannelId = ECommerceChannel?.Id;
        Filter.CustomerTypeId = CustomerType?.Id;
        // The low-safety-stock entry shares this dropdown; when the selected value is not an
        // ActiveState, the state filter falls back to All.
        Filter.ActiveState = SelectedActiveState.Value is ActiveState ? (ActiveState)SelectedActiveState.Value : ActiveState.All;

        Filter.Description = Description;
        Filter.SalePriceFrom = SalePriceFrom;
        Filter.SalePriceTo = SalePriceTo;
        Filter.InStockFrom = InStockFrom;
        Filter.InStockTo = InStockTo;
        Filter.OnlyInStock = OnlyInStock;
        Filter.WithNoDepartment = WithNoDepartment;

        Filter.IncludeAllBrands = IncludeAllBrands;
        Filter.WithNoBrands = WithNoBrands;

        Filter.IncludeAllCategories = IncludeAllCategories;
        Filter.WithNoCategories = WithNoCategories;

        // True only when the dropdown holds the low-safety-stock entry rather than a real active
        // state.
        Filter.LowSafetyStock = Equals(SelectedActiveState.Value, _lowSafetyStockSelector.Value);

        Filter.VendorId = SelectedVendor?.Id;

        // A null selection yields a null id list rather than an empty one, and entries without an
        // Id are dropped.
        Filter.BrandIds   = SelectedBrands          ?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.CategoryIds = SelectedCategories      ?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.ItemClassIds = SelectedItemClasses    ?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.DynamicDictionariesItemIds = SelectedDynamicDictionaries ?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.DynamicDictionariesColorIds = SelectedDynamicDictionaryColors?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.DynamicDictionariesSizeIds = SelectedDynamicDictionarySizes ?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        // A new list is built on every call, so it is empty when no warehouse with an Id is
        // selected.
        Filter.WarehouseIds = new List<long>();
        if (SelectedWarehouse?.Id != null)
        {
            Filter.WarehouseIds.Add(SelectedWarehouse.Id.Value);
        }

        Filter.ExtendedView = ExtendedView;
        Filter.ShowOnlyStockItems = ShowOnlyStockItems;
        Filter.NotCalculateStockAvailableAllocated = NotCalculateStockAvailableAllocated;
        Filter.ShowOnlyExcluded = ShowOnlyExcluded;
        Filter.InProduction = InProduction;

        Filter.FastLoad = false;

        // Service items have no stock, so for them the safety-stock quantity is cleared and
        // UnderSafetyStock is forced to false whatever the user chose.
        Filter.SafetyStockQty = SelectedType == ItemType.Service ? null : SafetyStockQty;
        Filter.UnderSafetyStock = SelectedType != ItemType.Service && UnderSafetyStock;
    }

    private void InitActiveStates()
    {
        // These three options form the base list; CheckActiveStatesByItemType copies it, so it
        // must be set before that call.
        _initialActiveStates = new List<KeyValuePair<string, object>>
        {
            new(AttributeHelper.GetDisplayName<ActiveState>(ActiveState.Active), ActiveState.Active),
            new(AttributeHelper.GetDisplayName<ActiveState>(ActiveState.Inactive), ActiveState.Inactive),
            new(AttributeHelper.GetDisplayName<ActiveState>(ActiveState.All), ActiveState.All)
        };

        CheckActiveStatesByItemType();
        // Assigns the backing field directly, so the selection starts at Active without going
        // through the property setter.
        _selectedActiveState = ActiveStates.First();
    }

    private void CheckActiveStatesByItemType()
    {
        // Works on a copy so the low-safety-stock option is never added to the base list itself.
        var newActiveStates = _initialActiveStates.ToList();
        if (SelectedType.IsInventoryOrAssembly())
        {
            newActiveStates.Add(new(_lowSafetyStockSelector.Name, _lowSafetyStockSelector.Value));
        }
        ActiveStates = newActiveStates;
        RaisePropertyChanged(() => ActiveStates, false, true);

        // When the type changes away from inventory or assembly while the low-safety-stock option
        // is selected, that option is no longer in the list, so the selection falls back to the
        // first entry.
        if (!SelectedType.IsInventoryOrAssembly() && Equals(_selectedActiveState.Value, _lowSafetyStockSelector.Value))
        {
            SelectedActiveState = ActiveStates.First();
        }
    }

    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        var warehouses = await _warehouseService.Search(filter.GetNameFilter(), false, ExcludeSalesTypeInAllocationStores, true);
        // Skip 0 means a new search, so the collection is replaced; later pages are appended. The
        // return value is true when this call returned any warehouses.
        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
        }
        else
        {
            Warehouses.AddRange(warehouses);
        }
        return warehouses.Any();
    }

    private async Task<bool> SearchVendorByName(SearchFilterModel filter)
    {
        // The lookup text goes into Name, and only active vendors are returned, with paging and
        // ordering copied from the search filter.
        var vendors = (await _vendorService.Search(new VendorFilter()
        {
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection,
            Query = filter.Query,
            Skip = filter.Skip,
            Take = filter.Take,
            Name = filter.Search,
            ActiveState = ActiveState.Active
        })).ToList();

        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
        }
        else
        {
            Vendors.AddRange(vendors);
        }
        return vendors.Count > 0;
    }

    /// <summary>
    /// Matches the column picker entry whose display name equals the configured start column name.
    /// </summary>
    private bool UseCustomOrderExcelStartColumn(ColumnSelectorItemViewModel x) => x.DisplayName == _excelCustomOrderDataModel.StartColumnName;

    private bool UseCustomOrderExcelEndColumn(ColumnSelectorItemViewModel x) => x.DisplayName == _excelCustomOrderDataModel.StartColumnName;

    private bool CanAddParentToOrder(ItemListModel c)
    {
        // A parent item is allowed only when SellItemParent is set; inactive items and items
        // without an Id are never allowed.
        return (SellItemParent || !c.IsParent) && !c.IsInactive && c.Id != null;
    }
}
