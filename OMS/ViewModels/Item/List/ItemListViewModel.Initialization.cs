/*
 * Sets up the item list screen and keeps it in step with the user's choices. Startup initializes
 * the child panels and reads the item type, size and color dictionaries. It then applies company
 * settings, the default warehouse and the hidden type buckets, and runs the base list setup. Brand
 * and category lookups are reloaded against the department and brand filters, and selections
 * missing from the new results are dropped. Panel close and messenger handlers are attached and
 * later removed, and search results keep their checked state across reloads. Column visibility
 * comes from the currently selected item type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Settings;
using OMS.Schedule.Common.Models.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Item.Warehouses.DetailedPanel;
using OMS.ViewModels.Item.Warehouses.DetailedPanel.Models;

namespace OMS.ViewModels.Item.List
{
  public partial class ItemListViewModel : ListViewModel<ItemListModel, ItemFilter, ItemListModel>, IContainsMarkerDetailedPanel, IInvoiceDetailedPanelParent
  {
		/// <summary>
		/// The awaited steps run one after another. InitCustomOrderData is started without
		/// awaiting, so it may finish after this method returns. The warehouse and type are set
		/// before InitBaseInternal, so the base setup already sees them. Dictionary, settings and
		/// lookup calls are not wrapped in error handling here.
		/// </summary>
		protected override async Task<bool> InitializeInternal()
    {
      // This calls the base version directly, not the AttachEvents override further down. The
      // panel close, selection and messenger subscriptions added by that override are therefore
      // not attached by this line.
      base.AttachEvents();

      // Get and set SO prefix
      InitCustomOrderData().Forget();

      // Items upload panel
      await ItemsUploadPanelViewModel.Initialize();

      // Items upload QB detailed panel
      await ItemsUploadQbPanelViewModel.Initialize();

      // Bulk Items update panel
      await BulkItemsUpdatePanelViewModel.Initialize();

      // Move items Qty between location panel
      await MoveQtyBetweenLocationsDetailedPanel.Initialize();

      await ItemQuickViewDetailedPanel.Initialize();

      await PriceHistoryDetailedPanelViewModel.Initialize();

      // Invoice quick view panel
      await InvoiceQuickViewPanel.Initialize();

      // Set Item Type from Dynamic dictionary, if exists and has items.
      var dynamicDictionaryType = await _dynamicDictionaryService.Get(DynamicDictionaryType.ItemType);
      // A dictionary section appears only when the dictionary exists and has items. A null Items
      // list makes the lifted comparison false, so ShowDynamicDictionary and the other Show flags
      // keep their current values.
      if (dynamicDictionaryType != null)
      {
        if (dynamicDictionaryType.Items?.Count > 0)
        {
          // For a dictionary named "Style", the filter label becomes "Style:", the prompt "Select
          // Style", and the list is filled from its items.
          DynamicDictionaryNameFilterName = dynamicDictionaryType.Name + ":";
          DynamicDictionaryNameFilterText = $"Select {dynamicDictionaryType.Name}";
          DynamicDictionaryName = dynamicDictionaryType.Name;
          ShowDynamicDictionary = true;
          DynamicDictionaries = new ObservableCollection<DynamicDictionaryItemDto>(dynamicDictionaryType.Items);
        }
      }

      // Set Size from Dynamic dictionary, if exists and has items.
      var dynamicDictionarySize = await _dynamicDictionaryService.Get(DynamicDictionaryType.Size);
      if (dynamicDictionarySize != null)
      {
        if (dynamicDictionarySize.Items?.Count > 0)
        {
	        SizeName = dynamicDictionarySize.Name;
	        SizeNameFilterText = $"Select {dynamicDictionarySize.Name}";
	        ShowSize = true;
	        DynamicDictionarySizes = new ObservableCollection<DynamicDictionaryItemDto>(dynamicDictionarySize.Items);
        }
      }

      // Set Color from Dynamic dictionary, if exists and has items.
      var dynamicDictionaryColor = await _dynamicDictionaryService.Get(DynamicDictionaryType.Color);
      if (dynamicDictionaryColor != null)
      {
        if (dynamicDictionaryColor.Items?.Count > 0)
        {
	        ColorName = dynamicDictionaryColor.Name;
	        ColorNameFilterText = $"Select {dynamicDictionaryColor.Name}";
	        ShowColor = true;
	        DynamicDictionaryColors = new ObservableCollection<DynamicDictionaryItemDto>(dynamicDictionaryColor.Items);
        }
      }

      // Stock mode to company setting
      var settings = await _companySettingsProvider.Get();
      // The settings object is read without a null check and reused below for the type bucket,
      // SellItemParent and button visibility.
      CompanySettingsUsePackaging = settings.UsePackaging;
      CompanySettingsWeightUom = settings.PackageWeightUnitOfMeasure;
      ExcludeSalesTypeInAllocationStores = !settings.ShowSalesTypeStoreInAllocationStoreDropdown;

      // Set default warehouse.
      if (DefaultWarehouse != null)
      {
        // This writes the backing field and raises the notification by hand, so the
        // SelectedWarehouse setter is bypassed while the view still refreshes.
        _selectedWarehouse = DefaultWarehouse;
        RaisePropertyChanged(() => SelectedWarehouse);
      }
      else
      {
        // Only users with the WarehouseLocationsExtended role get a default warehouse fetched
        // here. For everyone else both DefaultWarehouse and the selection stay unset.
        if (_securityManager.CurrentUser.Roles.Contains(UserRoles.WarehouseLocationsExtended))
        {
          //Set Default to Default location.
          DefaultWarehouse = await _warehouseService.GetDefaultByUserOrEmpty();
          _selectedWarehouse = DefaultWarehouse;
          RaisePropertyChanged(() => SelectedWarehouse);
        }
      }

      // A null or empty SupportedItemTypes leaves every Hide flag as it was. For {InventoryItem,
      // Service}, the other seven buckets are hidden.
      if (SupportedItemTypes != null && SupportedItemTypes.Count > 0)
      {
        HideInventoryItems = !SupportedItemTypes.Contains(ItemType.InventoryItem);
        HideNonInventoryItems = !SupportedItemTypes.Contains(ItemType.NonInventoryItem);
        HideServiceItems = !SupportedItemTypes.Contains(ItemType.Service);
        HideGroupItems = !SupportedItemTypes.Contains(ItemType.Group);
        HideAssemblyItems = !SupportedItemTypes.Contains(ItemType.AssemblyOrKit);
        HideOtherChargeItems = !SupportedItemTypes.Contains(ItemType.OtherChargeItem);
        HidePaymentItems = !SupportedItemTypes.Contains(ItemType.PaymentItem);
        HideDiscountItems = !SupportedItemTypes.Contains(ItemType.DiscountItem);
        HideSalesTaxItems = !SupportedItemTypes.Contains(ItemType.SalesTaxItem);
      }

      // If the company's default bucket is assemblies but the assembly tab is not displayed, the
      // list opens on All instead of an unreachable tab.
      if (settings.DefaultItemListBucket == ItemType.AssemblyOrKit && !settings.DisplayAssemblyItemTab)
      {
        _selectedType = ItemType.All;
      }
      else
      {
        _selectedType = settings.DefaultItemListBucket;
      }

      RaisePropertyChanged(() => SelectedType);

      // base call - init column pickets, filters, cache
      await InitBaseInternal();

      // This runs after the base setup, next to the channel check, so both rely on state prepared
      // by InitBaseInternal.
      await UpdateCanShowWarehouse();

      //show channel column
      await UpdateCanShowChannels();

      // Create and initialize Item Stock Info
      ItemWarehouseInfoDetailedViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemWarehouseInfoDetailedViewModel>();
      await ItemWarehouseInfoDetailedViewModel.Initialize();
      SellItemParent = settings.SellItemParent;

      // Brands, categories and item classes are first loaded unfiltered. UpdateBrands and
      // UpdateCategories later narrow them by department or brand.
      var brands = await _brandService.GetAll();
      Brands = new ObservableCollection<BrandDto>(brands);

      var categories = await _categoryService.GetAll(false, false);
      Categories = new ObservableCollection<NameDescriptionDto>(categories);

      var itemClasses = await _itemClassService.GetAll();
      ItemClasses = new ObservableCollection<NameDescriptionDto>(itemClasses);

      ShowAddButton = true;
      ShowSaveToExcelWithImagesButton = settings.ShowItemImageOnPdfExcel;
      ShowPushToOtherSystemsButton = settings.SyncItemsBetweenSystems;

      return true;
    }
    /// <summary>
    /// The department filter applies only when FilterBrandByDepartment is on and a department with
    /// an Id is chosen; otherwise the search runs with an empty filter. The selection is pruned
    /// before Brands is replaced. A null SelectedBrands stays null, but the change is still raised.
    /// </summary>
    private async Task UpdateBrands()
    {
      var filterCarrier = new BrandsFilter();

      if (FilterBrandByDepartment && SelectedDepartmentFilter?.Id.HasValue == true)
      {
        filterCarrier.SelectedDepartments = new List<long> { SelectedDepartmentFilter.Id.Value };
      }

      var brands = await _brandService.Search(filterCarrier);
      if (SelectedBrands != null)
      {
        // Selected brands are kept only if their Id appears in the new results. Selected {1, 4}
        // with results {1, 2, 3} leaves {1}.
        var selectedBrands = SelectedBrands.Where(x => brands.Any(b => b.Id == x.Id)).ToList();
        _selectedBrands = new ObservableCollection<BrandDto>(selectedBrands);
      }
      RaisePropertyChanged(() => SelectedBrands);

      Brands = new ObservableCollection<BrandDto>(brands);
    }

    /// <summary>
    /// The department filter and the brand filter are each added only when their switch is on.
    /// Selected brands without an Id are left out of the brand list. Unlike UpdateBrands, this
    /// replaces Categories before pruning the selection, and a null selection becomes an empty
    /// collection.
    /// </summary>
    private async Task UpdateCategories()
    {
      var filterCarrier = new CategoriesFilter();

      if (FilterCategoryByDepartment && SelectedDepartmentFilter?.Id.HasValue == true)
      {
        filterCarrier.SelectedDepartments = new List<long> { SelectedDepartmentFilter.Id.Value };
      }

	    if (FilterCategoryByBrand && SelectedBrands != null)
	    {
		    filterCarrier.SelectedBrands = SelectedBrands.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
	    }

      var categories = await _categoryService.Search(filterCarrier);
        Categories = new ObservableCollection<NameDescriptionDto>(categories);

        var selectedCategories = SelectedCategories?.Where(x => categories.Any(c => c.Id == x.Id)).ToList() ?? new List<NameDescriptionDto>();
        _selectedCategories = new ObservableCollection<NameDescriptionDto>(selectedCategories);

        RaisePropertyChanged(() => SelectedCategories);
    }

    /// <summary>
    /// The Id! dereference throws if the selected item is unsaved or missing.
    /// CanOpenItemWarehouseStockInfo checks for both cases. The warehouse filter is optional and
    /// passes null when nothing is selected.
    /// </summary>
    private void ItemWarehouseStockInfo()
    {
      var itemWarehouseInfoInputModel = new ItemWarehouseInfoInputModel
            {
                ItemId = SelectedModel.Id!.Value,
                WarehouseId = SelectedWarehouse?.Id,
            };

      ItemWarehouseInfoDetailedViewModel.Show(itemWarehouseInfoInputModel);
    }

    private void ItemQtyPerDimensional()
    {
      // Opens the dimensional quantity panel in its single-item mode.
      ItemQtyPerDimensionsViewDetailedPanel.Show(CreateProductionMarkeredRequestDisplayMode.ByItemSingle);
    }

    private void MoveQtyBetweenLocations()
    {
      // The panel receives the selected row itself; CanMoveQtyBetweenLocations requires it to be a
      // saved inventory or assembly item.
      MoveQtyBetweenLocationsDetailedPanel.Show(SelectedModel);
    }

    /// <summary>
    /// Stock info is offered only for a selected, saved inventory or assembly item, since
    /// ItemWarehouseStockInfo reads its Id.
    /// </summary>
    private bool CanOpenItemWarehouseStockInfo()
    {
      return SelectedModel?.Id != null && SelectedModel.Type.IsInventoryOrAssembly();
    }

    /// <summary>
    /// Quantities can be moved only for a selected, saved inventory or assembly item.
    /// </summary>
    private bool CanMoveQtyBetweenLocations()
    {
      return SelectedModel?.Id != null && SelectedModel.Type.IsInventoryOrAssembly();
    }

    /// <summary>
    /// The same OnPanelClose handler serves all eight panels. The messenger registrations use this
    /// view model as recipient and cover three events: a new item refreshes the list, a deleted Id
    /// refreshes after delete, and saved company settings rebuild the column picker.
    /// </summary>
    protected override void AttachEvents()
    {
      base.AttachEvents();

      DimensionsEditPanel.ClosePopup.Add(OnPanelClose);
      LinkedItemsVendorsPanel.ClosePopup.Add(OnPanelClose);
      LinkedItemsCustomersPanel.ClosePopup.Add(OnPanelClose);
      RelatedItemsPanel.ClosePopup.Add(OnPanelClose);
      SubstitutedItemsPanel.ClosePopup.Add(OnPanelClose);
      BulkAssignBrandAndCategoriesPanel.ClosePopup.Add(OnPanelClose);
      CreateListingsByItemsDetailedViewModel.ClosePopup.Add(OnPanelClose);
      ItemChannelInfoDetailedPanel.ClosePopup.Add(OnPanelClose);

      SelectedModelChanged.Add(SelectedModel_Changed);

      Messenger.Register<ItemDto>(EventMessageTypes.NEW, RefreshListAfterNewModel, this);
      Messenger.Register<long>(EventMessageTypes.DELETE, RefreshListAfterDelete, this);
      Messenger.Register<CompanySettingsDto>(EventMessageTypes.COMPANY_SETTINGS_SAVE, RefreshColumnPicker, this);
    }

    /// <summary>
    /// The selected Id is stored even when it is null. Open panels follow the new selection, but a
    /// closed panel is left alone. The stock info panel is refreshed only for a saved item, because
    /// its input needs a non-null ItemId.
    /// </summary>
    private void SelectedModel_Changed(object? sender, EventArgs e)
    {
      _selectedItemId = SelectedModel?.Id;

      if (ItemStockPackingPanelViewModel.IsVisiblePanel)
      {
	ShowPackingStockInfo(SelectedModel, ItemStockPackingPanelViewModel.SelectedTabMenu);
      }

      if (ItemWarehouseInfoDetailedViewModel.IsVisiblePanel && SelectedModel?.Id != null)
      {
        var itemWarehouseInfoInputModel = new ItemWarehouseInfoInputModel
                                          {
                                            ItemId = SelectedModel.Id!.Value,
                                            WarehouseId = SelectedWarehouse?.Id,
                                          };

        ItemWarehouseInfoDetailedViewModel.Show(itemWarehouseInfoInputModel);
      }
    }

    /// <summary>
    /// Removes the per-row handlers added in MapSearchResultToItems. Each panel that was subscribed
    /// to has its ClosePopup handler removed before Destroy. Every panel field is then set to null,
    /// so a second call skips those blocks. The selection handler is removed before the base
    /// teardown.
    /// </summary>
    protected override void DestroyInternal()
    {
      foreach (var model in Items)
      {
        // An empty property name matches change notifications for every property, so this removes
        // the one weak subscription made per row.
        PropertyChangedEventManager.RemoveHandler(model, OnPropertyChanged, string.Empty);
      }

      if (DimensionsEditPanel != null)
      {
        DimensionsEditPanel.ClosePopup.Remove(OnPanelClose);
        DimensionsEditPanel?.Destroy();
        DimensionsEditPanel = null;
      }

      if (CreateProductionRequestPanelViewModel != null)
      {
	CreateProductionRequestPanelViewModel.Destroy();
	CreateProductionRequestPanelViewModel = null;
      }

      if (PriceHistoryDetailedPanelViewModel != null)
      {
        PriceHistoryDetailedPanelViewModel.Destroy();
        PriceHistoryDetailedPanelViewModel = null;
      }

      if (LinkedItemsVendorsPanel != null)
      {
        LinkedItemsVendorsPanel.ClosePopup.Remove(OnPanelClose);
        LinkedItemsVendorsPanel.Destroy();
        LinkedItemsVendorsPanel = null;
      }

      if (LinkedItemsCustomersPanel != null)
      {
        LinkedItemsCustomersPanel.ClosePopup.Remove(OnPanelClose);
        LinkedItemsCustomersPanel.Destroy();
        LinkedItemsCustomersPanel = null;
      }

      if (RelatedItemsPanel != null)
      {
        RelatedItemsPanel.ClosePopup.Remove(OnPanelClose);
        RelatedItemsPanel?.Destroy();
        RelatedItemsPanel = null;
      }

      if (SubstitutedItemsPanel != null)
      {
        SubstitutedItemsPanel.ClosePopup.Remove(OnPanelClose);
        SubstitutedItemsPanel?.Destroy();
        SubstitutedItemsPanel = null;
      }

      if (BulkAssignBrandAndCategoriesPanel != null)
      {
        BulkAssignBrandAndCategoriesPanel.ClosePopup.Remove(OnPanelClose);
        BulkAssignBrandAndCategoriesPanel?.Destroy();
        BulkAssignBrandAndCategoriesPanel = null;
      }

      if (CreateListingsByItemsDetailedViewModel != null)
      {
        CreateListingsByItemsDetailedViewModel.ClosePopup.Remove(OnPanelClose);
        CreateListingsByItemsDetailedViewModel?.Destroy();
        CreateListingsByItemsDetailedViewModel = null;
      }

      if (ItemChannelInfoDetailedPanel != null)
      {
        ItemChannelInfoDetailedPanel.ClosePopup.Remove(OnPanelClose);
        ItemChannelInfoDetailedPanel?.Destroy();
        ItemChannelInfoDetailedPanel = null;
      }

      if (ItemQtyPerDimensionsViewDetailedPanel != null)
      {
        ItemQtyPerDimensionsViewDetailedPanel.Destroy();
        ItemQtyPerDimensionsViewDetailedPanel = null;
      }

      if (InvoiceQuickViewPanel != null)
      {
        InvoiceQuickViewPanel.Destroy();
        InvoiceQuickViewPanel = null;
      }

      SelectedModelChanged.Remove(SelectedModel_Changed);

      base.DestroyInternal();
    }

    /// <summary>
    /// Materializing into a list makes the returned rows the same instances that were marked and
    /// subscribed. Each row's Selected flag is restored by matching Id against SelectedItems, so
    /// checked rows stay checked after a reload. The lookup scans SelectedItems once per row.
    /// </summary>
    protected override IEnumerable<ItemListModel> MapSearchResultToItems(IEnumerable<ItemListModel> items)
    {
      var result = items.ToList();
      foreach (var itemListModel in result)
      {
        itemListModel.Selected = SelectedItems.FirstOrDefault(c => c.Id == itemListModel.Id) != null;
        PropertyChangedEventManager.AddHandler(itemListModel, OnPropertyChanged, string.Empty);
      }

      return result;
    }


    protected override async Task RefreshCounters()
    {
      await base.RefreshCounters();

      // Totals need an extra service call and are loaded only in the extended view; otherwise an
      // empty totals object is shown. Counters are always reloaded for the current Filter.
      Totals = ExtendedView ? await _itemService.LoadListTotals(Filter) : new ItemListTotalDto();
      var counters = await _itemService.LoadCounters(Filter);

      ListCounters = counters;
      RaisePropertyChanged(() => Totals);
      RaisePropertyChanged(() => ListCounters);
    }

    #region ShowColumns

    private bool ShowDefaultFields()
    {
      // Default fields show for the inventory, non-inventory, service and All buckets, but not for
      // the other buckets.
      return SelectedType is ItemType.InventoryItem or ItemType.NonInventoryItem or ItemType.Service or ItemType.All;
    }

    /// <summary>
    /// The SKU column needs UseSKUForItems and the form builder's DisplayOnUi flag. A missing
    /// ItemList or SKU setting yields null, which counts as hidden.
    /// </summary>
    protected bool ShowSkuField()
    {
      if (!UseSKUForItems)
      {
        return false;
      }

      var visibility = _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.SKU?.DisplayOnUi;
      return visibility ?? false;
    }

    private bool ShowPriceColumns()
    {
      // Price columns show for All, NonInventoryItem, Service, and any type that
      // IsInventoryOrAssembly accepts.
      return SelectedType.IsInventoryOrAssembly() || SelectedType is ItemType.All or ItemType.NonInventoryItem or ItemType.Service;
    }

    private bool ShowStockColumns()
    {
      // Stock columns show only for All and for types that IsInventoryOrAssembly accepts.
      return SelectedType.IsInventoryOrAssembly() || SelectedType is ItemType.All;
    }

    private bool ShowSoDraftQtyColumn()
    {
      // The SO draft quantity column also covers Group, on top of the buckets used for price
      // columns.
      return SelectedType.IsInventoryOrAssembly()
             || SelectedType is ItemType.All or
               ItemType.NonInventoryItem or
               ItemType.Group or
               ItemType.Service;
    }

    private bool ShowNegativeStockColumns()
    {
      // On the All bucket, negative stock columns appear only when SupportNegativeInventory is
      // set. Types accepted by IsInventoryOrAssembly always show them.
      return SelectedType.IsInventoryOrAssembly() || (SelectedType is ItemType.All && SupportNegativeInventory);
    }


    #endregion
  }
}
