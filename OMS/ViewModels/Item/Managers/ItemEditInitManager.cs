/*
 * Fills an ItemEditViewModel for an existing item, a copy of one, or a brand-new item, using
 * company settings, dictionaries, warehouses, accounts, vendors, barcodes and images fetched from
 * remote services. Init is the single entry point. It first loads the data every path needs, then
 * runs InitSingle when the view model has an Id or a CopyModel and InitNew otherwise, and finishes
 * with InitCommon in both cases. The id that InitSingle settles on drives its group, category,
 * dimension and vendor lookups, and InitCommon reuses it to decide whether cost is editable.
 * Refresh reruns the whole sequence.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Enums.ChartOfAccounts;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Models.Shared.Storage;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Files;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Item.Managers;

public partial class ItemEditInitManager : BaseViewModelManager<ItemEditViewModel>
{
    /// <summary>
    /// Number of barcode rows the editor always offers. Blank rows pad the item's own barcodes up
    /// to this count, and no rows are added once the item already has this many or more.
    /// </summary>
    private const int EmptyBarcodesCount = 5;

    /// <summary>
    /// Remote services and managers the initialization steps read from. The constructor stores them
    /// and does no work.
    /// </summary>
    private readonly ItemService _itemService;
    private readonly ChartOfAccountService _accountService;
    private readonly DynamicDictionaryService _dynamicDictionaryService;
    private readonly WarehouseService _warehouseService;
    private readonly VendorItemsService _vendorItemsService;
    private readonly FileStorageService _fileStorageService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly UnitOfMeasureManager _unitOfMeasureManager;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly IAppConfig _appConfig;


    public ItemEditInitManager(ItemService itemService, ChartOfAccountService accountService,
        DynamicDictionaryService dynamicDictionaryService, WarehouseService warehouseService,
        VendorItemsService vendorItemsService,
        FileStorageService fileStorageService, CompanySettingsProvider companySettingsProvider,
        UnitOfMeasureManager unitOfMeasureManager, IFormBuilderSettingsManager formBuilderSettingsManager,
        IAppConfig appConfig)
    {
        _itemService = itemService;
        _accountService = accountService;
        _dynamicDictionaryService = dynamicDictionaryService;
        _warehouseService = warehouseService;
        _vendorItemsService = vendorItemsService;
        _fileStorageService = fileStorageService;
        _companySettingsProvider = companySettingsProvider;
        _unitOfMeasureManager = unitOfMeasureManager;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _appConfig = appConfig;
    }


    /// <summary>
    /// Order matters here. The company settings are fetched once and passed to InitSettings,
    /// InitPriceWarehouses and InitCommon. The price-level and department collections are reset
    /// before either load path runs, and the default warehouse must be known before InitSingle or
    /// InitNew picks vm.Warehouse. The method always returns true when no exception escapes.
    /// </summary>
    public async Task<bool> Init(ItemEditViewModel vm)
    {
        var settings = await _companySettingsProvider.Get();

        await InitDynamicDictionaries(vm);

        vm.ItemPriceLevels = new ObservableRangeCollection<ItemPriceLevelViewModel>();
        vm.Departments = new ObservableRangeCollection<NameDto>();

        InitSettings(vm, settings);
        InitFormBuilderSettings(vm);

        await vm.LinkedItemVendorsEdit.Initialize();

        var defaultWarehouse = await InitPriceWarehouses(vm, settings);

        // Starts from OriginalId. InitSingle may fill it from the loaded model, while InitNew
        // leaves it as is, so for a new item InitCommon sees OriginalId, which is normally null.
        var modelId = vm.OriginalId;
        if (vm.Id != null || vm.CopyModel != null)
        {
            modelId = await InitSingle(vm, modelId, defaultWarehouse);
        }
        else
        {
            await InitNew(vm, defaultWarehouse);
        }

        await InitCommon(vm, settings, modelId);

        return true;
    }

    /// <summary>
    /// For a saved item (Id set), the copy source is cleared so that InitSingle reloads the item
    /// from the server rather than reusing CopyModel. An unsaved copy keeps its CopyModel and is
    /// rebuilt from it.
    /// </summary>
    public Task<bool> Refresh(ItemEditViewModel vm)
    {
        if (vm.Id != null)
        {
            vm.CopyModel = null;
        }

        return Init(vm);
    }


    /// <summary>
    /// The matrix-matching name, flag and items are set only when that dictionary exists; otherwise
    /// those properties keep whatever values they already had. Sizes and Colors are loaded on every
    /// call.
    /// </summary>
    private async Task InitDynamicDictionaries(ItemEditViewModel vm)
    {
        var matrixMatchingDictionary = await _dynamicDictionaryService.Get(DynamicDictionaryType.MatrixMatching);

        if (matrixMatchingDictionary != null)
        {
            vm.DynamicDictionaryName = matrixMatchingDictionary.Name;
            vm.ShowDynamicDictionary = true;

            vm.DynamicDictionaries = await LoadDictionaryItems(DynamicDictionaryType.MatrixMatching);
        }

        vm.Sizes = await LoadDictionaryItems(DynamicDictionaryType.Size);
        vm.Colors = await LoadDictionaryItems(DynamicDictionaryType.Color);
    }

    /// <summary>
    /// Copies unit-of-measure and tracking options from company settings. The serialized-item
    /// setting is shown when serial numbers are enabled for either all or some inventory items,
    /// while lot-number settings depend only on the "some items" option.
    /// </summary>
    private void InitSettings(ItemEditViewModel vm, CompanySettingsDto settings)
    {
        vm.CompanySettingsItemSizeUom = settings.ItemSizeUnitOfMeasure;
        vm.CompanySettingsPurchaseSizeUom = settings.PurchaseSizeUnitOfMeasure;
        vm.CompanySettingsSellingSizeUom = settings.SellingSizeUnitOfMeasure;
        vm.CompanySettingsMeterSizeUom = settings.MeterSizeUnitOfMeasure;
        vm.CompanySettingsWeightUom = settings.PackageWeightUnitOfMeasure;

        vm.ReplaceOnSyncIsRequired = settings.ItemReplaceOnSyncIsRequired;
        // Explicitly notifies the UI of ReplaceOnSyncIsRequired after it is assigned.
        vm.RaisePropertyChanged(nameof(vm.ReplaceOnSyncIsRequired));

        vm.EnableSerializedNumberForAllInventoryItems = settings.EnableSerializedNumberForAllInventoryItems;
        vm.EnableExpirationDateForLotNumberedItems = settings.EnableExpirationDateForLotNumberedItems;

        vm.ShowSerializedItemSetting =
            settings.EnableSerializedNumberForAllInventoryItems ||
            settings.EnableSerializedNumberForSomeInventoryItems;

        vm.ShowLotNumberSettings = settings.EnableLotNumberForSomeInventoryItems;
    }

    /// <summary>
    /// Each flag is true only when its form-builder field lists Items among its display options.
    /// Any null along the chain (no settings, no Item section, no field, no options) gives false.
    /// </summary>
    private void InitFormBuilderSettings(ItemEditViewModel vm)
    {
        var itemFormBuilderSettings = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.Item;

        vm.CanShowUnitOfMeasureSetFormBuilder =
            itemFormBuilderSettings?.UomSet?.DisplayOnUiSelectorSelectedOptions?.Any(x =>
                x.Type == DisplaySelectorType.Items) ?? false;

        vm.CanShowCaseUnitOfMeasure =
            itemFormBuilderSettings?.LowestCaseUom?.DisplayOnUiSelectorSelectedOptions?.Any(x =>
                x.Type == DisplaySelectorType.Items) ?? false;

        vm.CanShowQtyInCaseUom =
            itemFormBuilderSettings?.LowestQtyInCaseUom?.DisplayOnUiSelectorSelectedOptions?.Any(x =>
                x.Type == DisplaySelectorType.Items) ?? false;
    }

    private async Task<WarehouseDto> InitPriceWarehouses(ItemEditViewModel vm, CompanySettingsDto settings)
    {
        // When the store-type dropdown option is off, only Store warehouses are requested. When it
        // is on, a null filter is passed.
        var warehousePriceAllocationType =
            !settings.ShowWarehouseTypeStoreInStoreDropdown ? (WarehouseAllocationType?)WarehouseAllocationType.Store : null;
        var priceWarehouses = await _warehouseService.GetAllByAllocationType(warehousePriceAllocationType);
        // The warehouse picker is shown only for more than one price warehouse. For example, a
        // count of 1 hides it and also skips the default-warehouse lookup below.
        vm.ShowPriceWarehouses = priceWarehouses.Count > 1;
        // A user's default warehouse is fetched only when the company does not ignore default
        // stores and the picker is visible. In every other case null is returned, and the callers
        // fall back to the first price warehouse.
        var defaultWarehouse = !settings.IgnoreDefaultUserStore && vm.ShowPriceWarehouses
            ? await _warehouseService.GetDefaultByUserOrEmpty()
            : null;

        return defaultWarehouse;
    }

    /// <summary>
    /// Loads or copies an item and wires every sub-editor to it, bracketed by Wait() and
    /// Wait(false). Returns the id used for related lookups: OriginalId when set, otherwise the
    /// loaded model's Id.
    /// </summary>
    private async Task<long?> InitSingle(ItemEditViewModel vm, long? modelId, WarehouseDto defaultWarehouse)
    {
        vm.Wait();
        vm.IsNameUnique = true;

        // Use CopyModel if it exists, otherwise load from server
        var result = vm.CopyModel ?? await _itemService.GetItemById(vm.Id.Value);

        // A linked replace-on-sync item is fetched as a selling item by its single id, so the
        // selector can display it.
        if (result.ReplaceOnSyncItemId != null)
        {
            vm.SelectedReplaceOnSyncItem = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel
            {
                Ids = new List<long> { result.ReplaceOnSyncItemId.Value }
            });
        }

        // Keeps the UOM set the item arrived with. IsItemInUse is true only for a server-loaded
        // item (not a copy) that has a UOM set and is flagged in use by the server.
        vm.PreviousUomSetId = result.UnitOfMeasureSetId;
        vm.IsItemInUse = vm.CopyModel == null && result.UnitOfMeasureSetId != null && result.IsInUse;

        vm.ApplyLoadedItemUom(result);


        vm.Model = result;
        // OriginalId, when present, takes priority over the model's own Id.
        modelId ??= vm.Model.Id;
        vm.StoreSavedUseForReplaceOnSync();

        vm.RaisePropertyChanged(nameof(vm.TotalAvgCost));
        vm.RaisePropertyChanged(nameof(vm.TotalLastCost));
        vm.RaisePropertyChanged(nameof(vm.SelectedReplaceOnSyncItem));


        // Both the file model and a small-size image URL are built from the same ImageId. Items
        // without an image leave DefaultImage and ItemImageUrl untouched.
        if (result.ImageId != null)
        {
            vm.DefaultImage = await _fileStorageService.LoadFileModel(result.ImageId);
            vm.ItemImageUrl = _appConfig.GetImageUrl(result.ImageId.Value, ImageSize.Small);
        }

        vm.LoadPriceLevels();

        // First() requires at least one price warehouse when no default warehouse was returned.
        vm.Warehouse = defaultWarehouse ?? vm.PriceWarehouses.First();

        vm.CheckItemType();

        await vm.InitCanUseUnitOfMeasure(vm.SelectedItemType);

        await InitBarcodes(vm);

        if (vm.Model.Type == ItemType.AssemblyItem || vm.Model.Type == ItemType.Service || vm.Model.Type == ItemType.NegativeService || vm.Model.Type == ItemType.Group)
        {
            // modelId.Value throws if both OriginalId and the model's Id are null, so kit, service,
            // negative service and group loading assumes one of them is set.
            await vm.LoadGroups(modelId.Value);
        }

        // Categories load for service, negative service and group items, while groups also load
        // for assembly items.
        if (vm.Model.Type == ItemType.Service || vm.Model.Type == ItemType.NegativeService || vm.Model.Type == ItemType.Group)
        {
            await vm.LoadCategories(modelId.Value);
        }

        // Init Dimensions
        if (vm.Model.IsDimensionItem)
        {
            vm.Dimensions = new List<ItemDimensionViewModel>();
            foreach (var model in vm.Model.Dimensions)
            {
                var dimensionVm = DependencyLocatorBase.DependencyContainer.Resolve<ItemDimensionViewModel>();
                await dimensionVm.Initialize();
                dimensionVm.SetModel(model);
                vm.Dimensions.Add(dimensionVm);
            }
        }
        else
        {
            await vm.DimensionsEdit.Map(modelId, vm.Model.Dimensions);
        }

        // Saved UOM measures and custom settings are applied only when the item has a UOM set;
        // otherwise the UOM settings start empty.
        if (vm.Model.UnitOfMeasureSetId != null)
        {
            await vm.InitializeUomSettings(result.SetMeasures, result.SetMeasureItemCustomSettings);
        }
        else
        {
            await vm.InitializeUomSettings(null, null);
        }

        await vm.RelatedItemsEdit.Map(vm.Model.Id, vm.Model.RelatedItems);
        await vm.SubstitutedItemsEdit.Map(vm.Model.Id, vm.Model.SubstitutedItems);
        vm.InitSelectedParentItem(vm.Model.ParentItem);

        // Linked vendors are loaded only for an existing item with a known id. Copies keep the
        // vendor editor as it was initialized in Init.
        if (modelId != null && !vm.IsCopyItem)
        {
            var vendors = await _vendorItemsService.GetLinkedVendorsByItemIdAsync(new[] { (long) modelId });
            vm.LinkedItemVendorsEdit.Map(vendors);
        }

        await vm.ItemLinkedCustomersListViewModel.Initialize();
        vm.CanShowUomSelector = vm.SelectedUnitOfMeasureSet != null;
        vm.Wait(false);

        return modelId;
    }

    /// <summary>
    /// A fresh item: the server builds the model, with its price levels, from whatever the caller
    /// passed in ItemInputModel (name, descriptions, part number, cost, barcode), as the quick add
    /// starts one; it takes the requested type and gets the company's default accounts instead of
    /// loaded ones.
    /// </summary>
    private async Task InitNew(ItemEditViewModel vm, WarehouseDto defaultWarehouse)
    {
        vm.Wait();
        vm.IsNameUnique = true;

        vm.Model = await _itemService.GetNewEmpty(vm.ItemInputModel ?? new InitNewItemModel());
        vm.Model.Type = vm.ItemInputModel?.ItemType ?? vm.RequestedItemType;

        vm.LoadPriceLevels();
        vm.Warehouse = defaultWarehouse ?? vm.PriceWarehouses.First();

        vm.CheckItemType();
        if (vm.Model.Type == ItemType.Group)
        {
            vm.CreateNewGroupItem();
            vm.CreateNewGroupCategory();
        }
        await vm.InitCanUseUnitOfMeasure(vm.SelectedItemType);

        await InitBarcodes(vm);
        await InitDefaultAccounts(vm);

        await vm.DimensionsEdit.Map(null, vm.Model.Dimensions);
        await vm.InitializeUomSettings(null, null);
        await vm.RelatedItemsEdit.Map(vm.Model.Id, vm.Model.RelatedItems);
        await vm.SubstitutedItemsEdit.Map(vm.Model.Id, vm.Model.SubstitutedItems);

        await vm.ItemLinkedCustomersListViewModel.Initialize();
        vm.CanShowUomSelector = vm.SelectedUnitOfMeasureSet != null;
        vm.Wait(false);
    }

    /// <summary>
    /// Existing barcodes get their model after Initialize, while blank rows get theirs before it. A
    /// blank row carries the current vm.Id (null for a new item or copy) and CreateInOtherSystems
    /// set to true. For example, an item with 2 barcodes gets 2 filled rows plus 3 blank ones.
    /// </summary>
    private async Task InitBarcodes(ItemEditViewModel vm)
    {
        var barcodeVms = new List<ItemBarcodeEditViewModel>();
        foreach (var model in vm.Model.ItemBarcodes)
        {
            var barcodeVm = DependencyLocatorBase.DependencyContainer.Resolve<ItemBarcodeEditViewModel>();
            barcodeVm.ParentViewModel = vm;
            await barcodeVm.Initialize();
            barcodeVm.Model = model;
            barcodeVms.Add(barcodeVm);
        }

        for (int i = 0; i < EmptyBarcodesCount - vm.Model.ItemBarcodes.Count; i++)
        {
            var barcodeVm = DependencyLocatorBase.DependencyContainer.Resolve<ItemBarcodeEditViewModel>();
            barcodeVm.ParentViewModel = vm;
            barcodeVm.Model = new ItemBarcodeDto
            {
                ItemId = vm.Id,
                CreateInOtherSystems = true,
            };
            await barcodeVm.Initialize();
            barcodeVms.Add(barcodeVm);
        }

        // The list replaces vm.Barcodes as a whole rather than being added to the existing
        // collection.
        vm.Barcodes = new ObservableRangeCollection<ItemBarcodeEditViewModel>(barcodeVms);
    }

    /// <summary>
    /// Only the account types the item still needs are requested. NotNeedIncomeAccount,
    /// NotNeedSoldAccount and NotNeedAssetAccount map to the Income, Revenue and Asset types. With
    /// all three set, no server call is made, and a null result leaves the current selections
    /// unchanged.
    /// </summary>
    private async Task InitDefaultAccounts(ItemEditViewModel vm)
    {
        var types = new List<DefaultChartOfAccountTypes>();

        if (!vm.NotNeedIncomeAccount)
        {
            types.Add(DefaultChartOfAccountTypes.Income);
        }

        if (!vm.NotNeedSoldAccount)
        {
            types.Add(DefaultChartOfAccountTypes.Revenue);
        }

        if (!vm.NotNeedAssetAccount)
        {
            types.Add(DefaultChartOfAccountTypes.Asset);
        }

        if (!types.Any())
        {
            return;
        }

        var availableAccounts = await _accountService.SearchByDefaultTypes(types);
        if (availableAccounts == null)
        {
            return;
        }

        // Each selection takes the first returned account whose DefaultForType matches, and
        // becomes null when none matches. For example, requesting only Income and Revenue leaves
        // SelectedAssetAccount null unless the result contains an Asset default.
        vm.SelectedSoldAccount =
            availableAccounts.FirstOrDefault(x => x.DefaultForType == DefaultChartOfAccountTypes.Revenue);
        vm.SelectedAssetAccount =
            availableAccounts.FirstOrDefault(x => x.DefaultForType == DefaultChartOfAccountTypes.Asset);
        vm.SelectedIncomeAccount =
            availableAccounts.FirstOrDefault(x => x.DefaultForType == DefaultChartOfAccountTypes.Income);
    }

    /// <summary>
    /// Runs after either load path, on the model that path set.
    /// </summary>
    private async Task InitCommon(ItemEditViewModel vm, CompanySettingsDto settings, long? modelId)
    {
        vm.InitCustomDictionaries(vm.Model.CustomDictionaries);
        vm.InitCustomFields(vm.Model.CustomFields);

        // The base unit comes from the selected set's default unit id, which is asserted non-null
        // with the null-forgiving operator.
        if (vm.SelectedUnitOfMeasureSet != null)
        {
            vm.BaseUnitOfMeasure =
                await _unitOfMeasureManager.LoadById(vm.SelectedUnitOfMeasureSet.DefaultUnitOfMeasureId!.Value);
        }

        vm.InitPackageItems(vm.Model.PackageItems);
        vm.InitCartonCBMRules(vm.Model.CartonCBMRules);

        vm.CanShowPackaging = settings.UsePackaging;
        vm.CopyPackageRuleToAllTransferPurchaseSelling =
            settings.CopyPackageRuleToAllTransferPurchaseSelling;
        // Cost is editable only for non-assembly items whose lookup id is null, which in practice
        // means new items. Item type can be changed unless the item has an Id, so both new items
        // and copies allow it.
        vm.CanChangeCost = vm.SelectedItemType != ItemType.AssemblyItem && modelId == null;
        vm.CannotChangeItemType = vm.Id != null;

        // Subscribes the view model, as recipient, to department-added, file-deleted and
        // item-file-loaded messages, handled by its own methods.
        vm.Messenger.Register<OMS.Models.Shared.Dictionaries.Department.DepartmentDto>(EventMessageTypes.AddedDepartment, vm.AddedNewDepartmentModel, vm);
        vm.Messenger.Register<long?>(EventMessageTypes.FileStoreDeleted, vm.DeletedAttachedFile, vm);
        vm.Messenger.Register<FileModel>(EventMessageTypes.ItemFileLoaded, vm.AddAttachedDefaultFile, vm);


        // if this is a new item and a name already exists, then it needs
        // to be validated.
        if (!string.IsNullOrEmpty(vm.Name) && vm.IsNew)
        {
            vm.ValidateName(vm.Name);
        }

        // The SKU/barcode requirement check runs last, once the barcodes and model are in place.
        await vm.CheckRequiredSkuBarcode();

        // When the company requires serial numbers for all inventory items, tracking is forced on.
        // Otherwise Trackable keeps the value it has.
        if (vm.EnableSerializedNumberForAllInventoryItems)
        {
            vm.Trackable = true;
        }
    }

    /// <summary>
    /// Fetches every item of one dynamic dictionary in a single page (Skip 0, Take Int32.MaxValue).
    /// Each item's Value becomes the Name of a NameDescriptionDto, and its Id and Description are
    /// kept.
    /// </summary>
    private async Task<ObservableCollection<NameDescriptionDto>> LoadDictionaryItems(DynamicDictionaryType type)
    {
        var dynamicDictionaryItemFilter = new DynamicDictionaryItemFilter
        {
            DictionaryType = type, Skip = 0, Take = Int32.MaxValue
        };
        var loadedDynamicDictionaryItems = await _dynamicDictionaryService.SearchItems(dynamicDictionaryItemFilter);

        return new ObservableCollection<NameDescriptionDto>(loadedDynamicDictionaryItems
            .Select(x => new NameDescriptionDto
            {
                Id = x.Id,
                Name = x.Value,
                Description = x.Description,
            })
            .ToList());
    }
}
