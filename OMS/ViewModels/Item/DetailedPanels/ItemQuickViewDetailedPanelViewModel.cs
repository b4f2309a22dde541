/*
 * Shows one item in a quick-view side panel, where some fields can be edited and the item can be
 * saved. Either InitData overload clears the previous state with ClearDataInternal, sets Model,
 * and then calls the private InitData. That method loads the lookup lists, vendor, tax code,
 * settings, price levels, warehouses, barcodes, stock totals, location rows, sync status and the
 * image upload child, in that order, before it raises change notifications and validates. The
 * paged dropdown searches share one pattern: a request with Skip 0 replaces the list, a later page
 * is appended to it, and the return value says whether the page had any rows. Child price-level
 * and barcode view models call back into this class through its parent interfaces. Save checks the
 * name on the server, sends the item with AddItem and then announces it through Messenger.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using OMS.Attributes;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.VendorItems;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.Interfaces;
using MireDex.Client.ViewModels;
using MireDex.Client.Utils;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Storage;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Base.Filter;
using OMS.UnitOfMeasure.Models;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Vendor;
using OMS.View;
using Microsoft.VisualStudio.Threading;
using OMS.Resources;
using MireDex.Client.Commands;
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.Enums.Item;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Dictionaries.Department;
namespace OMS.ViewModels.Item.DetailedPanels;
/// <summary>
/// Model is the ItemDto being shown. The parent interfaces let each ItemPriceLevelViewModel and
/// ItemBarcodeEditViewModel created here reach back into this panel for recalculation, removal and
/// validation.
/// </summary>
public class ItemQuickViewDetailedPanelViewModel : QuickViewAttachmentsPanelViewModel<ItemDto>, IItemPricesParentViewModel, IBarcodesOwner, ISyncEntityViewModel, IIdModel
{
    private readonly WarehouseService _warehouseService;
    private readonly ItemService _itemService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly SyncEntityManager _syncEntityManager;
    private readonly ItemClassService _itemClassService;
    private readonly DepartmentService _departmentService;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly UnitOfMeasureManager _unitOfMeasureManager;
    private readonly ItemGroupService _itemGroupService;
    private readonly VendorService _vendorService;
    private readonly TaxCodeService _taxCodeService;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly SecurityManager _securityManager;
    /// <summary>
    /// Starts with an "All" entry that has no Id. When that entry is selected, Warehouse?.Id is
    /// null, so Filter shows only the price levels whose WarehouseId is null, which are the
    /// item-wide prices.
    /// </summary>
    private ObservableRangeCollection<WarehouseDto> _priceWarehouses = new ObservableRangeCollection<WarehouseDto>
    {
        new WarehouseDto { Name = "All" }
    };
    private WarehouseDto _warehouse;
    /// <summary>
    /// Starts with the same kind of Id-less "All" entry. When it is selected, the stock queries
    /// receive a null warehouse id.
    /// </summary>
    private ObservableRangeCollection<WarehouseDto> _inventoryWarehouses = new ObservableRangeCollection<WarehouseDto>
    {
        new WarehouseDto { Name = "All" }
    };
    private WarehouseDto _inventoryWarehouse;
    /// <summary>
    /// Editors for the item's price levels, built by LoadPriceLevels. The view in the next field is
    /// the same collection with Filter applied.
    /// </summary>
    private ObservableRangeCollection<ItemPriceLevelViewModel> _itemPriceLevels;
    private ICollectionView _itemPriceLevelsView;
    private bool _isNameUnique;
    private bool _isPreferredVendor;
    /// <summary>
    /// Barcode editor rows. InitData pads this list to at least five rows, and rows with an empty
    /// barcode are dropped on save.
    /// </summary>
    private ObservableRangeCollection<ItemBarcodeEditViewModel> _barcodes;
    private FileModel _defaultImage;
    private string _barcode;
    private System.Drawing.Image _image;
    private bool _isImagePopupVisible;
    private EntitySyncStatus _syncStatus;
    private DateTime? _lastSyncDate;

    private CompanySettingsDto _settings;
    private decimal _inStock;
    private decimal _allocatedQty;
    private decimal _availableQty;
    private decimal _inTransit;
    private decimal _incomingPo;
    private decimal _last30DaysSold;
    private UnitOfMeasureDto _selectedInventoryUnitOfMeasure;
    private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasures;
    private ObservableRangeCollection<TaxCodeDto> _taxCodes;
    private ObservableCollection<ItemLocationsInfoDto> _itemsLocationInfo;
    private bool _dontUpdatePriceAutomatically;
    private bool _showInventoriesInfo;
    private bool _canCreatePoRequest;
    private bool _groupByPallet;
    private bool _groupByExpirationDate;
    private ObservableCollection<NameDescriptionDto> _itemClasses;
    private ObservableRangeCollection<NameDto> _departments;
    private ObservableRangeCollection<VendorListDto> _vendors;
    private VendorListDto _selectedVendor;
    private ObservableCollection<BrandDto> _brands;
    private ObservableCollection<NameDescriptionDto> _categories;
    private ObservableRangeCollection<ParentItemDto> _parentItems;
    private bool _showPriceWarehouses;
    private ParentItemDto _selectedParentItem;
    /// <summary>
    /// Collects only those barcodes removed through RemoveBarcode that already had a server Id.
    /// </summary>
    public List<ItemBarcodeDto> BarcodesForRemove { get; set; } = new List<ItemBarcodeDto>();

    public ItemQuickViewDetailedPanelViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        WarehouseService warehouseService,
        ItemService itemService,
        CompanySettingsProvider companySettingsProvider,
        NavigationExplorer navigationExplorer,
        SyncEntityManager syncEntityManager,
        ItemClassService itemClassService,
        DepartmentService departmentService,
        BrandService brandService,
        CategoryService categoryService,
        UnitOfMeasureManager unitOfMeasureManager,
        ItemGroupService itemGroupService,
        UploadImageViewModel uploadImageViewModel,
        VendorService vendorService,
        TaxCodeService taxCodeService,
        IFormBuilderSettingsManager formBuilderSettingsManager, SecurityManager securityManager,
        AttachFilesListViewModel attachFilesListViewModel) : base(validationManager,
        viewParams, navigationManager, messenger, attachFilesListViewModel)
    {
        _warehouseService = warehouseService;
        _itemService = itemService;
        _companySettingsProvider = companySettingsProvider;
        _navigationExplorer = navigationExplorer;
        _syncEntityManager = syncEntityManager;
        _itemGroupService = itemGroupService;
        _itemClassService = itemClassService;
        _departmentService = departmentService;
        _brandService = brandService;
        _categoryService = categoryService;
        _unitOfMeasureManager = unitOfMeasureManager;
        UploadImageViewModel = uploadImageViewModel;
        _vendorService = vendorService;
        _taxCodeService = taxCodeService;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _securityManager = securityManager;
    }

    /// <summary>
    /// Appends one empty barcode row, the same kind that InitData uses for padding.
    /// </summary>
    public DelegateCommand AddBarcodeCommand =>
        GetCommand(() => AddBarcodeCommand, () => { AddBarcode(); });

    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(
        () => SearchWarehouseByNameCommand,
        SearchPricesWarehouses);

    public AsyncDelegateCommand<SearchFilterModel> SearchInventoryWarehousesCommand => GetAsyncCommand(
        () => SearchInventoryWarehousesCommand,
        SearchInventoryWarehouses);

    /// <summary>
    /// Can run only when a specific warehouse with an Id is selected, so the item-wide "All" prices
    /// cannot be cleared from here.
    /// </summary>
    public DelegateCommand ClearPriceLevelCommand => GetCommand(() => ClearPriceLevelCommand, ClearPriceLevel,
        CanClearPriceLevel);

    public DelegateCommand CloseImagePopupCommand => GetCommand(() => CloseImagePopupCommand,
        () => { _isImagePopupVisible = false; });

    public DelegateCommand ShowItemTransactionInfoDialogCommand => GetCommand(() => ShowItemTransactionInfoDialogCommand, ShowItemTransactionInfoDialog);

    /// <summary>
    /// Puts the item Id into the shared ViewParams first, because the edit view is opened through
    /// navigation and gets no arguments. The panel closes afterwards.
    /// </summary>
    public DelegateCommand OpenEditCommand => GetCommand(() => OpenEditCommand, () =>
    {
        ViewParams["Id"] = Model.Id;
        _navigationExplorer.ShowItemEdit();
        ClosePanel();
    });

    public AsyncDelegateCommand<SearchFilterModel> SearchParentItemsByNameCommand => GetAsyncCommand(() => SearchParentItemsByNameCommand, SearchParentItemsByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchDepartmentsByNameCommand =>
        GetAsyncCommand(() => SearchDepartmentsByNameCommand, SearchDepartmentsByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(
        () => SearchVendorsByNameCommand, SearchVendorsByName);

    public DelegateCommand AddNewVendorCommand => GetCommand(() => AddNewVendorCommand,
        AddNewVendor);

    public DelegateCommand AddNewItemClassCommand => GetCommand(() => AddNewItemClassCommand,
        AddNewItemClass);

    public DelegateCommand AddNewDepartmentCommand => GetCommand(() => AddNewDepartmentCommand,
        AddNewDepartment);

    public DelegateCommand AddNewBrandCommand => GetCommand(() => AddNewBrandCommand,
        AddNewBrand);

    public DelegateCommand AddNewCategoryCommand => GetCommand(() => AddNewCategoryCommand,
        AddNewCategory);

    public AsyncDelegateCommand<SearchFilterModel> SearchUnitsOfmeasureCommand => GetAsyncCommand(
        () => SearchUnitsOfmeasureCommand, SearchUnitsOfMeasure);

    public AsyncDelegateCommand<SearchFilterModel> SearchTaxCodesByNameCommand => GetAsyncCommand(
        () => SearchTaxCodesByNameCommand, SearchTaxCodesByName);

    public UploadImageViewModel UploadImageViewModel { get; set; }

    /// <summary>
    /// Reads null when there is no Model. The setter writes straight into Model.
    /// </summary>
    public long? Id
    {
        get => Model?.Id;
        set => Model.Id = value;
    }

    public BusinessObjectType BusinessObjectType => BusinessObjectType.Item;

    public EntitySyncStatus SyncStatus { get => _syncStatus; set => SetProperty(() => SyncStatus, ref _syncStatus, value); }

    public DateTime? LastSyncDate { get => _lastSyncDate; set => SetProperty(() => LastSyncDate, ref _lastSyncDate, value); }

    /// <summary>
    /// The rules run in Order. The unique rule reads IsNameUnique, which ValidateName refreshes
    /// from the server after each edit.
    /// </summary>
    [FormBuilderRequiredRule("ItemEdit.ItemName.IsRequired", Order = 0)]
    [StringLengthRule(31, Order = 1)]
    [ServerUniqueRule(IsUniqueProperty = nameof(IsNameUnique), Order = 2, ErrorMessage = "Name is not unique.")]
    [QbSpecialSymbolsRule(Order = 3)]
    public string Name
    {
        get => Model?.Name;
        set
        {
            // SetProperty writes into Model.Name first. ValidateName is async void, so this setter
            // returns before the uniqueness answer arrives, and the Name rule is checked again
            // once it does.
            SetProperty(() => Name, () => Model.Name, Model, value);
            ValidateName(value);
        }
    }

    [FormBuilderRequiredRule("ItemEdit.ManufacturerPartNumber.IsRequired", Order = 0)]
    public string ManufacturerPartNumber { get => Model?.ManufacturerPartNumber; set => SetProperty(() => ManufacturerPartNumber, () => Model.ManufacturerPartNumber, Model, value); }

    public decimal? MSRP => Model?.MSRP;

    /// <summary>
    /// Uses the item-wide Price Level A row (no warehouse) if there is one, otherwise any Level A
    /// row. Example: MSRP 50 and selling price 40 give (50 - 40) / 50 * 100 = 20. An MSRP of zero
    /// or null returns 0 before any division, and a missing Level A counts as price 0, which gives
    /// 100.
    /// </summary>
    public decimal? MSRPDiscountPercent
    {
        get
        {
            var msrp = Model?.MSRP ?? 0m;
            if (msrp <= 0)
            {
                return 0m;
            }
            var priceLevel = ItemPriceLevels?.FirstOrDefault(x =>
                x.PriceLevelType == PriceLevelType.PriceLevelA && !x.WarehouseId.HasValue) ??
                             ItemPriceLevels?.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.PriceLevelA);
            var price = priceLevel?.SellingPrice ?? 0m;

            return (msrp - price) / msrp * 100m;
        }
    }

    /// <summary>
    /// Defaults to true until InitData has loaded the company settings.
    /// </summary>
    public bool ShowMsrp => _settings?.ShowMSRPDiscountPercent ?? true;

    public bool IsGroup => Model?.Type == ItemType.Group;

    public bool ShowMsrpSection => !IsGroup && ShowMsrp;

    public bool? Orderable => Model?.Orderable;

    public bool? IsMisc => Model?.IsMisc;

    public bool CanCreatePoRequest => _canCreatePoRequest;

    public bool? StockItem => Model?.StockItem;

    public bool GroupByPallet => _groupByPallet;

    public bool GroupByExpirationDate => _groupByExpirationDate;

    public bool SupportTax { get; set; }

    /// <summary>
    /// Reads Model.Type without a null check, so it needs a Model. ClearDataInternal always sets
    /// one.
    /// </summary>
    public bool CanUseTax => SupportTax && !(Model.Type == ItemType.NonInventoryItem);

    [RequiredRule(IsDisableValidationProperty = nameof(IsDisableValidationSelectedTaxCode))]
    public TaxCodeDto SelectedTaxCode { get => Model?.TaxCode; set => SetProperty(() => SelectedTaxCode, () => Model.TaxCode, Model, value); }

    /// <summary>
    /// Group items never require a tax code. Other items require one only when the company supports
    /// tax.
    /// </summary>
    public bool IsDisableValidationSelectedTaxCode
    {
        get
        {
            var value = false;

            if (!IsGroup)
            {
                value = !SupportTax;
            }
            else
            {
                value = true;
            }

            return value;
        }
    }
    public ItemType? SelectedItemType => Model?.Type;

    [FormBuilderRequiredRule("ItemEdit.Description.IsRequired")]
    [StringLengthRule(4000, Order = 0)]
    public string Description { get => Model?.Description; set => SetProperty(() => Description, () => Model.Description, Model, value); }

    [StringLengthRule(5000, Order = 0)]
    public string SecondaryDescription { get => Model?.SecondaryDescription; set => SetProperty(() => SecondaryDescription, () => Model.SecondaryDescription, Model, value); }

    public ObservableCollection<NameDescriptionDto> ItemClasses => _itemClasses;

    [FormBuilderRequiredRule("ItemEdit.ItemClass.IsRequired")]
    public List<NameDescriptionDto> SelectedItemClasses { get => Model?.ItemClasses; set => SetProperty(() => SelectedItemClasses, () => Model.ItemClasses, Model, value); }

    public ObservableRangeCollection<NameDto> Departments => _departments;

    public ObservableRangeCollection<VendorListDto> Vendors => _vendors;

    public VendorListDto SelectedVendor
    {
        get => _selectedVendor;
        set
        {
            _selectedVendor = value;
            // A vendor picked here becomes the item's assigned vendor, which Save sends with the item.
            if (Model.AssignedVendor?.VendorId != value?.Id)
            {
                // The link is rebuilt only when the vendor Id changes, so picking the same vendor
                // again keeps the existing link with its Preferred flag. A null vendor, or one
                // without an Id, removes the link.
                Model.AssignedVendor = value?.Id == null ? null : new OMS.Models.Shared.Item.VendorItem.LinkedItemVendorModel { VendorId = value.Id.Value, VendorName = value.Name };
            }
            RaisePropertyChanged(() => SelectedVendor);
        }
    }

    /// <summary>
    /// Has no setter. AddNewDepartment changes the department by writing Model.Department directly.
    /// </summary>
    [FormBuilderRequiredRule("ItemEdit.Department.IsRequired")]
    public NameDto SelectedDepartment => Model?.Department;

    public ObservableCollection<BrandDto> Brands => _brands;

    [FormBuilderRequiredRule("ItemEdit.Brand.IsRequired")]
    public List<BrandDto> SelectedBrands { get => Model?.Brands; set => SetProperty(() => SelectedBrands, () => Model.Brands, Model, value); }

    public ObservableCollection<NameDescriptionDto> Categories => _categories;

    [FormBuilderRequiredRule("ItemEdit.Category.IsRequired")]
    public List<NameDescriptionDto> SelectedCategories { get => Model?.Categories; set => SetProperty(() => SelectedCategories, () => Model.Categories, Model, value); }

    public bool IsNameUnique => _isNameUnique;

    public bool IsPreferredVendor => _isPreferredVendor;

    public ObservableRangeCollection<ItemPriceLevelViewModel> ItemPriceLevels => _itemPriceLevels;

    public ICollectionView ItemPriceLevelsView => _itemPriceLevelsView;

    public decimal? ItemCost { get => Model?.ItemCost; set => SetProperty(() => ItemCost, () => Model.ItemCost, Model, value); }

    public decimal? LandedCost => Model?.LandedCost;

    public decimal? LastLandedCost => Model?.LastLandedCost;

    public decimal? ListCost { get => Model?.ListCost; set => SetProperty(() => ListCost, () => Model.ListCost, Model, value); }

    public decimal AvgCost { get => Model?.AvgCost ?? 0m; set => SetProperty(() => AvgCost, () => Model.AvgCost, Model, value); }

    /// <summary>
    /// A null landed cost counts as zero. Example: AvgCost 10 with no landed cost gives 10.
    /// </summary>
    public decimal TotalAvgCost => AvgCost + (LandedCost ?? 0);

    /// <summary>
    /// Returns 0 only when both parts are null. Otherwise a missing part counts as zero: ItemCost 5
    /// with no LastLandedCost gives 5.
    /// </summary>
    public decimal TotalLastCost => ItemCost == null && LastLandedCost == null? 0 : (ItemCost ?? 0) + (LastLandedCost ?? 0);

    public bool ShowInventoriesInfo => _showInventoriesInfo;

    /// <summary>
    /// Validation is turned off while NeedPriceUom is true, that is, while the item has no unit of
    /// measure set. The sales price unit is required only for items that have such a set.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(NeedPriceUom))]
    public UnitOfMeasureDto SelectedPriceUom { get => Model?.SalesPriceUnitOfMeasure; set => SetProperty(() => SelectedPriceUom, () => Model.SalesPriceUnitOfMeasure, Model, value); }

    public WarehouseDto Warehouse { get => _warehouse; set => SetProperty(() => Warehouse, ref _warehouse, value); }

    public WarehouseDto InventoryWarehouse { get => _inventoryWarehouse; set => SetProperty(() => InventoryWarehouse, ref _inventoryWarehouse, value); }

    public ObservableRangeCollection<WarehouseDto> PriceWarehouses => _priceWarehouses;

    public ObservableRangeCollection<WarehouseDto> InventoryWarehouses => _inventoryWarehouses;

    public ObservableRangeCollection<ItemBarcodeEditViewModel> Barcodes => _barcodes;

    public FileModel DefaultImage { get => _defaultImage; set => SetProperty(() => DefaultImage, ref _defaultImage, value); }

    public string Barcode { get => _barcode; set => SetProperty(() => Barcode, ref _barcode, value); }

    public System.Drawing.Image Image { get => _image; set => SetProperty(() => Image, ref _image, value); }

    /// <summary>
    /// A quick view panel has no item group, so it has no group category slots.
    /// </summary>
    public ObservableRangeCollection<ItemGroupCategoryViewModel> GroupCategories => null;

    public long? ImageId => Model.ImageId;

    public bool IsImagePopupVisible => _isImagePopupVisible;

    public bool UseSku => Model?.UseSKUForItems ?? false;

    public decimal InStock => _inStock;

    public decimal AllocatedQty => _allocatedQty;

    public decimal AvailableQty => _availableQty;

    public decimal InTransit => _inTransit;

    public decimal IncomingPO => _incomingPo;

    public decimal Last30DaysSold => _last30DaysSold;

    public UnitOfMeasureDto SelectedInventoryUnitOfMeasure { get => _selectedInventoryUnitOfMeasure; set => SetProperty(() => SelectedInventoryUnitOfMeasure, ref _selectedInventoryUnitOfMeasure, value); }

    public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasures => _unitOfMeasures;

    public ObservableRangeCollection<TaxCodeDto> TaxCodes => _taxCodes;

    public ObservableCollection<ItemLocationsInfoDto> ItemsLocationsInfo => _itemsLocationInfo;

    public DefaultItemDescriptionType DefaultDescriptionType => Model.DefaultDescriptionType;

    public ObservableRangeCollection<ParentItemDto> ParentItems => _parentItems;

    /// <summary>
    /// The three parent checks run in Order 0, 1 and 3. Model.ParentId is written only when
    /// SetProperty reports a real change, so setting the same parent again leaves the model
    /// untouched.
    /// </summary>
    [ActionRule(Order = 0, Action = nameof(ValidateCircleDependencies), ValidateNullValue = false, ErrorMessageCode = "v_circleDependencies")]
    [ActionRule(Order = 1, Action = nameof(ValidateMaxLevel), ValidateNullValue = false, ErrorMessageCode = "v_maxInheritanceLevel")]
    [ActionRule(Order = 3, Action = nameof(ValidateParentType), ValidateNullValue = false, ErrorMessageCode = "v_parentType")]
    public ParentItemDto SelectedParentItem { get => _selectedParentItem; set { if (SetProperty(() => SelectedParentItem, ref _selectedParentItem, value)) Model.ParentId = value?.Id; } }

    public string UnitOfMeasureAbbreviation =>
        Model?.UnitOfMeasureSet?.DefaultAbbreviation;

    public bool UseListCostPercent => Model?.UseListCostPercent ?? false;

    public bool NeedPriceUom => Model?.UnitOfMeasureSet == null;

    public decimal? OnHand => Model?.OnHand;

    /// <summary>
    /// Costs expressed in the sales price unit, which InitData computes once by multiplying with
    /// that unit's Coef.
    /// </summary>
    public decimal? ItemCostInUom { get; set; }
    public decimal? ListCostInUom { get; set; }
    public decimal? AvgCostInUom { get; set; }

    public bool IsMarkupMode { get; set; }
    public string PercentHeader { get; set; }

    public bool DontUpdatePriceAutomatically => _dontUpdatePriceAutomatically;

    public bool ShowPriceWarehouses => _showPriceWarehouses;

    /// <summary>
    /// Called by a price-level child after an edit. The edited values are copied into every row of
    /// the same level type across all warehouses, and SetEmptyValues decides which rows take them.
    /// Company settings can turn this off, and they must already be loaded by InitData.
    /// </summary>
    public void UpdateEmptyPriceLevels(ItemPriceLevelViewModel priceLevel)
    {
        if (priceLevel == null || _settings.NotRecalculatePriceLevels)
            return;

        foreach (var priceLevelViewModel in ItemPriceLevels.Where(x => x.PriceLevelType == priceLevel.PriceLevelType)
                     .ToList())
        {
            priceLevelViewModel.SetEmptyValues(priceLevel.SellingPrice, priceLevel.NetLastCost, priceLevel.NetAvgCost,
                priceLevel.Percent, priceLevel.PriceBase);
        }
    }

    public void SelectPriceLevel(ItemPriceLevelViewModel priceLevel)
    {
    }

    /// <summary>
    /// A row that was never saved has no Id and is simply dropped. A saved one is also recorded in
    /// BarcodesForRemove. Commands are re-evaluated afterwards because the removed row may have
    /// held the only error.
    /// </summary>
    public void RemoveBarcode(ItemBarcodeEditViewModel item)
    {
        if (item.Model.Id.HasValue)
        {
            BarcodesForRemove.Add(item.Model);
        }

        Barcodes.Remove(item);
        CheckValidationStatus();
    }

    public void CheckValidationStatus()
    {
        RaiseCanExecuteChanged();
    }
    
    /// <summary>
    /// Keeps one default-for-print barcode by clearing the flag on every other row when a child
    /// sets it on its own row.
    /// </summary>
    public void CheckDefaultForPrint(ItemBarcodeEditViewModel currentItem)
    {
        foreach (var item in Barcodes.Where(x => !x.Equals(currentItem)))
        {
            item.SetDefaultForPrint(false);
        }
    }

    /// <summary>
    /// Child price edits can change the Level A selling price, so the MSRP discount is announced
    /// again together with the command states.
    /// </summary>
    public void RaiseCanExecuteChangedParentViewModel()
    {
        RaiseCanExecuteChanged();
        RaisePropertyChanged(() => MSRPDiscountPercent, fireOnChanging: false);
	}

    protected override StorageSourceType AttachmentsSourceType => StorageSourceType.Item;

    protected override long? AttachmentsSourceId => Model?.Id;

    /// <summary>
    /// Any param that is not a long returns right after the clear, leaving an empty ItemDto. The
    /// finally block ends the wait indicator on every path, including failures.
    /// </summary>
    protected override async Task InitData(object param)
    {
        ClearDataInternal();
        Wait();
        try
        {
            if (param is not long id)
                return;
            Model = await _itemService.GetItemById(id);

            // Attachment syncing runs in the background and is not awaited.
            SyncAttachments().Forget();
            // Stock and location info are shown only for inventory or assembly item types.
            _showInventoriesInfo = Model.Type.IsInventoryOrAssembly();
            // The lot-numbered flag turns on grouping by lot in UpdateLocationsInfoAsync, so it
            // must be set before the private InitData runs.
            _groupByPallet = await _itemService.IsLotNumberedItem(id);
            RaisePropertyChanged(() => GroupByPallet);
            await InitData();
        }
        finally
        {
            Wait(false);
        }
    }

    /// <summary>
    /// Being async void, this overload cannot be awaited by its caller. Unlike the id overload, it
    /// takes the given DTO as is and does not look up the lot-numbered flag, so GroupByPallet stays
    /// false from ClearDataInternal.
    /// </summary>
    protected override async void InitData(ItemDto param)
    {
        ClearDataInternal();
        Wait();
        try
        {
            if (param == null)
                return;
            Model = param;
            SyncAttachments().Forget();
            await InitData();
        }
        finally
        {
            Wait(false);
        }
    }

    /// <summary>
    /// Returns false until price levels are loaded. Non-service items are checked only on Name,
    /// ItemCost and Description errors. Service items are instead checked on every price-level row
    /// and every barcode row.
    /// </summary>
    protected override bool CanSave()
    {
        if (ItemPriceLevels == null)
            return false;

        if (Model.Type != ItemType.Service)
        {
            bool isValid = !ValidationManager.CheckErrors(() => Name, () => ItemCost, () => Description);
            return base.CanSave() && isValid;
        }
        
        var hasValidBarcodes = true;
        if (Barcodes != null)    
            hasValidBarcodes = Barcodes.All(x => !x.HasUnhandledErrors && !x.HasErrors);

        return base.CanSave() && !ItemPriceLevels.Any(x => x.HasErrors) && hasValidBarcodes;
    }

    /// <summary>
    /// The server name check comes first. Success false shows its message and stops. A warning asks
    /// for OK or Cancel. Only then is the item assembled and sent.
    /// </summary>
    protected override async Task Save()
    {
        var itemNameResult =
            await _itemService.ValidateItemName(new ItemValidateModel { Id = Model.Id, Name = Model.Name });
        if (itemNameResult?.Success == false)
        {
            new OMS.ViewModels.Core.Helpers.MessageDialog().Show(itemNameResult.ValidateError, MessageType.Info);
            return;
        }

        // save starts true only when the result exists and reports no warning. A null result
        // leaves save false, so nothing is sent.
        var save = itemNameResult?.IsWarningFound == false;
        if (itemNameResult?.IsWarningFound == true)
        {
            var isConfirmed = new OMS.ViewModels.Core.Helpers.MessageDialog().Show(itemNameResult.ValidateError, "Warning", MessageType.Warning, System.Windows.MessageBoxButton.OKCancel) == System.Windows.MessageBoxResult.OK;
            save = isConfirmed == true;
        }

        if (save)
        {
            // Item-wide rows (WarehouseId null) are always kept. Warehouse rows are kept only when
            // they are not empty.
            Model.ItemPriceLevels = ItemPriceLevels.Where(x => x.WarehouseId == null || !x.IsEmptyItem).Select(x => x.GetModel()).ToList();

            // Only rows with barcode text are sent, each stamped with this item's Id.
            var barcodes = GetBarcodesToSave();
            Model.ItemBarcodes = barcodes;
            // Every barcode sent has its Id cleared. ToList is needed because ForEach is defined
            // on List and not on IList.
            Model.ItemBarcodes.ToList().ForEach(x => x.Id = null);

            var item = await _itemService.AddItem(Model);
            // Detaching uses the Id of the saved item, which a new item only gets from the save.
            _itemGroupService.DetachItem(((long?)item.Id).GetValueOrDefault());
            // Other views receive the item returned by the server, not the local Model.
            Messenger.Send(EventMessageTypes.NEW, item);
            ClosePanel();
        }
    }

    /// <summary>
    /// Cancels any image upload still pending before the panel itself closes.
    /// </summary>
    protected override void ClosePanel()
    {
        UploadImageViewModel.CancelFileAsync().Forget();
        base.ClosePanel();
    }

    /// <summary>
    /// Resets the fields directly without change notifications. The private InitData publishes the
    /// new values later through RaisePropertiesChanged.
    /// </summary>
    protected override void ClearDataInternal()
    {
        Model = new ItemDto();
        _barcodes = null;
        _itemPriceLevels = null;
        _itemPriceLevelsView = null;
        _defaultImage = null;
        UploadImageViewModel?.Clear();
        _warehouse = null;
        _inventoryWarehouse = null;
        _selectedInventoryUnitOfMeasure = null;
        _groupByExpirationDate = false;
        _groupByPallet = false;
        _inStock = 0;
        _allocatedQty = 0;
        _availableQty = 0;
        _inTransit = 0;
        _incomingPo = 0;
        _last30DaysSold = 0;
    }

    /// <summary>
    /// Unsubscribes ImageIdChanged before destroying the upload child, so the child holds no
    /// reference back to this panel.
    /// </summary>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        if (UploadImageViewModel != null)
        {
            UploadImageViewModel.ImageIdChanged -= ImageIdChanged;
            UploadImageViewModel.Destroy();
            UploadImageViewModel = null;
        }
    }

    /// <summary>
    /// Runs after Model is set. The order matters: settings load before price levels and
    /// warehouses, price levels load before MSRP is raised, Barcodes is built before the SKU check,
    /// and everything finishes before the final notifications and validation.
    /// </summary>
    private async Task InitData()
    {
        RaisePropertyChanged(nameof(TotalAvgCost), fireOnChanging: false);
        RaisePropertyChanged(nameof(TotalLastCost), fireOnChanging: false);
        // The item class list is replaced whole on every load.
        var allItemClasses = await _itemClassService.GetAllShort();
        _itemClasses = new ObservableCollection<NameDescriptionDto>(allItemClasses);
        _selectedVendor = null;
        RaisePropertyChanged(() => SelectedVendor);
        _isPreferredVendor = false;
        RaisePropertyChanged(() => IsPreferredVendor);
        // The assigned vendor's full record is loaded only when the item has one. Otherwise the
        // vendor stays null and Preferred stays false.
        if (Model.AssignedVendor != null)
        {
            _selectedVendor = await _vendorService.LoadById(Model.AssignedVendor.VendorId);
            _isPreferredVendor = Model.AssignedVendor.Preferred;
        }

        // A new item with no Id gets the default tax code when the company supports tax.
        if (!Id.HasValue && (await _companySettingsProvider.Get()).SupportTax)
        {
            // An empty filter searches every tax code, and the first one of the default type is
            // chosen, or null if there is none.
            var taxCodes = await _taxCodeService.Search(new SearchFilterModel());
            Model.TaxCode = taxCodes.FirstOrDefault(c => c.Type == TaxCodeType.DefaultTaxCode);
        }

        // When the item already refers to a tax code, that code is fetched and replaces any
        // default picked just above.
        if (Model.TaxCodeId != null)
        {
            Model.TaxCode = await _taxCodeService.Get(Model.TaxCodeId.Value);
            RaisePropertyChanged(() => SelectedTaxCode);
        }

        // Starts empty. SearchDepartmentsByName fills it when the dropdown searches.
        _departments = new ObservableRangeCollection<NameDto>();
        
        var allBrands = await _brandService.GetAll();
        _brands = new ObservableCollection<BrandDto>(allBrands);

        var allCategories =
            await _categoryService.GetAllShort(false);
        _categories = new ObservableCollection<NameDescriptionDto>(allCategories);

        _isNameUnique = true;
        // Kept in _settings for the warehouse searches, UpdateEmptyPriceLevels and ShowMsrp.
        _settings = await _companySettingsProvider.Get();
        SupportTax = _settings.SupportTax;
        RaisePropertyChanged(() => SupportTax);
        RaisePropertyChanged(() => CanUseTax);
        RaisePropertyChanged(() => ShowMsrp);
        RaisePropertyChanged(() => ShowMsrpSection);
        CheckPercentHeader(_settings);

        _selectedInventoryUnitOfMeasure = Model.InventoryUnitOfMeasure;
        // MSRPDiscountPercent reads ItemPriceLevels, so the price levels must be built before it
        // is raised.
        LoadPriceLevels();
        RaisePropertyChanged(() => MSRPDiscountPercent);

        // Item group settings exist only for an item that has been saved. A new item does not load
        // them.
        if (Model.Id != null)
        {
            var settings = await _itemGroupService.LoadItemSettingsAsync(Model.Id.Value);
            _dontUpdatePriceAutomatically = settings.DontUpdatePriceAutomatically;
            _canCreatePoRequest = settings.CanCreatePoRequest;
        }

        _selectedParentItem = Model.ParentItem;
        RaisePropertyChanged(() => SelectedParentItem);

        // When the setting to show store-type warehouses is off, the list is limited to the Store
        // allocation type. Otherwise a null type is passed. The warehouse selectors are shown only
        // when more than one warehouse comes back.
        var warehouses = await _warehouseService.GetAllByAllocationType(!_settings.ShowWarehouseTypeStoreInStoreDropdown ? WarehouseAllocationType.Store : null);
        _showPriceWarehouses = warehouses.Count > 1;
        if (ShowPriceWarehouses)
        {
            // A warehouse passed in ViewParams wins. A null stored value becomes a new Id-less
            // "All" entry, so the item-wide prices are shown.
            if (ViewParams.HasValue<WarehouseDto>(nameof(Warehouse)) && warehouses.Count > 1)
            {
                var viewParamsWarehouse = ViewParams.Get<WarehouseDto>(nameof(Warehouse)) ??
                                          new WarehouseDto { Name = "All" };
                _warehouse = viewParamsWarehouse;
                RaisePropertyChanged(() => Warehouse);
                _inventoryWarehouse = viewParamsWarehouse;
                RaisePropertyChanged(() => InventoryWarehouse);
            }
            else
            {
                // A store admin starts on the warehouse that GetDefaultByUserOrEmpty returns.
                // Anyone else, or a null result, gets the first entry of PriceWarehouses, which is
                // the Id-less "All" entry.
                var warehouse = _securityManager.CurrentUser.Roles.Contains(UserRoles.StoreAdmin)
                    ? await _warehouseService.GetDefaultByUserOrEmpty()
                    : null;
                _warehouse = warehouse ?? PriceWarehouses.FirstOrDefault();
                RaisePropertyChanged(() => Warehouse);
                _inventoryWarehouse = warehouse ?? PriceWarehouses.FirstOrDefault();
                RaisePropertyChanged(() => InventoryWarehouse);
            }
        }
        else
        {
            // With one warehouse or none, both selectors use the "All" entry.
            _warehouse = PriceWarehouses.FirstOrDefault();
            RaisePropertyChanged(() => Warehouse);
            _inventoryWarehouse = PriceWarehouses.First();
            RaisePropertyChanged(() => InventoryWarehouse);
        }

        // The stock totals load starts now and is awaited only after the barcodes are built, so
        // the two overlap.
        var updateTransactionTask = UpdateTransactionsTotalsInfoAsync();
        var barcodes = new List<ItemBarcodeEditViewModel>();
        // Each child gets its parent before Initialize and its model after it. Initialize is not
        // awaited.
        foreach (var barcode in Model.ItemBarcodes)
        {
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemBarcodeEditViewModel>();
            viewModel.ParentViewModel = this;
            viewModel.Initialize().Forget();
            viewModel.Model = barcode;
            barcodes.Add(viewModel);
        }
        
        // Pads the list to five rows. Example: 2 saved barcodes add 3 empty rows, and 5 or more
        // add none. Each empty row carries the item Id and is flagged CreateInOtherSystems.
        for (var i = 0; i < 5 - Model.ItemBarcodes.Count; i++)
        {
            var barcode = DependencyLocatorBase.DependencyContainer.Resolve<ItemBarcodeEditViewModel>();
            barcode.ParentViewModel = this;
            barcode.Model = new ItemBarcodeDto { ItemId = Model.Id, CreateInOtherSystems = true };
            barcode.Initialize().Forget();
            barcodes.Add(barcode);
        }
        _barcodes = new ObservableRangeCollection<ItemBarcodeEditViewModel>(barcodes);

        // Needs the full Barcodes list, so it runs after the padding.
        CheckRequiredSkuBarcode();
        // Validates each row at once so its errors show before the user edits anything.
        foreach (var barcode in Barcodes)
        {
            ValidationViewModel test = barcode;
            test.Validate(); 
            test.RaiseErrorsChanged();
        }

        // Scales the stored costs by the sales unit's Coef. Example: ItemCost 2 with Coef 12 gives
        // ItemCostInUom 24. Without a unit set or sales unit these stay null.
        if (Model.UnitOfMeasureSetId.HasValue && Model.SalesPriceUnitOfMeasure != null)
        {
            ItemCostInUom = Model.ItemCost * Model.SalesPriceUnitOfMeasure.Coef;
            AvgCostInUom = Model.AvgCost * Model.SalesPriceUnitOfMeasure.Coef;
            ListCostInUom = Model.ListCost * Model.SalesPriceUnitOfMeasure.Coef;
        }

        await updateTransactionTask;
        // Passes this panel through its sync interface, whose SyncStatus and LastSyncDate setters
        // raise change notifications.
        await _syncEntityManager.LoadStatus(this);

        // The upload child is bound to this item. ImageIdChanged writes any new image Id back into
        // Model.ImageId, so Save sends it.
        UploadImageViewModel.SourceId = Model.Id;
        UploadImageViewModel.SourceType = StorageSourceType.Item;
        UploadImageViewModel.ImageId = ImageId;
        UploadImageViewModel.ShowDeleteButton = true;
        UploadImageViewModel.ImageIdChanged += ImageIdChanged;
        await UploadImageViewModel.Initialize();

        // The lists loaded into fields above (item classes, brands, categories, barcodes, price levels) show now.
        RaisePropertiesChanged();
        // Validation and command states are refreshed last, after every value above has been
        // loaded.
        Validate();
        RaiseErrorsChanged();
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Acts only when the form settings require a SKU. A row already marked as SKU is used first,
    /// then the first empty row, then a newly added row, and the chosen row is locked as the SKU.
    /// </summary>
    private void CheckRequiredSkuBarcode()
    {
        if (_formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.SKU?.IsRequired == true)
        {
            var skuItem = Barcodes.FirstOrDefault(x => x.IsSku);
            if (skuItem == null)
            {
                skuItem = Barcodes.FirstOrDefault(x => string.IsNullOrEmpty(x.Barcode));
                if (skuItem == null)
                {
                    skuItem = AddBarcode();
                }

                skuItem.IsSku = true;
            }

            skuItem.LockSku = true;
        }
    }

    /// <summary>
    /// Keeps Model.ImageId in step with the upload child, so the saved item points at the current
    /// image.
    /// </summary>
    private void ImageIdChanged(object sender, long? e)
    {
        Model.ImageId = e;
    }

    /// <summary>
    /// Page one replaces the list with a new "All" entry followed by the results. The change is
    /// raised before AddRange so the UI binds to the new collection and then gets its add
    /// notifications. A true result means the page had rows and more can be requested.
    /// </summary>
    private async Task<bool> SearchPricesWarehouses(SearchFilterModel filter)
    {
        var warehouses = await _warehouseService.Search(filter.GetNameFilter(), !_settings.ShowWarehouseTypeStoreInStoreDropdown, false, false);
        if (filter.Skip == 0)
        {
            _priceWarehouses = new ObservableRangeCollection<WarehouseDto>
            {
                new WarehouseDto { Name = "All" }
            };
            RaisePropertyChanged(() => PriceWarehouses);
            PriceWarehouses.AddRange(warehouses);
        }
        else
        {
            PriceWarehouses.AddRange(warehouses);
        }

        return warehouses.Any();
    }

    private async Task<bool> SearchInventoryWarehouses(SearchFilterModel filter)
    {
        // Same paging as the price search, but filtered by the setting for sales-type stores in
        // the allocation dropdown, passed in a different argument position.
        var warehouses = await _warehouseService.Search(filter.GetNameFilter(), false, !_settings.ShowSalesTypeStoreInAllocationStoreDropdown, false);
        if (filter.Skip == 0)
        {
            _inventoryWarehouses = new ObservableRangeCollection<WarehouseDto>
            {
                new WarehouseDto { Name = "All" }
            };
            RaisePropertyChanged(() => InventoryWarehouses);
            InventoryWarehouses.AddRange(warehouses);
        }
        else
        {
            InventoryWarehouses.AddRange(warehouses);
        }

        return warehouses.Any();
    }

    /// <summary>
    /// Only Search, Skip and Take are copied into a fresh filter. Any other criteria on the
    /// incoming filter are not sent.
    /// </summary>
    private async Task<bool> SearchDepartmentsByName(SearchFilterModel filter)
    {
        var searchFilter = new SearchFilterModel
        {
            Search = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take
        };
        var departments = await _departmentService.Search(searchFilter);
        if (filter.Skip == 0)
        {
            _departments = new ObservableRangeCollection<NameDto>(departments);
            RaisePropertyChanged(() => Departments);
        }
        else
        {
            Departments.AddRange(departments);
        }

        return departments.Any();
    }

    /// <summary>
    /// Same Skip-based replace-or-append paging, with the name filter turned into a vendor filter.
    /// </summary>
    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        var vendors = await _vendorService.SearchVendors(
            VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));
        if (filter.Skip == 0)
        {
            _vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            RaisePropertyChanged(() => Vendors);
        }
        else
        {
            Vendors.AddRange(vendors);
        }

        return vendors.Any();
    }

    private async void AddNewVendor(string vendorName)
    {
        ViewParams["AddNewSearch"] = vendorName;
    }

    /// <summary>
    /// Clears any Id that OpenEditCommand may have left in the shared ViewParams and passes the
    /// typed text to the dialog. A created class is put at the top of the list but is not selected.
    /// </summary>
    private void AddNewItemClass(string name)
    {
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = name;
        var result = _navigationExplorer.ShowItemClassEditDialog().GetOutputResult<NameDescriptionDto>() as NameDescriptionDto;
        if (result != null)
        {
            var newDepartment = new NameDescriptionDto { Id = result.Id, Name = result.Name };
            ItemClasses.Insert(0, newDepartment);
        }
    }

    /// <summary>
    /// A created department is put at the top of the list and also becomes the item's department.
    /// </summary>
    private void AddNewDepartment(string departmentName)
    {
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = departmentName;
        var outputResult = _navigationExplorer.ShowDepartmentEditDialog().GetOutputResult<DepartmentDto>();
        if (outputResult != null)
        {
            var newDepartment = new NameDto { Id = outputResult.Id, Name = outputResult.Name };
            Departments.Insert(0, newDepartment);
            Model.Department = newDepartment;
        }
    }

    /// <summary>
    /// Brands is null until InitData has run, so the insert is skipped then.
    /// </summary>
    private void AddNewBrand(string name)
    {
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = name;
        
        var outputResult = _navigationExplorer.ShowBrandEditDialog().GetOutputResult<BrandDto>();

        if (outputResult != null)
        {
            Brands?.Insert(0, outputResult);
        }
    }

    /// <summary>
    /// A created category is added only when the dialog returns one that has an Id.
    /// </summary>
    private void AddNewCategory(string name)
    {
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = name;
        var outputResult = _navigationExplorer.ShowCategoryEditDialog().GetOutputResult<CategoryDto>();
        
        if (outputResult != null)
        {
            if (outputResult.Id != null)
            {
                var category = new NameDescriptionDto() { Id = outputResult.Id, Name = outputResult.Name };
                Categories?.Insert(0, category);
            }
        }
    }

    /// <summary>
    /// Being async void, this method runs after the Name setter has already returned. Once the
    /// answer arrives, the stored flag is updated, Name is validated again and commands are
    /// refreshed.
    /// </summary>
    private async void ValidateName(string value)
    {
        _isNameUnique = await _itemService.IsNameUniqueAsync(value, Model.Id);
        Validate(() => Name);
        CheckValidationStatus();
    }

    /// <summary>
    /// Same setup as the padding rows in InitData. The row is also returned so
    /// CheckRequiredSkuBarcode can mark it as the SKU.
    /// </summary>
    private ItemBarcodeEditViewModel AddBarcode()
    {
        var barcode = DependencyLocatorBase.DependencyContainer.Resolve<ItemBarcodeEditViewModel>();
        barcode.ParentViewModel = this;
        barcode.Initialize().Forget();
        barcode.Model = new ItemBarcodeDto { ItemId = Model.Id, CreateInOtherSystems = true };
        Barcodes.Add(barcode);
        return barcode;
    }

    /// <summary>
    /// Clears only the rows for the selected warehouse. CanClearPriceLevel keeps this from running
    /// while "All" (null Id) is selected.
    /// </summary>
    private void ClearPriceLevel()
    {
        foreach (var itemPriceLevelViewModel in ItemPriceLevels.Where(x => x.WarehouseId == Warehouse?.Id))
        {
            itemPriceLevelViewModel.Clear();
        }
    }

    private bool CanClearPriceLevel()
    {
        return Warehouse?.Id != null;
    }

    /// <summary>
    /// Sends the current item's Id and type along with the name filter, then pages like the other
    /// searches.
    /// </summary>
    public async Task<bool> SearchParentItemsByName(SearchFilterModel filter)
    {
        var parentItems = await _itemService.SearchParentItemsByName(filter.GetNameFilter(), Model?.Id, SelectedItemType);

        if (filter.Skip == 0)
        {
            _parentItems = new ObservableRangeCollection<ParentItemDto>(parentItems);
            RaisePropertyChanged(() => ParentItems);
        }
        else
        {
            ParentItems.AddRange(parentItems);
        }

        return parentItems.Any();
    }

    /// <summary>
    /// The form settings decide whether each of Levels A, B and C is required. Any other level type
    /// is never required.
    /// </summary>
    private void LoadPriceLevels()
    {
        var isRequiredPriceLevel1 = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelA?.IsRequired == true;
        var isRequiredPriceLevel2 = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelB?.IsRequired == true;
        var isRequiredPriceLevel3 = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelC?.IsRequired == true;

        var priceLevels = new List<ItemPriceLevelViewModel>();
        foreach (var priceLevel in Model.ItemPriceLevels)
        {
            var isPriceLevelRequired = false;
            switch (priceLevel.PriceLevelType)
            {
                case PriceLevelType.PriceLevelA:
                    isPriceLevelRequired = isRequiredPriceLevel1;
                    break;
                case PriceLevelType.PriceLevelB:
                    isPriceLevelRequired = isRequiredPriceLevel2;
                    break;
                case PriceLevelType.PriceLevelC:
                    isPriceLevelRequired = isRequiredPriceLevel3;
                    break;
            }

            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<ItemPriceLevelViewModel>();
            viewModel.ParentViewModel = this;
            // Parent, Initialize, Map and the selling-price check run in this order, so each row
            // is validated with its parent and its required flag already set.
            viewModel.Initialize();
            viewModel.Map(priceLevel, isPriceLevelRequired);
            viewModel.CheckSellingPriceIsValid();
            priceLevels.Add(viewModel);
        }

        _itemPriceLevels = new ObservableRangeCollection<ItemPriceLevelViewModel>(priceLevels);
        // The default view of the collection carries Filter, and the grid binds through
        // ItemPriceLevelsView.
        _itemPriceLevelsView = CollectionViewSource.GetDefaultView(ItemPriceLevels);
        ItemPriceLevelsView.Filter = Filter;
    }

    /// <summary>
    /// Levels A, B and C are hidden unless the form settings mark them DisplayOnUi. Missing
    /// settings also hide them. A remaining row shows only when its WarehouseId equals the selected
    /// warehouse's Id, so with "All" selected only the rows with a null WarehouseId appear.
    /// </summary>
    private bool Filter(object obj)
    {
        if (obj is not ItemPriceLevelViewModel itemPriceLevelViewModel)
        {
            return false;
        }

        if (itemPriceLevelViewModel.PriceLevelType == PriceLevelType.PriceLevelA &&
            _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelA?.DisplayOnUi != true)
        {
            return false;
        }

        if (itemPriceLevelViewModel.PriceLevelType == PriceLevelType.PriceLevelB &&
            _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelB?.DisplayOnUi != true)
        {
            return false;
        }

        if (itemPriceLevelViewModel.PriceLevelType == PriceLevelType.PriceLevelC &&
            _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelC?.DisplayOnUi != true)
        {
            return false;
        }

        return itemPriceLevelViewModel.WarehouseId == Warehouse?.Id;
    }

    /// <summary>
    /// Rows with an empty barcode are skipped. The kept models are changed in place to carry this
    /// item's Id.
    /// </summary>
    private IList<ItemBarcodeDto> GetBarcodesToSave()
    {
        return Barcodes
            .Where(x => !string.IsNullOrEmpty(x.Barcode))
            .Select(x =>
            {
                x.Model.ItemId = Model.Id;
                return x.Model;
            }).ToList();
    }

    /// <summary>
    /// Returns at once for types that are not inventory or assembly and for an unsaved item.
    /// showLoader only controls the wait indicator. The location rows load at the same time as the
    /// totals.
    /// </summary>
    private async Task UpdateTransactionsTotalsInfoAsync(bool showLoader = false)
    {
        if(!SelectedItemType.HasValue || !SelectedItemType.IsInventoryOrAssembly() || !Model.Id.HasValue) 
        {
            return;
        }
        
        if (showLoader)
        {
            Wait();
        }
        
        try
        {
            var updateLocationsInfoTask = UpdateLocationsInfoAsync();
            var result = await _itemService.LoadItemTransactionsInfoAsync(Model.Id.Value,
                InventoryWarehouse?.Id, SelectedInventoryUnitOfMeasure?.Id);
            // A null result leaves the earlier totals in place, which are zero after
            // ClearDataInternal.
            if (result != null)
            {
                _inStock = result.QtyOnHand;
                _allocatedQty = result.Allocated;
                _availableQty = result.Available;
                _inTransit = result.InTransit;
                _incomingPo = result.IncomingPO;
                _last30DaysSold = result.Last30DaysSold;
            }

            await updateLocationsInfoTask;
        }
        finally
        {
            if (showLoader)
            {
                Wait(false);
            }
        }
    }

    /// <summary>
    /// Stock rows are grouped by warehouse and location, plus lot when grouping by pallet and
    /// expiration date when that grouping is on. The groups are sorted by warehouse, then location.
    /// </summary>
    private async Task UpdateLocationsInfoAsync()
    {
        var stocks = await _itemService.LoadStockPackingInfo(new long[] { Model.Id.Value },
            InventoryWarehouse?.Id, ItemStockInfoType.Packing, SelectedInventoryUnitOfMeasure?.Id,
            false, GroupByExpirationDate, GroupByPallet);

        var locations = new List<ItemLocationsInfoDto>();
        foreach (var group in stocks.GroupBy(x => new
                 {
                     Warehouse = x.Warehouse,
                     Location = x.Location,
                     Lot = GroupByPallet ? x.Lot : null,
                     ExpirationDate = GroupByExpirationDate ? x.ExpirationDate : null
                 })
                     .OrderBy(x => x.Key.Warehouse).ThenBy(x => x.Key.Location))
        {
            var listOrder = new List<NameDto>();
            var lotIds = new List<NameDto>();
            var caseIds = new List<NameDto>();
            var gradeOfDamage = new List<string>();
            foreach (var detail in group.ToList())
            {
                var order = new NameDto { Id = detail.Id, Name = detail.Name, BusinessObjectType = detail.BusinessObjectType };
                listOrder.Add(order);
                // When grouping by pallet, the group key's comma-separated lots are added once for
                // each row. Otherwise each row's own lot list is split. Duplicates are removed
                // later with DistinctBy.
                if (GroupByPallet && !string.IsNullOrEmpty(group.Key.Lot))
                {
                    var lots = group.Key.Lot.Split(',').Select(lot => new NameDto { Name = lot.Trim() }).ToList();
                    lotIds.AddRange(lots);
                }
                else if (!string.IsNullOrEmpty(detail.Lot))
                {
                    var lots = detail.Lot.Split(',').Select(lot => new NameDto { Name = lot.Trim() }).ToList();
                    lotIds.AddRange(lots);
                }

                if (!string.IsNullOrEmpty(detail.Case))
                {
                    caseIds.Add(new NameDto { Name = detail.Case });
                }

                if (detail.GradeOfDamage != null)
                {
                    gradeOfDamage.AddRange(detail.GradeOfDamage);
                }
            }

            // A total of zero is replaced by 1 only as the divisor for AvgCost. Qty still reports
            // the real sum. Example: rows of 3 at cost 10 and 1 at cost 14 give (30 + 14) / 4 =
            // 11.
            var qty = group.Sum(x => x.Qty);
            var allocated = group.Sum(x => x.Allocated);
            var available = group.Sum(x => x.Available);
            if (qty == 0)
            {
                qty = 1;
            }

            // Allocated and available totals of zero are stored as null. Orders, lots and cases
            // are made distinct, and the grades of damage are joined with commas.
            var info = new ItemLocationsInfoDto
            {
                Orders = listOrder.DistinctBy(x => x.Id).ToList(),
                Warehouse = group.Key.Warehouse,
                Location = group.Key.Location,
                AllocatedQty = allocated == 0 ? null : allocated,
                AvailableQty = available == 0 ? null : available,
                ExpirationDate = group.Key.ExpirationDate,
                Lots = lotIds.DistinctBy(x => x.Name).ToList(),
                Cases = caseIds.DistinctBy(x => x.Name).ToList(),
                Qty = group.Sum(x => x.Qty),
                AvgCost = group.Sum(x => x.ItemCost * x.Qty) / qty,
                HasDamaged = group.Any(x => x.HasDamaged),
                DamagedQty = group.Sum(x => x.DamagedQty),
                GradeOfDamageStr = string.Join(",", gradeOfDamage.Distinct().ToArray())
            };

            // LandedCost is set only when at least one row has a value, and it is the sum of those
            // values.
            if (group.Count(x => x.LandedCost.HasValue) > 0)
            {
                info.LandedCost = group.Where(x => x.LandedCost.HasValue).Sum(x => x.LandedCost.Value);
            }

            locations.Add(info);
        }

        // The new collection is assigned without a change notification. The InitData path raises
        // it afterwards through RaisePropertiesChanged.
        _itemsLocationInfo = new ObservableCollection<ItemLocationsInfoDto>(locations);
    }

    /// <summary>
    /// Limited to the item's own unit of measure set. The search text, Skip and Take come from the
    /// dropdown.
    /// </summary>
    private async Task<bool> SearchUnitsOfMeasure(SearchFilterModel filter)
    {
        var data = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(new UnitOfMeasureFilter()
        {
            UnitOfMeasureSetId = Model.UnitOfMeasureSetId,
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take
        });

        if (filter.Skip == 0)
        {
            _unitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(data);
            RaisePropertyChanged(() => UnitOfMeasures);
        }
        else
        {
            UnitOfMeasures.AddRange(data);
        }

        return data.Any();
    }

    /// <summary>
    /// Loads only the first page. Any later page returns false, so the dropdown stops asking for
    /// more.
    /// </summary>
    private async Task<bool> SearchTaxCodesByName(SearchFilterModel filter)
    {
        if (filter.Skip != 0)
        {
            return false;
        }

        var data = await _taxCodeService.Search(filter.Search);
        _taxCodes = new ObservableRangeCollection<TaxCodeDto>(data);
        RaisePropertyChanged(() => TaxCodes);

        return data.Any();
    }

    /// <summary>
    /// The dialog reads its tab, item, warehouse and view mode from the shared ViewParams, so they
    /// must be written before it opens.
    /// </summary>
    private void ShowItemTransactionInfoDialog(ItemOverviewTabMenu selectedTab)
    {
        ViewParams["SelectedTab"] = selectedTab;
        ViewParams["ItemId"] = Id;
        ViewParams["WarehouseId"] = InventoryWarehouse?.Id;
        ViewParams["ViewMode"] = ViewMode.View;
        _navigationExplorer.ShowItemTransactionInfoDialog();
    }

    /// <summary>
    /// Chooses the markup or margin column header from the settings and notifies both values. Null
    /// settings leave them unchanged.
    /// </summary>
    private void CheckPercentHeader(CompanySettingsDto settings)
    {
        if (settings == null)
            return;

        PercentHeader = settings.UseMarkupForSellingPrice ? OMS.Resources.Dictionary.m_Markup : OMS.Resources.Dictionary.m_Margin;
        IsMarkupMode = settings.UseMarkupForSellingPrice;
        RaisePropertyChanged(() => IsMarkupMode);
        RaisePropertyChanged(() => PercentHeader);
    }
    
    /// <summary>
    /// With no parent chosen, this check passes. Otherwise the parent must have the same item type
    /// as this item.
    /// </summary>
    private bool ValidateParentType()
    {
        if(SelectedParentItem == null)
        {
            return true;
        }

        return SelectedItemType == SelectedParentItem.Type;
    }
    
    /// <summary>
    /// Caps the depth of the parent chain, counting this item's own descendants. Example: parent
    /// Level 2 with MaxChildLevel 1 gives 2 + 1 + 1 = 4 and passes, while parent Level 3 gives 5
    /// and fails.
    /// </summary>
    private bool ValidateMaxLevel()
    {
        if(SelectedParentItem == null)
        {
            return true;
        }
        
        return SelectedParentItem.Level + Model.MaxChildLevel + 1 <= 4;
    }
    
    /// <summary>
    /// The parent's TreeIds must not contain this item's Id, so the item cannot become a child of
    /// one of its own descendants. With no parent or no tree, the check passes.
    /// </summary>
    private bool ValidateCircleDependencies()
    {
        if(SelectedParentItem?.TreeIds == null)
        {
            return true;
        }

        return SelectedParentItem.TreeIds.All(x => x != Model.Id);
    }
}
