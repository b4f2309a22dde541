/*
 * Holds the item list's view options (warehouse, vendor and stock flags) together with paged
 * lookup searches for the filter pickers, the rules for which grid columns are shown, selection
 * tracking, stock statistics recounts, and filter reset and initialisation. Most column predicates
 * combine the selected item type, ExtendedView, the current user's ViewCostOrPrice role and the
 * form-builder DisplayOnUi setting for that column. The paged searches replace their collection
 * when Skip is 0 and append otherwise, returning whether the page had any rows. Item checkbox
 * changes reach OnPropertyChanged, which keeps SelectedItems and SelectAll in step and
 * re-evaluates command availability. ClearFilter resets every filter through ExternalClearFilter
 * and only then searches again.
 */
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Core;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Dictionary;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Item.Packaging;
using OMS.ViewModels.Item.Pricing;
using OMS.ViewModels.Warehouse;
using OMS.View.Core;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.UnitOfMeasure.Models;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Domain.Models.ProductionRequest;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Filters;
using OMS.Utils;
using OMS.Shared.Common.Extensions;
using System.Collections.ObjectModel;
using Action = System.Action;

namespace OMS.ViewModels.Item.List;

public partial class ItemListViewModel : ListViewModel<ItemListModel, ItemFilter, ItemListModel>, IContainsMarkerDetailedPanel,
    IInvoiceDetailedPanelParent
{
    #region Properties

    public ItemCounters? ListCounters { get; set; }
    public WarehouseDto DefaultWarehouse { get => _defaultWarehouse; set => SetProperty(() => DefaultWarehouse, ref _defaultWarehouse, value); }

    /// <summary>
    /// Unlike DefaultWarehouse, this setter has no equality check: it stores the value and raises
    /// the notification on every assignment.
    /// </summary>
    public WarehouseDto? SelectedWarehouse
    {
        get => _selectedWarehouse;
        set
        {
            _selectedWarehouse = value;
            RaisePropertyChanged(nameof(SelectedWarehouse), false);
        }
    }

    public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set => SetProperty(() => Warehouses, ref _warehouses, value); }
    public ObservableRangeCollection<VendorListDto> Vendors { get => _vendors; set => SetProperty(() => Vendors, ref _vendors, value); }

    /// <summary>
    /// Stores and notifies on every assignment, with no equality check; ExternalClearFilter sets it
    /// back to null.
    /// </summary>
    public VendorListDto? SelectedVendor
    {
        get => _selectedVendor;
        set
        {
            _selectedVendor = value;
            RaisePropertyChanged(nameof(SelectedVendor), false);
        }
    }

    /// <summary>
    /// Has no setter; InitFilterParams writes the backing field from the incoming filter parameters
    /// and raises the notification itself.
    /// </summary>
    public bool ExtendedView => _extendedView;

    /// <summary>
    /// Like the other flag properties below, it stores and notifies unconditionally;
    /// ExternalClearFilter resets it to false.
    /// </summary>
    public bool ShowOnlyStockItems
    {
        get => _showOnlyStockItems;
        set
        {
            _showOnlyStockItems = value;
            RaisePropertyChanged(nameof(ShowOnlyStockItems), false);
        }
    }

    public bool ShowTotals
    {
        get => _showTotals;
        set
        {
            _showTotals = value;
            RaisePropertyChanged(nameof(ShowTotals), false);
        }
    }

    public bool NotCalculateStockAvailableAllocated
    {
        get => _notCalculateStockAvailableAllocated;
        set
        {
            _notCalculateStockAvailableAllocated = value;
            RaisePropertyChanged(nameof(NotCalculateStockAvailableAllocated), false);
        }
    }

    public bool ShowOnlyExcluded
    {
        get => _showOnlyExcluded;
        set
        {
            _showOnlyExcluded = value;
            RaisePropertyChanged(nameof(ShowOnlyExcluded), false);
        }
    }

    public bool InProduction
    {
        get => _inProduction;
        set
        {
            _inProduction = value;
            RaisePropertyChanged(nameof(InProduction), false);
        }
    }

    public bool AdvancedSearch => _advancedSearch;

    #region Commands

    /// <summary>
    /// The warehouse picker's name search, handled by SearchWarehouses.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand =>
        GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);

    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
        GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorByName);

    #endregion

    #endregion

    #region CanShow...

    /// <summary>
    /// A missing ItemList or Category setting makes the null-conditional chain null, and null ==
    /// true is false, so the column stays hidden unless the setting explicitly says to display it.
    /// </summary>
    private bool ShowCategoryColumn()
    {
        return SelectedType != ItemType.Note &&
               _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Category?.DisplayOnUi == true;
    }

    private bool ShowBrandColumn()
    {
        return SelectedType != ItemType.Note &&
               _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Brand?.DisplayOnUi == true;
    }

    private bool ShowItemClassColumn()
    {
        return SelectedType != ItemType.Note &&
               _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.ItemClass?.DisplayOnUi == true;
    }

    #endregion

    #region Search...

    /// <summary>
    /// Only Search, Skip and Take are copied into a fresh filter, so any other field of the
    /// incoming filter is not sent. For a page size of 20: Skip 0 returning 20 rows builds a new
    /// collection of 20; Skip 20 returning 5 appends them for 25 and returns true; Skip 40
    /// returning nothing returns false, so the caller can stop asking for pages.
    /// </summary>
    private async Task<bool> SearchDepartmentsFilterByName(SearchFilterModel filter)
    {
        var filterModel = new SearchFilterModel
        {
            Search = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take
        };
        var departments = (await _departmentService.Search(filterModel)).ToArray();
        if (filter.Skip == 0)
        {
            DepartmentsFilter = new ObservableRangeCollection<NameDto>(departments);
        }
        else
        {
            DepartmentsFilter.AddRange(departments);
        }

        return departments.Any();
    }

    /// <summary>
    /// The picker's filter is turned into a name filter; the first page (Skip 0) replaces
    /// CustomerTypes and later pages append to it.
    /// </summary>
    private async Task<bool> SearchCustomerTypesByName(SearchFilterModel filter)
    {
        var customerTypesResult =
            (await _customerTypeService.Search(new CustomerTypeFilter(filter.GetNameFilter()))).ToArray();
        if (filter.Skip == 0)
        {
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypesResult);
        }
        else
        {
            CustomerTypes.AddRange(customerTypesResult);
        }

        return customerTypesResult.Any();
    }

    /// <summary>
    /// The filter is passed through unchanged; the null-forgiving append relies on a Skip 0 call
    /// having already created ECommerceChannels.
    /// </summary>
    private async Task<bool> SearchECommerceChannelsByName(SearchFilterModel filter)
    {
        var channelsResult = await _eCommerceChannelService.Search(filter);
        var finalResult = channelsResult.ToArray();
        if (filter.Skip == 0)
        {
            ECommerceChannels = new ObservableRangeCollection<ECommerceChannelListItemDto>(finalResult);
        }
        else
        {
            ECommerceChannels!.AddRange(finalResult);
        }

        return finalResult.Any();
    }

    #endregion

    #region BulkItemsUpdatePanel

    /// <summary>
    /// False while Items is null, and otherwise true as soon as any row is checked.
    /// </summary>
    private bool CanShowBulkEdit()
    {
        if (Items != null)
        {
            return Items.Any(x => x.Selected);
        }

        return false;
    }

    private void ShowBulkEdit()
    {
        // Notes are dropped here, so a selection containing only notes opens the bulk panel with
        // an empty list.
        var selectedItems = SelectedItems.Where(x => x.Type != ItemType.Note).ToList();
        BulkItemsUpdatePanelViewModel.Show(selectedItems);
    }

    #endregion

    private void RefreshColumnPicker(OMS.Models.Shared.Settings.CompanySettingsDto value)
    {
        // The SKU setting is copied before the refresh so that the column selector rebuilds with
        // the new value.
        UseSKUForItems = value.UseSKUForItems;
        ColumnSelector.Refresh();
    }

    /// <summary>
    /// The deleted id is not used; the whole list is reloaded and the task is forgotten so that the
    /// handler returns at once.
    /// </summary>
    private void RefreshListAfterDelete(long id)
    {
        Task task = RefreshData();
        task.Forget();
    }

    /// <summary>
    /// Reacts only to an item's Selected changing. SelectAll is recomputed over every row before
    /// any other check, so parent or inactive rows still count toward it even though they are never
    /// added to SelectedItems. Parent rows are tracked only when SellItemParent is set, and
    /// inactive rows are ignored.
    /// </summary>
    private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName?.Equals(nameof(ItemListModel.Selected)) == true)
        {
            _selectAll = Items!.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll, false);
            var item = (ItemListModel)sender!;
            if (SellItemParent || !item.IsParent)
            {
                if (!item.IsInactive)
                {
                    var selected = SelectedItems.FirstOrDefault(c => c.Id == item.Id);
                    var listItem = Items!.FirstOrDefault(c => c.Id == item.Id);
                    if (item.Selected)
                    {
                        // The Id check prevents a second entry when another instance with the same
                        // Id is already held.
                        if (selected == null)
                        {
                            SelectedItems.Add(item);
                        }
                    }
                    else
                    {
                        if (listItem != null)
                        {
                            // The list row with the same Id is also unchecked, which keeps the
                            // grid and SelectedItems consistent when the sender is a different
                            // instance.
                            listItem.Selected = false;
                        }

                        // Both the entry matched by Id and the sender itself are removed; when
                        // nothing matched, selected is null and Remove just returns false.
                        SelectedItems.Remove(selected!);
                        SelectedItems.Remove(item);
                    }

                    if (ViewMode == ViewMode.List)
                    {
                        // The selected-items panel is shown only in list view, and only while at
                        // least one item is selected.
                        CanShowSelectedItemsPanel = SelectedItems.Count >= 1;
                    }

                    RaiseCanExecuteChanged();
                }
            }
        }
    }

    #region Stock/Reserved

    private bool _consolidatedViewForMultipleStocks;

    /// <summary>
    /// The list shows the stock of all warehouses together (channels and stock figures are then
    /// consolidated) instead of one warehouse's.
    /// </summary>
    public bool ConsolidatedViewForMultipleStocks
    {
        get => _consolidatedViewForMultipleStocks;
        set
        {
            // SetProperty returns true only on an actual change, so setting the same value does
            // not trigger another channel lookup.
            if (SetProperty(() => ConsolidatedViewForMultipleStocks, ref _consolidatedViewForMultipleStocks, value))
            {
                UpdateCanShowChannels().Forget();
            }
        }
    }

    private async Task UpdateCanShowWarehouse()
    {
        // A null Id is passed when no warehouse is selected; the service decides whether items can
        // be loaded for multiple warehouses.
        CanShowWarehouses = await _itemService.CanLoadItemsForMultipleWarehouses(SelectedWarehouse?.Id);
    }

    private async Task UpdateCanShowChannels()
    {
        if (_consolidatedViewForMultipleStocks == false)
        {
            // Channel columns are only offered in the consolidated view, so no service call is
            // made here.
            CanShowChannels = false;
        }
        else
        {
            // Notes are skipped and duplicate ids are collapsed by the set; a row without an Id
            // contributes 0.
            var itemIds = Items?.Where(e => e.Type != ItemType.Note).Select(e => e.Id.GetValueOrDefault()).ToHashSet();

            // Channels are shown when at least one listed item has one or more channels.
            CanShowChannels = (await _eCommerceChannelService.GetChannelsCountByItem(new IdsModel { Ids = itemIds.ToList() })).Any(x => x.Count > 0);
        }
    }

    #endregion

    #region Columns...

    private bool ShowReceivedColumns()
    {
        return ExtendedView;
    }

    /// <summary>
    /// Average cost applies only to stocked types, so Note, Service and NonInventoryItem are
    /// excluded; it also needs the extended view, the cost role and the form-builder setting.
    /// </summary>
    private bool ShowAvgCostColumns()
    {
        return SelectedType != ItemType.Note && SelectedType != ItemType.Service &&
               SelectedType != ItemType.NonInventoryItem && ExtendedView &&
               _securityManager.CurrentUser.Roles.Contains(UserRoles.ViewCostOrPrice) &&
               _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.AvgCOGS?.DisplayOnUi == true;
    }

    /// <summary>
    /// Unlike average cost, total cost is shown for services and non-inventory items too; only
    /// notes are excluded.
    /// </summary>
    private bool ShowTotalCostColumns()
    {
        if (ExtendedView)
        {
            if (SelectedType != ItemType.Note &&
                _securityManager.CurrentUser.Roles.Contains(UserRoles.ViewCostOrPrice) &&
                _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.TotalCost?.DisplayOnUi == true)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Needs the same type, view and role conditions as average cost but has no form-builder
    /// setting of its own.
    /// </summary>
    private bool ShowInventoryValueColumns()
    {
        return SelectedType != ItemType.Note && SelectedType != ItemType.Service &&
               SelectedType != ItemType.NonInventoryItem && ExtendedView &&
               _securityManager.CurrentUser.Roles.Contains(UserRoles.ViewCostOrPrice);
    }

    /// <summary>
    /// Depends on CanShowChannels, set by UpdateCanShowChannels, rather than on ExtendedView.
    /// </summary>
    private bool ShowChannelColumns()
    {
        if (CanShowChannels)
        {
            return _securityManager.CurrentUser.Roles.Contains(UserRoles.ViewCostOrPrice) &&
                   _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Channel?.DisplayOnUi == true;
        }

        return false;
    }

    private bool ShowLandedCostColumns()
    {
        return SelectedType != ItemType.Note && ExtendedView &&
               _securityManager.CurrentUser.Roles.Contains(UserRoles.ViewCostOrPrice) &&
               _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.LandedCost?.DisplayOnUi == true;
    }

    private bool ShowSltQtyColumns()
    {
        return SelectedType != ItemType.Note && ExtendedView &&
               _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.SLT?.DisplayOnUi == true;
    }

    private bool ShowInTransitQtyColumns()
    {
        return SelectedType != ItemType.Note && SelectedType != ItemType.Service &&
               SelectedType != ItemType.NonInventoryItem && ExtendedView &&
               _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.InTransit?.DisplayOnUi == true;
    }

    private bool ShowIncomingPoColumns()
    {
        return SelectedType != ItemType.Note && ExtendedView &&
               _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.IncomingPO?.DisplayOnUi == true;
    }

    private bool ShowSoldQtyColumn()
    {
        // show sold column now from extended
        return ExtendedView;
    }

    /// <summary>
    /// Requires ShowPriceColumns as well as the extended view, the cost role and the AvgPrice
    /// setting.
    /// </summary>
    private bool ShowAvgPriceColumn()
    {
        return ShowPriceColumns() && ExtendedView && _securityManager.CurrentUser.Roles.Contains(UserRoles.ViewCostOrPrice) &&
               _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.AvgPrice?.DisplayOnUi == true;
    }

    private bool ShowPercentColumn()
    {
        return ShowPriceColumns() && ExtendedView && _securityManager.CurrentUser.Roles.Contains(UserRoles.ViewCostOrPrice) &&
               _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Percent?.DisplayOnUi == true;
    }

    private bool ShowCbmCasesInfoColumn()
    {
        // A null SelectedType becomes the enum's default through GetValueOrDefault, and that value
        // is then cast and compared with -1.
        return (SelectedType.IsInventoryOrAssembly() || (int)SelectedType.GetValueOrDefault() == -1) &&
               CompanySettingsUsePackaging;
    }

    private bool ShowOrderableColumn()
    {
        return ExtendedView &&
               _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Orderable?.DisplayOnUi == true;
    }

    #endregion

    #region MarkerDetailedPanel

    public void MarkerDetailedPanelSave(ItemMarkerWizardResultModel model)
    {
    }

    #endregion

    #region Stock Statistics

    /// <summary>
    /// With no rows checked, the focused row (SelectedModel) is used instead, so the command is
    /// enabled when either exists.
    /// </summary>
    private bool CanUpdateStockStatistics()
    {
        var selectedItems = Items?.Where(x => x.Selected).ToList() ?? new List<ItemListModel>();

        if (selectedItems.Count == 0 && SelectedModel != null)
        {
            selectedItems.Add(SelectedModel);
        }

        return selectedItems.Count > 0;
    }

    private async Task UpdateStockStatistics()
    {
        // Uses the same fallback as CanUpdateStockStatistics, and the set keeps each row once.
        var selectedItems = Items?.Where(x => x.Selected).ToHashSet();

        if (selectedItems == null || selectedItems.Count == 0)
        {
            selectedItems = new HashSet<ItemListModel>();

            if (SelectedModel != null)
            {
                selectedItems.Add(SelectedModel);
            }
        }

        // A row without an Id is sent as 0.
        var itemIds = selectedItems.Select(e => e.Id.GetValueOrDefault()).ToList();

        // The server recounts the items' stock statistics; the list then shows the new figures.
        if (await _itemService.UpdateStockStatistics(itemIds))
        {
            // The list is reloaded only when the service reports success; on failure the old
            // figures stay on screen.
            await RefreshData();
        }
    }

    #endregion


    private void OpenItemQuickView(long? id)
    {
        // The warehouse is written only when one with an Id is selected; otherwise an entry stored
        // by an earlier call is left in ViewParams.
        if (SelectedWarehouse?.Id != null)
        {
            ViewParams["Warehouse"] = SelectedWarehouse;
        }

        ItemQuickViewDetailedPanel.Show(id);
        // The price history and stock packing panels are hidden so that the quick view is the only
        // panel open.
        PriceHistoryDetailedPanelViewModel.IsVisiblePanel = false;
        ItemStockPackingPanelViewModel.IsVisiblePanel = false;
    }

    private async void LoadToolTipItems(object? selectedItem)
    {
        if (selectedItem is ItemListModel item)
        {
            // The incoming purchase-order info is loaded for the item's unit of measure and the
            // selected warehouse (null when none) and replaces the tooltip list.
            item.ToolTipItemList = new ObservableCollection<ItemIncomingPoInfoDto>(await _itemService
                .LoadItemIncomingPurchaseOrdersInfo(item.Id!.Value, item.UnitOfMeasureId,
                    SelectedWarehouse?.Id, true));
        }
    }

    private async Task RefreshExtra()
    {
        // Totals follow the extended view, and the columns are refreshed before the data reload so
        // that the new column set applies to the reloaded rows.
        ShowTotals = ExtendedView;
        ColumnSelector?.Refresh();
        await RefreshData();
    }

    #region Order Custom Data

    private async Task InitCustomOrderData()
    {
        // Custom fields and custom dictionaries are loaded for sale order items, not for items.
        var customFieldInfos = await _customFieldService.LoadShortInfoByEntityType(BusinessObjectType.SaleOrderItem);
        var customDictionaries =
            await _customDictionaryService.LoadListForEntityType(BusinessObjectType.SaleOrderItem);

        // This is null when the form-builder settings or their ItemList are missing.
        var startColumnName = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemList?.GetPutCustomFieldAfterColumnName();

        // The grid model receives both lists cast to NameIndexDto.
        CustomOrderData = new CustomOrderDataModel
        {
            ItemsCustomFields = customFieldInfos.Cast<NameIndexDto>().ToList(),
            ItemsCustomDictionaries = customDictionaries.Cast<NameIndexDto>().ToList(),
            StartColumnName = startColumnName
        };

        // The Excel model keeps the field infos and dictionaries in their loaded types, with the
        // same start column.
        _excelCustomOrderDataModel = new ExcelCustomOrderDataModel
        {
            ItemsCustomFields = customFieldInfos,
            ItemsCustomDictionaries = customDictionaries.ToList(),
            StartColumnName = startColumnName
        };
    }

    public bool ShowInvoiceQuickView(long? invoiceId)
    {
        // Without an id no panel opens and false is returned.
        if (!invoiceId.HasValue)
        {
            return false;
        }

        InvoiceQuickViewPanel.Show(invoiceId);

        return true;
    }

    #endregion

    #region Filter

    /// <summary>
    /// Nothing is awaited, so every reset runs synchronously. Several filters are reset through
    /// their backing fields, followed by an explicit notification, instead of through their
    /// setters. The date range and the warehouse go back to _defaultDateRange and DefaultWarehouse
    /// rather than to null.
    /// </summary>
    public async Task ExternalClearFilter()
    {
        Name = null;
        DateRange = _defaultDateRange;
        ManufacturingNumber = null;
        SafetyStockQty = null;
        _selectedDepartmentFilter = null;
        RaisePropertyChanged(nameof(SelectedDepartmentFilter), false);
        Barcode = null;
        Description = null;
        SalePriceFrom = null;
        SalePriceTo = null;
        InStockFrom = null;
        InStockTo = null;
        OnlyInStock = false;
        _includeAllBrands = false;
        RaisePropertyChanged(nameof(IncludeAllBrands), false);
        _withNoBrands = false;
        RaisePropertyChanged(nameof(WithNoBrands), false);
        _includeAllCategories = false;
        RaisePropertyChanged(nameof(IncludeAllCategories), false);
        _withNoCategories = false;
        RaisePropertyChanged(nameof(WithNoCategories), false);
        _withNoDepartment = false;
        RaisePropertyChanged(nameof(WithNoDepartment), false);
        CustomerType = null;
        SelectedVendor = null;
        SelectedModels = new List<long?>();
        // A new SelectedItems collection replaces the old one instead of clearing it; the next
        // line resets the selected models the same way.
        SelectedItems = new ObservableCollection<ItemListModel>();
        _selectedBrands = new ObservableCollection<BrandDto>();
        RaisePropertyChanged(nameof(SelectedBrands), false);
        _selectedCategories = new ObservableCollection<NameDescriptionDto>();
        RaisePropertyChanged(nameof(SelectedCategories), false);
        _selectedItemClasses = new ObservableCollection<NameDescriptionDto>();
        RaisePropertyChanged(nameof(SelectedItemClasses), false);
        SelectedDynamicDictionaries = new ObservableCollection<DynamicDictionaryItemDto>();
        SelectedDynamicDictionaryColors = new ObservableCollection<DynamicDictionaryItemDto>();
        SelectedDynamicDictionarySizes = new ObservableCollection<DynamicDictionaryItemDto>();
        SelectedWarehouse = DefaultWarehouse;
        ECommerceChannel = null;
        _filterBrandByDepartment = false;
        RaisePropertyChanged(nameof(FilterBrandByDepartment), false);
        _filterCategoryByDepartment = false;
        RaisePropertyChanged(nameof(FilterCategoryByDepartment), false);
        _filterCategoryByBrand = false;
        RaisePropertyChanged(nameof(FilterCategoryByBrand), false);
        CanShowSelectedItemsPanel = false;
        UnderSafetyStock = false;
        NotCalculateStockAvailableAllocated = false;
        ShowOnlyExcluded = false;
        DateCreatedRange = null;
        LastReceivedOnDateRange = null;
        SaleOrderDateRange = null;
        RequestedShipDateRange = null;
        IncludeOrdersWithNoRequestedShipDate = false;
        LastReceivedOnDateRange = null;
        ShowOnlyStockItems = false;
        InProduction = false;
        _selectAll = false;
        // SelectAll is cleared through its field so that it matches the now empty SelectedItems.
        RaisePropertyChanged(nameof(SelectAll), false);
    }

    protected override void InitFilterParams()
    {
        // When no "InputFilterParams" entry exists, nothing is changed and the current filter
        // stays as it is.
        var filterParams = ViewParams.Get<ItemFilterModel>("InputFilterParams");
        if (filterParams != null)
        {
            // The type is written to the field and then notified, so the SelectedType setter
            // itself is not run.
            _selectedType = filterParams.Type;
            RaisePropertyChanged(nameof(SelectedType), false);
            Name = filterParams.Name;
            ManufacturingNumber = filterParams.ManufacturingNumber;
            SafetyStockQty = filterParams.SafetyStockQty;
            Barcode = filterParams.Barcode;
            Description = filterParams.Description;
            SalePriceFrom = filterParams.SalePriceFrom;
            SalePriceTo = filterParams.SalePriceTo;
            InStockFrom = filterParams.InStockFrom;
            InStockTo = filterParams.InStockTo;
            OnlyInStock = filterParams.OnlyInStock;
            IncludeAllBrands = filterParams.IncludeAllBrands;
            IncludeAllCategories = filterParams.IncludeAllCategories;
            // ExtendedView has no setter, so this field write is how the incoming filter controls
            // the extended columns.
            _extendedView = filterParams.ExtendedView;
            _showOnlyExcluded = filterParams.ShowOnlyExcluded;
            RaisePropertyChanged(nameof(ShowOnlyExcluded), false);
            RaisePropertyChanged(nameof(ExtendedView), false);
        }
    }

    protected override async Task ClearFilter()
    {
        // The filters are reset first, so the search that follows uses the cleared values.
        await ExternalClearFilter();
        await Search(true);
    }

    #endregion
}
