/*
 * Runs a quick-add dialog for one item. It loads company settings and then either a new empty item
 * or an existing item in short form, and builds the lookup lists, price-level rows and barcode
 * rows around that model. InitializeInternal sets the state up in a fixed order, the search and
 * add-new command handlers fill the lookup lists, and the child price-level and barcode view
 * models call back into this one through its parent interfaces to revalidate and to spread prices.
 * Saving checks the default ledger accounts, copies the edited fields onto a fresh or reloaded
 * item, sends it with prices, vendor link, barcodes and settings in one SaveShort call, and closes
 * the window with the model as its result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Common.Extensions;
using Microsoft.VisualStudio.Threading;
using OMS.Client.Data.Core;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base;
using OMS.Domain.Models.VendorItems;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Item.Interfaces;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Storage;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.ChartOfAccounts;
using OMS.Models.Shared.Enums.Item;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Filter;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;

namespace OMS.ViewModels.Item;

public partial class QuickAddItemViewModel : EditViewModel<ItemDto>, IItemPricesParentViewModel, IBarcodesOwner {
    #region Services

    /// <summary>
    /// Item service used to load the new or existing item, check name uniqueness and whether
    /// deactivation is allowed, read stock totals and shelf locations, and send the final SaveShort
    /// request.
    /// </summary>
    private readonly ItemService _itemService;
    private readonly TaxCodeService _taxCodeService;
    /// <summary>
    /// Read once at the start of InitializeInternal; its result drives tax support, percent header,
    /// warehouse defaults and barcode generation.
    /// </summary>
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly WarehouseService _warehouseService;
    /// <summary>
    /// Opens the child edit dialogs for vendors, classes, departments, brands and categories, and
    /// closes this window after a save.
    /// </summary>
    private readonly NavigationExplorer _navigationExplorer;
    /// <summary>
    /// Holds the running state of "SaveCommand", which CanSave, Save and SaveInternal's callers all
    /// check, so two saves cannot overlap.
    /// </summary>
    private readonly CommandExecutionManager _commandExecutionManager;
    private readonly ItemClassService _itemClassService;
    private readonly DepartmentService _departmentService;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    /// <summary>
    /// Supplies the item settings for an existing item and the bill-of-materials check used when
    /// the item is deactivated.
    /// </summary>
    private readonly ItemGroupService _itemGroupService;
    private readonly VendorService _vendorService;
    /// <summary>
    /// Searches units of measure, limited to the unit set of the current item.
    /// </summary>
    private readonly UnitOfMeasureManager _unitOfMeasureManager;
    /// <summary>
    /// Shows the warnings and errors raised by the account check and the deactivation checks.
    /// </summary>
    private readonly MessageDialog _messageDialog;
    /// <summary>
    /// Used before every save to look up the default sales income, other costs of sales and
    /// inventory/service accounts.
    /// </summary>
    private readonly ChartOfAccountService _accountService;
    /// <summary>
    /// Gives the form-builder flags that decide whether price levels A to C and the SKU are
    /// required, and whether price levels A to C are shown.
    /// </summary>
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;

    #endregion

    /// <summary>
    /// Models of saved barcodes the user removed; RemoveBarcode adds only rows that already have a
    /// server id, and SaveInternal sends their ids for deletion.
    /// </summary>
    public List<ItemBarcodeDto> BarcodesForRemove { get; set; } = new();
    #region Delegate comands init

    /// <summary>
    /// Each search handler below takes a paging filter, replaces its list when Skip is 0 and
    /// appends otherwise, and returns true when the page held any rows.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchDepartmentsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
        () => SearchDepartmentsByNameCommand, SearchDepartmentsByName);

    /// <summary>
    /// Each add-new command takes the text the user typed and passes it to a child edit dialog as
    /// the starting value.
    /// </summary>
    public DelegateCommand AddNewItemClassCommand => GetCommand<DelegateCommand, string>(() => AddNewItemClassCommand, AddNewItemClass);

    public DelegateCommand AddNewDepartmentCommand => GetCommand<DelegateCommand, string>(() => AddNewDepartmentCommand, AddNewDepartment);

    public DelegateCommand AddNewBrandCommand => GetCommand<DelegateCommand, string>(() => AddNewBrandCommand, AddNewBrand);

    public DelegateCommand AddNewCategoryCommand => GetCommand<DelegateCommand, string>(() => AddNewCategoryCommand, AddNewCategory);

    /// <summary>
    /// The handler rebuilds PriceWarehouses and keeps the id-less "All" entry at the top on the
    /// first page.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
        () => SearchWarehouseByNameCommand, SearchPricesWarehouses);

    /// <summary>
    /// Tax codes are fetched by name in full and then paged on the client by SearchTaxCodesByName.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchTaxCodesByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
        () => SearchTaxCodesByNameCommand, SearchTaxCodesByName);

    /// <summary>
    /// The new row view model that AddBarcode returns is discarded here; only
    /// CheckRequiredSkuBarcode uses it.
    /// </summary>
    public DelegateCommand AddBarcodeCommand => GetCommand<DelegateCommand>(() => AddBarcodeCommand, () => AddBarcode());

    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
        () => SearchVendorsByNameCommand, SearchVendorsByName);

    /// <summary>
    /// Opens the vendor editor and, when a vendor comes back, puts it first and selects it.
    /// </summary>
    public DelegateCommand AddNewVendorCommand => GetCommand<DelegateCommand, string>(() => AddNewVendorCommand, AddNewVendor);

    /// <summary>
    /// Only units from the item's own unit-of-measure set are searched.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchUnitsOfmeasureCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
        () => SearchUnitsOfmeasureCommand, SearchUnitsOfMeasure);

    /// <summary>
    /// Opens the item transaction dialog on the tab given as the command parameter.
    /// </summary>
    public DelegateCommand ShowItemTransactionInfoDialogCommand => GetCommand<DelegateCommand, ItemOverviewTabMenu>(
        () => ShowItemTransactionInfoDialogCommand, ShowItemTransactionInfoDialog);

    #endregion

    #region Properties

    #region View models

    /// <summary>
    /// Set in the constructor, wired to the item's image in InitializeInternal, and set to null in
    /// DestroyInternal after its handler is removed.
    /// </summary>
    public UploadImageViewModel UploadImageViewModel { get; set; }

    #endregion

    #region Item properties

    /// <summary>
    /// Filled from the stored item settings only when an existing item is loaded; a new item keeps
    /// false.
    /// </summary>
    public bool DontUpdatePriceAutomatically {
        get => _dontUpdatePriceAutomatically;
        set { _dontUpdatePriceAutomatically = value; RaisePropertyChanged(() => DontUpdatePriceAutomatically); }
    }

    /// <summary>
    /// Reads and writes Model.ItemCost directly; a new item starts at 0 when the empty model has no
    /// cost.
    /// </summary>
    public decimal? ItemCost {
        get => Model.ItemCost;
        set { Model.ItemCost = value; RaisePropertyChanged(() => ItemCost); }
    }

    public decimal? LastLandedCost => Model.LastLandedCost;

    public bool Orderable => Model.Orderable;

    /// <summary>
    /// The setter hands off to SetIsInactive, which may put the value back to false after its
    /// asynchronous checks.
    /// </summary>
    public bool IsInactive {
        get => Model.IsInactive;
        set => SetIsInactive(value);
    }

    /// <summary>
    /// Missing costs count as zero, so e.g. ItemCost 10 with no landed cost gives 10.
    /// </summary>
    public decimal TotalLastCost => (ItemCost ?? 0) + (LastLandedCost ?? 0);

    /// <summary>
    /// SetProperty stores the value on Model.AvgCost and raises the change for AvgCost.
    /// </summary>
    public decimal AvgCost { get => Model.AvgCost; set => SetProperty(() => AvgCost, () => Model.AvgCost, Model, value); }

    /// <summary>
    /// AvgCostInUom, ItemCostInUom and ListCostInUom are plain properties with no change
    /// notification and are not set anywhere in this class.
    /// </summary>
    public decimal? AvgCostInUom { get; set; }

    public decimal? LandedCost => Model.LandedCost;

    /// <summary>
    /// Landed cost counts as zero when missing; e.g. AvgCost 8 with LandedCost 1.5 gives 9.5, and
    /// with no landed cost gives 8.
    /// </summary>
    public decimal TotalAvgCost => AvgCost + (LandedCost ?? 0);

    /// <summary>
    /// Null when there is no model or the model has no unit-of-measure set.
    /// </summary>
    public string UnitOfMeasureAbbreviation => Model?.UnitOfMeasureSet?.DefaultAbbreviation;

    public decimal? OnHand => Model?.OnHand;

    public decimal? ItemCostInUom { get; set; }

    public decimal? ListCost {
        get => Model.ListCost;
        set { Model.ListCost = value; RaisePropertyChanged(() => ListCost); }
    }

    public decimal? ListCostInUom { get; set; }

    /// <summary>
    /// Set together with PercentHeader in CheckPercentHeader, which raises both changes by hand
    /// because these are auto-properties.
    /// </summary>
    public bool IsMarkupMode { get; set; }

    public bool UseListCostPercent => Model.UseListCostPercent;

    public string PercentHeader { get; set; }

    /// <summary>
    /// The selected sales-price unit is kept on Model.SalesPriceUnitOfMeasure.
    /// </summary>
    public UnitOfMeasureDto SelectedPriceUom { get => Model.SalesPriceUnitOfMeasure; set => SetProperty(() => SelectedPriceUom, () => Model.SalesPriceUnitOfMeasure, Model, value); }

    public OMS.Models.Shared.Storage.FileModel DefaultImage { get => _defaultImage; set => SetProperty(() => DefaultImage, ref _defaultImage, value); }

    /// <summary>
    /// Barcode and Image keep their values in fields of this view model and are not copied to the
    /// model by SaveInternal.
    /// </summary>
    public string Barcode { get => _barcode; set => SetProperty(() => Barcode, ref _barcode, value); }

    public System.Drawing.Image Image { get => _image; set => SetProperty(() => Image, ref _image, value); }

    /// <summary>
    /// A quickly added item has no item group, so it has no group category slots.
    /// </summary>
    public ObservableRangeCollection<ItemGroupCategoryViewModel> GroupCategories => null;

    public long? ImageId => Model.ImageId;

    public AttachFilesListViewModel AttachFilesList { get; }

    /// <summary>
    /// Null until LoadBarcodes runs; CanSave treats a null list as not ready and keeps Save
    /// disabled.
    /// </summary>
    public ObservableRangeCollection<ItemBarcodeEditViewModel> Barcodes {
        get => _barcodes;
        set { _barcodes = value; RaisePropertyChanged(() => Barcodes); }
    }

    /// <summary>
    /// Rules run in the order given: required as set by the form builder, at most 31 characters,
    /// unique on the server through IsNameUnique, and free of the special symbols the last rule
    /// rejects.
    /// </summary>
    [FormBuilderRequiredRule("ItemEdit.ItemName.IsRequired", Order = 0)]
    [StringLengthRule(31, Order = 1)]
    [OMS.Attributes.ServerUniqueRule(IsUniqueProperty = nameof(IsNameUnique), Order = 2, ErrorMessage = "Name is not unique.")]
    [OMS.Attributes.QbSpecialSymbolsRule(Order = 3)]
    public string Name
    {
        get => Model.Name;
        set
        {
            // The value is stored first, then the server uniqueness check starts without being
            // awaited; when it ends it sets IsNameUnique and validates Name again.
            SetProperty(() => Name, () => Model.Name, Model, value);
            ValidateNameAsync(value).Forget();
        }
    }

    [FormBuilderRequiredRule("ItemEdit.Description.IsRequired")]
    public string Description { get => Model.Description; set => SetProperty(() => Description, () => Model.Description, Model, value); }

    public string SecondaryDescription { get => Model.SecondaryDescription; set => SetProperty(() => SecondaryDescription, () => Model.SecondaryDescription, Model, value); }

    [FormBuilderRequiredRule("ItemEdit.ManufacturerPartNumber.IsRequired")]
    public string ManufacturerPartNumber { get => Model?.ManufacturerPartNumber; set => SetProperty(() => ManufacturerPartNumber, () => Model.ManufacturerPartNumber, Model, value); }

    public DefaultItemDescriptionType DefaultDescriptionType => Model.DefaultDescriptionType;

    /// <summary>
    /// The setter writes Model.Type and raises only Type, so IsGroup, CanUseTax and
    /// IsDisableValidationSelectedTaxCode are re-read only when something else raises them.
    /// </summary>
    public ItemType Type {
        get => Model.Type;
        set { Model.Type = value; RaisePropertyChanged(() => Type); }
    }

    public bool IsGroup => Type == ItemType.Group;

    /// <summary>
    /// A tax code is required unless the item is not a group and tax is turned off for the company.
    /// </summary>
    public bool IsDisableValidationSelectedTaxCode => !IsGroup && !SupportTax;

    /// <summary>
    /// e.g. a group always needs a tax code; a plain item needs one only when SupportTax is true,
    /// because then IsDisableValidationSelectedTaxCode is false.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(IsDisableValidationSelectedTaxCode))]
    public TaxCodeDto SelectedTaxCode {
        get => Model.TaxCode;
        set => SetProperty(() => SelectedTaxCode, () => Model.TaxCode, Model, value);
    }

    /// <summary>
    /// Filled and paged by SearchTaxCodesByName.
    /// </summary>
    public ObservableRangeCollection<TaxCodeDto> TaxCodes {
        get => _taxCodes;
        set { _taxCodes = value; RaisePropertyChanged(() => TaxCodes); }
    }

    /// <summary>
    /// Loaded in full once during InitializeInternal; AddNewItemClass puts a new class at the top
    /// without selecting it.
    /// </summary>
    public ObservableCollection<NameDescriptionDto> ItemClasses {
        get => _itemClasses;
        set { _itemClasses = value; RaisePropertyChanged(() => ItemClasses); }
    }

    /// <summary>
    /// The chosen classes are kept as a list on Model.ItemClasses and copied with ToList when
    /// saving.
    /// </summary>
    [FormBuilderRequiredRule("ItemEdit.ItemClass.IsRequired")]
    public List<NameDescriptionDto> SelectedItemClasses { get => Model.ItemClasses; set => SetProperty(() => SelectedItemClasses, () => Model.ItemClasses, Model, value); }

    /// <summary>
    /// Starts as an empty list at initialization and is filled only through the department search
    /// or AddNewDepartment.
    /// </summary>
    public ObservableRangeCollection<NameDto> Departments {
        get => _departments;
        set { _departments = value; RaisePropertyChanged(() => Departments); }
    }

    /// <summary>
    /// Stored on Model.Department; SaveInternal sends both the object and its id.
    /// </summary>
    [FormBuilderRequiredRule("ItemEdit.Department.IsRequired")]
    public NameDto SelectedDepartment {
        get => Model.Department;
        set { Model.Department = value; RaisePropertyChanged(() => SelectedDepartment); }
    }

    /// <summary>
    /// Brands and categories are loaded in full once during InitializeInternal and grow only at
    /// index 0 through the add-new handlers.
    /// </summary>
    public ObservableCollection<BrandDto> Brands {
        get => _brands;
        set { _brands = value; RaisePropertyChanged(() => Brands); }
    }

    [FormBuilderRequiredRule("ItemEdit.Brand.IsRequired")]
    public List<BrandDto> SelectedBrands { get => Model.Brands; set => SetProperty(() => SelectedBrands, () => Model.Brands, Model, value); }

    public ObservableCollection<NameDescriptionDto> Categories {
        get => _categories;
        set { _categories = value; RaisePropertyChanged(() => Categories); }
    }

    /// <summary>
    /// Filled by SearchVendorsByName; AddNewVendor inserts a new vendor at index 0.
    /// </summary>
    public ObservableRangeCollection<VendorListDto> Vendors {
        get => _vendors;
        set { _vendors = value; RaisePropertyChanged(() => Vendors); }
    }

    /// <summary>
    /// Kept only on this view model; SaveInternal turns it into a LinkedItemVendorModel when it has
    /// an id.
    /// </summary>
    public VendorListDto SelectedVendor {
        get => _selectedVendor;
        set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); }
    }

    [FormBuilderRequiredRule("ItemEdit.Category.IsRequired")]
    public List<NameDescriptionDto> SelectedCategories { get => Model.Categories; set => SetProperty(() => SelectedCategories, () => Model.Categories, Model, value); }

    /// <summary>
    /// Copied from the company settings at the start of InitializeInternal.
    /// </summary>
    public bool SupportTax {
        get => _supportTax;
        set { _supportTax = value; RaisePropertyChanged(() => SupportTax); }
    }

    /// <summary>
    /// Sales-tax items cannot themselves carry tax.
    /// </summary>
    public bool CanUseTax => SupportTax && (Model.Type != ItemType.SalesTaxItem);

    /// <summary>
    /// Taken from the init model when a vendor was passed in, otherwise from the item's assigned
    /// vendor, and false when neither exists.
    /// </summary>
    public bool IsPreferredVendor {
        get => _isPreferredVendor;
        set { _isPreferredVendor = value; RaisePropertyChanged(() => IsPreferredVendor); }
    }

    public bool UseSku => Model.UseSKUForItems;

    /// <summary>
    /// Written by ValidateNameAsync and read by the server-unique rule on Name.
    /// </summary>
    public bool IsNameUnique {
        get => _isNameUnique;
        set { _isNameUnique = value; RaisePropertyChanged(() => IsNameUnique); }
    }

    /// <summary>
    /// Set once at the end of InitializeInternal.
    /// </summary>
    public bool CanChangeCost {
        get => _canChangeCost;
        set { _canChangeCost = value; RaisePropertyChanged(() => CanChangeCost); }
    }

    /// <summary>
    /// Starts with a single "All" entry that has no id; SearchPricesWarehouses rebuilds it with
    /// that entry first.
    /// </summary>
    public ObservableRangeCollection<NameDto> PriceWarehouses {
        get => _priceWarehouses;
        set { _priceWarehouses = value; RaisePropertyChanged(() => PriceWarehouses); }
    }

    /// <summary>
    /// Filter compares each price row's WarehouseId with this entry's Id, so the "All" entry shows
    /// the global rows.
    /// </summary>
    public NameDto Warehouse { get => _warehouse; set { _warehouse = value; RaisePropertyChanged(() => Warehouse); } }

    /// <summary>
    /// Has only a getter; InitializeInternal sets the field to the same default as Warehouse, and
    /// stock totals and shelf locations are loaded for this warehouse.
    /// </summary>
    public NameDto InventoryWarehouse => _inventoryWarehouse;

    /// <summary>
    /// Holds every price row, global and per warehouse; ItemPriceLevelsView shows the filtered
    /// subset.
    /// </summary>
    public ObservableRangeCollection<ItemPriceLevelViewModel> ItemPriceLevels {
        get => _itemPriceLevels;
        set { _itemPriceLevels = value; RaisePropertyChanged(() => ItemPriceLevels); }
    }

    /// <summary>
    /// The default collection view of ItemPriceLevels from CollectionViewSource, with Filter
    /// attached in LoadPriceLevels.
    /// </summary>
    public ICollectionView ItemPriceLevelsView {
        get => _itemPriceLevelsView;
        set { _itemPriceLevelsView = value; RaisePropertyChanged(() => ItemPriceLevelsView); }
    }

    /// <summary>
    /// True only for an existing item whose type is Item or AssemblyItem.
    /// </summary>
    public bool ShowInventoriesInfo {
        get => _showInventoriesInfo;
        set { _showInventoriesInfo = value; RaisePropertyChanged(() => ShowInventoriesInfo); }
    }

    /// <summary>
    /// InStock and the totals below are filled by UpdateTransactionsTotalsInfoAsync for the
    /// inventory warehouse and unit; they stay 0 for a new item.
    /// </summary>
    public decimal InStock {
        get => _inStock;
        set { _inStock = value; RaisePropertyChanged(() => InStock); }
    }

    public decimal AllocatedQty {
        get => _allocatedQty;
        set { _allocatedQty = value; RaisePropertyChanged(() => AllocatedQty); }
    }

    public decimal AvailableQty {
        get => _availableQty;
        set { _availableQty = value; RaisePropertyChanged(() => AvailableQty); }
    }

    public decimal InTransit {
        get => _inTransit;
        set { _inTransit = value; RaisePropertyChanged(() => InTransit); }
    }

    public decimal IncomingPO {
        get => _incomingPo;
        set { _incomingPo = value; RaisePropertyChanged(() => IncomingPO); }
    }

    public decimal Last30DaysSold {
        get => _last30DaysSold;
        set { _last30DaysSold = value; RaisePropertyChanged(() => Last30DaysSold); }
    }

    /// <summary>
    /// Starts as the model's inventory unit and is passed as the unit id when stock totals and
    /// locations are loaded.
    /// </summary>
    public UnitOfMeasureDto SelectedInventoryUnitOfMeasure {
        get => _selectedInventoryUnitOfMeasure;
        set { _selectedInventoryUnitOfMeasure = value; RaisePropertyChanged(() => SelectedInventoryUnitOfMeasure); }
    }

    public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasures {
        get => _unitOfMeasures;
        set { _unitOfMeasures = value; RaisePropertyChanged(() => UnitOfMeasures); }
    }

    public ObservableCollection<ItemLocationsInfoDto> ItemsLocationsInfo {
        get => _itemsLocationInfo;
        set { _itemsLocationInfo = value; RaisePropertyChanged(() => ItemsLocationsInfo); }
    }

    /// <summary>
    /// True when more than one warehouse exists; with a single warehouse the "All" entry is used as
    /// the default.
    /// </summary>
    public bool ShowPriceWarehouses {
        get => _showPriceWarehouses;
        set { _showPriceWarehouses = value; RaisePropertyChanged(() => ShowPriceWarehouses); }
    }

    /// <summary>
    /// Explicit interface implementation that forwards to this view model's Id, so a barcode owner
    /// reading or setting the id works on the item's id.
    /// </summary>
    long? IBarcodesOwner.Id {
        get => Id;
        set => Id = value;
    }

    #endregion

    #region View Properties

    private ObservableRangeCollection<ItemPriceLevelViewModel> _itemPriceLevels;
    private ObservableRangeCollection<ItemBarcodeEditViewModel> _barcodes;
    private OMS.Models.Shared.Storage.FileModel _defaultImage;
    private string _barcode;
    private System.Drawing.Image _image;
    private ICollectionView _itemPriceLevelsView;

    private NameDto _warehouse;
    private NameDto _inventoryWarehouse;
    private ObservableRangeCollection<NameDto> _priceWarehouses;
    
    private bool _isNameUnique;
    private bool _canChangeCost;
    private bool _dontUpdatePriceAutomatically;

    private bool _isPreferredVendor;
    private ObservableCollection<NameDescriptionDto> _itemClasses;
    private ObservableRangeCollection<NameDto> _departments;
    private ObservableCollection<BrandDto> _brands;
    private ObservableCollection<NameDescriptionDto> _categories;
    private bool _supportTax;
    private ObservableRangeCollection<TaxCodeDto> _taxCodes;
    private ObservableRangeCollection<VendorListDto> _vendors;
    private VendorListDto _selectedVendor;
    private bool _showInventoriesInfo;

    private decimal _inStock;
    private decimal _allocatedQty;
    private decimal _availableQty;
    private decimal _inTransit;
    private decimal _incomingPo;
    private decimal _last30DaysSold;
    /// <summary>
    /// Taken from the init model; it is passed to SaveShort and, with carton CBM rules present,
    /// turns on SaveShort's last argument.
    /// </summary>
    private Guid? _archiveItemId;
    /// <summary>
    /// Null when the init model gave no value; SaveInternal then leaves CreateInOtherSystems at its
    /// default.
    /// </summary>
    private bool? _syncToQb;
    private UnitOfMeasureDto _selectedInventoryUnitOfMeasure;
    private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasures;
    private ObservableCollection<ItemLocationsInfoDto> _itemsLocationInfo;

    /// <summary>
    /// Set in InitializeInternal and read by UpdateEmptyPriceLevels for the no-recalculation
    /// setting.
    /// </summary>
    private CompanySettingsDto _settings;
    private bool _showPriceWarehouses;


    #endregion

    #endregion

    #region Constructor

    /// <summary>
    /// Only stores the services and child view models; all loading happens later in
    /// InitializeInternal.
    /// </summary>
    public QuickAddItemViewModel
    (
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ItemService itemService,
        CompanySettingsProvider companySettingsProvider,
        WarehouseService warehouseService,
        NavigationExplorer navigationExplorer,
        TaxCodeService taxCodeService,
        CommandExecutionManager commandExecutionManager,
        ItemClassService itemClassService,
        DepartmentService departmentService,
        BrandService brandService,
        CategoryService categoryService,
        ItemGroupService itemGroupService,
        UploadImageViewModel uploadImageViewModel,
        VendorService vendorService,
        UnitOfMeasureManager unitOfMeasureManager,
        MessageDialog messageDialog,
        ChartOfAccountService accountService,
        IFormBuilderSettingsManager formBuilderSettingsManager
    ) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _itemService = itemService;
        _companySettingsProvider = companySettingsProvider;
        _warehouseService = warehouseService;
        _navigationExplorer = navigationExplorer;
        _taxCodeService = taxCodeService;
        _commandExecutionManager = commandExecutionManager;
        _messageDialog = messageDialog;
        _accountService = accountService;
        _formBuilderSettingsManager = formBuilderSettingsManager;

        _itemClassService = itemClassService;
        _departmentService = departmentService;
        _brandService = brandService;
        _categoryService = categoryService;
        _itemGroupService = itemGroupService;
        _unitOfMeasureManager = unitOfMeasureManager;

        UploadImageViewModel = uploadImageViewModel;
        // The "All" entry is created here so PriceWarehouses.First() in InitializeInternal always
        // finds an entry.
        _vendorService = vendorService;
        // The "All" entry has no id and stands for the global, non-warehouse price rows.
        _priceWarehouses = new() { new() { Name = "All" } };
    }

    #endregion

    #region Validation

    /// <summary>
    /// Asks every command to re-evaluate whether it can run, so Save picks up changes in the child
    /// rows.
    /// </summary>
    public void CheckValidationStatus()
    {
        RaiseCanExecuteChanged();
    }

    public void CheckDefaultForPrint(ItemBarcodeEditViewModel currentItem)
    {
        // At most one barcode stays default for printing: every row except the current one is
        // cleared.
        foreach (var i in Barcodes.Where(x => !x.Equals(currentItem)))
        {
            i.SetDefaultForPrint(false);
        }
    }

    #endregion

    #region Interface implement

    /// <summary>
    /// Lets a child price row make the parent re-check its commands, for example after its own
    /// errors change.
    /// </summary>
    public void RaiseCanExecuteChangedParentViewModel()
    {
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Called with the row just edited; e.g. after the global Price Level A row gets a selling
    /// price of 20, every other row that is still empty and has a warehouse receives 20 with the
    /// edited row's net costs, percent and price base, whatever its level type.
    /// </summary>
    public void UpdateEmptyPriceLevels(ItemPriceLevelViewModel priceLevel)
    {
        // When the company opts out of recalculation, or no source row is given, the other rows
        // are left untouched.
        if (priceLevel is null || _settings.NotRecalculatePriceLevels)
        {
            return;
        }

        // Only empty store-specific rows are filled from the edited row; global rows and rows the
        // user has filled in are never overwritten.
        foreach (var vm in ItemPriceLevels
                     .Where(x => x != priceLevel)
                     .Where(x => x.IsEmptyItem && x.WarehouseId is not null)
                     .ToList())
        {
            // The list is materialized first so that SetEmptyValues cannot change the sequence
            // while it is being enumerated.
            vm.SetEmptyValues(priceLevel.SellingPrice, priceLevel.NetLastCost, priceLevel.NetAvgCost, priceLevel.Percent, priceLevel.PriceBase);
        }
    }

    #endregion

    #region Init and destroy

    /// <summary>
    /// Reads the item id only when the caller put one in ViewParams; without it Id stays null and
    /// InitializeInternal creates a new item.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<long>(nameof(EditViewModel<ItemDto>.Id)))
        {
            Id = ViewParams.Get<long>(nameof(EditViewModel<ItemDto>.Id));
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        // The busy indicator stays on until the end of the method, across all the service calls
        // below.
        Wait(true);

        var settings = await _companySettingsProvider.Get();
        _settings = settings;
        // SupportTax is set before the new-item branch, which uses it to decide whether to pick a
        // default tax code.
        SupportTax = settings.SupportTax;
        CheckPercentHeader(settings);

        // Vendor state is reset first, so nothing from an earlier use of this view model survives.
        SelectedVendor = null;
        RaisePropertyChanged(() => SelectedVendor);
        IsPreferredVendor = false;
        RaisePropertyChanged(() => IsPreferredVendor);
        // The empty default means the new-item branch can read its name, POS flag, type and custom
        // values without null checks.
        var archiveItemModel = new AddItemDialogModel();
        if (ViewParams.HasValue<AddItemDialogModel>("AddNewSearch"))
        {
            archiveItemModel = ViewParams.Get<AddItemDialogModel>("AddNewSearch");
        }

        // A missing "ItemInputModel" comes back as null here, so every later use of initItemModel
        // guards against null.
        var initItemModel = ViewParams.Get<InitNewItemModel>("ItemInputModel");

        var canReturnWithoutInitialize = false;

        // A vendor passed in by the caller marks this dialog as opened from a vendor context, so
        // the preferred flag from the caller wins over the one on the loaded item.
        if (initItemModel?.VendorId is not null)
        {
            // The vendor is loaded by id so the dialog shows the same vendor row the caller chose.
            var vendor = await _vendorService.LoadById((long)initItemModel.VendorId);
            SelectedVendor = vendor;
            IsPreferredVendor = initItemModel.VendorPreferred;
            RaisePropertyChanged(() => SelectedVendor);
            RaisePropertyChanged(() => IsPreferredVendor);
            canReturnWithoutInitialize = true;
        }

        // Both values are kept for SaveInternal, which passes them to SaveShort and to the item
        // settings.
        _archiveItemId = initItemModel?.ArchiveItemId;
        _syncToQb = initItemModel?.SyncToQb;

        if (Id is null)
        {
            // When the caller gives no init model, the name and POS flag come from the
            // "AddNewSearch" model, which defaults to an empty one.
            Model = await _itemService.GetNewEmpty(initItemModel ?? new InitNewItemModel
            {
                Name = archiveItemModel.Name,
                IsPosAdd = archiveItemModel.IsPosAdd
            });
            // Type is taken from the init model first, then from the "AddNewSearch" model, and
            // falls back to Item.
            Type = initItemModel?.ItemType ?? archiveItemModel?.ItemType ?? ItemType.Item;
            // A new item starts with a cost of 0 rather than null when the empty model has none.
            ItemCost = Model.ItemCost ?? 0;
            if (SupportTax)
            {
                // The first tax code of type ProductAndService from an unfiltered search is
                // chosen; when none matches, SelectedTaxCode stays null.
                SelectedTaxCode = (await _taxCodeService.Search(new SearchFilterModel())).FirstOrDefault(c => c.Type == TaxCodeType.ProductAndService);
            }

            // Custom values are deep-cloned and detached from their source entity (id reset, type
            // set to Item), so saving does not touch the archive record.
            if (archiveItemModel?.CustomDictionaries?.Count > 0)
            {
                // Each wrapper points at the source dictionary by ParentId and ParentName and
                // keeps its required flag, so the dialog shows the same dictionaries.
                Model.CustomDictionaries = archiveItemModel.CustomDictionaries.Select(x =>
                {
                    var value = x.DeepClone();
                    value.EntityId = default;
                    value.EntityType = BusinessObjectType.Item;
                    return new CustomDictionaryOrderValueModel()
                    {
                        Dictionary = new AvailableCustomDictionaryDto()
                        {
                            Id = x.ParentId,
                            Name = x.ParentName,
                            IsRequired = x.IsRequired
                        },
                        Value = value
                    };
                }).ToList();
            }

            if (archiveItemModel?.CustomFields?.Count > 0)
            {
                var customFieldValues = archiveItemModel.CustomFields;
                // Deep clones keep edits in this dialog from changing the caller's custom fields.
                Model.CustomFields = customFieldValues.Select(x => x.DeepClone()).ToList();
            }
        }

        else
        {
            // The short load is used here as well as in SaveInternal, which reloads the item
            // before copying fields onto it.
            Model = await _itemService.GetItemById((long)Id, OrderLoadType.Short);
            // Item settings are stored separately from the item and are loaded by the item's id.
            ItemSettingsDto itemSettingsDto = await _itemGroupService.LoadItemSettingsAsync((long)Model.Id);
            DontUpdatePriceAutomatically = itemSettingsDto.DontUpdatePriceAutomatically;
            ShowInventoriesInfo = Model.Type.IsIn(ItemType.Item, ItemType.AssemblyItem);
        }

        // This only runs when the item has an assigned vendor and none was selected; the selection
        // is set to the matching row from a name search, or stays null if that search does not
        // return it.
        if (Model.AssignedVendor is not null && SelectedVendor is null)
        {
            // The search is by vendor name with the standard page size, and the match is then made
            // by vendor id.
            var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(new NameFilter
            {
                Name = Model.AssignedVendor.VendorName,
                Take = DataConstants.Take
            }));
            SelectedVendor = vendors.FirstOrDefault(x => x.Id == Model.AssignedVendor.VendorId);
            RaisePropertyChanged(() => SelectedVendor);
        }

        if (Model.Department is not null)
        {
            // A new instance with id, name and extended name is assigned, so the selection does
            // not share the model's department object.
            SelectedDepartment = new NameDescriptionDto() { Id = Model.Department.Id, Name = Model.Department.Name, ExtendedName = Model.Department.ExtendedName };
            RaisePropertyChanged(() => SelectedDepartment);
        }

        if (!canReturnWithoutInitialize)
        {
            // Runs only when no vendor came from the init model; otherwise the preferred flag from
            // the caller is kept.
            IsPreferredVendor = Model?.AssignedVendor?.Preferred ?? false;
            RaisePropertyChanged(() => IsPreferredVendor);
        }

        if (!string.IsNullOrEmpty(Model.Name))
        {
            // An existing or prefilled name is checked at once, so a duplicate shows as an error
            // as soon as the dialog opens.
            await ValidateNameAsync(Model.Name);
        }

        // The upload view model is pointed at this item and its current image; ImageIdChanged then
        // writes any new image id back to the model.
        UploadImageViewModel.SourceId = Model.Id;
        UploadImageViewModel.SourceType = StorageSourceType.Item;
        UploadImageViewModel.ImageId = ImageId;
        UploadImageViewModel.ShowDeleteButton = true;
        UploadImageViewModel.ImageIdChanged += ImageIdChanged;
        await UploadImageViewModel.Initialize();

        // The full class, brand and category lists are loaded here; only departments are left to
        // the search.
        var items = await _itemClassService.GetAllShort();
        ItemClasses = new ObservableCollection<NameDescriptionDto>(items);

        Departments = new();

        var brands = await _brandService.GetAll();
        Brands = new ObservableCollection<BrandDto>(brands);

        var categories = await _categoryService.GetAllShort(false);
        Categories = new ObservableCollection<NameDescriptionDto>(categories);

        // The warehouse count decides whether store-specific price rows and a user default store
        // are used at all.
        var wareHouses = await _warehouseService.GetAll(true);
        // The "All" row stands in for the default warehouse when there is only one warehouse or
        // when the user's default store is ignored.
        ShowPriceWarehouses = wareHouses.Count > 1;
        // e.g. with three warehouses and the user store not ignored, the user's default is used;
        // with one warehouse, or when the service gives no default, the id-less "All" entry is
        // used.
        var defaultWarehouse = settings.IgnoreDefaultUserStore || !ShowPriceWarehouses ? null : await _warehouseService.GetDefaultByUserOrEmpty();
        // The backing fields are written directly and the changes are raised by hand, because
        // InventoryWarehouse has no setter.
        _warehouse = defaultWarehouse ?? PriceWarehouses.First();
        RaisePropertyChanged(() => Warehouse);
        _inventoryWarehouse = defaultWarehouse ?? PriceWarehouses.First();
        RaisePropertyChanged(() => InventoryWarehouse);

        // Order matters: the global prices must be applied to the model before the view models are
        // built from it, and store rows can only be linked once the filtered view exists.
        ApplyGlobalPriceLevels(initItemModel);
        // Builds the price row view models from Model.ItemPriceLevels and attaches the filtered
        // view that the next call relies on.
        await LoadPriceLevels();
        LinkStorePriceLevelsToGlobalRows();
        // Barcodes must exist before CheckRequiredSkuBarcode, which picks or adds the SKU row from
        // this list.
        LoadBarcodes(settings);
        CheckRequiredSkuBarcode();
        SelectedInventoryUnitOfMeasure = Model.InventoryUnitOfMeasure;
        // The whole form is validated once all values are in place, and errors and command states
        // are raised so the view shows them at once.
        Validate();
        RaiseErrorsChanged();
        RaiseCanExecuteChanged();
        // Cost can only be edited on a new, non-group item.
        CanChangeCost = Type != ItemType.Group && Model.Id is null;

        if (Model.Id is not null)
        {
            // Stock totals exist only for a saved item, since the request needs the item id.
            await UpdateTransactionsTotalsInfoAsync();
        }

        if (initItemModel is not null)
        {
            // The list cost from the init model replaces the loaded value, even when the init
            // model's value is null.
            ListCost = initItemModel.ListCost;
            RaisePropertyChanged(() => ListCost);
        }

        Wait(false);
        return true;
    }

    protected override bool CanSave(BaseChildControl window)
    {
        // Save is disabled while a save is already running or while any barcode or price row has
        // errors; null collections mean the dialog has not finished initializing.
        if (!_commandExecutionManager.CheckCommandCanExecute("SaveCommand") || Barcodes is null || Barcodes.Any(x => x.HasErrors) || ItemPriceLevels is null || ItemPriceLevels.Any(x => x.HasErrors))
        {
            // A null Barcodes or ItemPriceLevels list also returns false here, so the checks in
            // the base class never see a half-built dialog.
            return false;
        }

        return base.CanSave(window);
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        if (!_commandExecutionManager.CheckCommandCanExecute("SaveCommand"))
        {
            // A second request that arrives while a save is running returns at once without
            // saving.
            return false;
        }

        // The command is marked running around the save so that CanSave and a second click both
        // see it as busy and cannot start a parallel save.
        _commandExecutionManager.SetCommandRunning("SaveCommand");
        // Left unset until SaveInternal returns; the finally block runs before isSaved is read.
        bool isSaved;
        try
        {
            isSaved = await SaveInternal();
        }
        finally
        {
            // SaveInternal may return early before it clears the busy indicator, so it is cleared here
            // on every path.
            Wait(false);
            _commandExecutionManager.SetCommandFinished("SaveCommand");
        }
        // On failure the window stays open so the user can fix the problem and try again.
        if (!isSaved)
        {
            return false;
        }

        // The window closes as not cancelled, and the caller receives the model, whose Id was set
        // from the save result.
        _navigationExplorer.CloseWindow(window, new CloseParameter
        {
            IsCancel = false,
            Result = Model
        });
        return true;
    }

    protected override void DestroyInternal()
    {
        // The base teardown runs first, then the image child is detached and destroyed.
        base.DestroyInternal();
        // The image handler is unsubscribed before the child is destroyed, so it cannot call back
        // into a torn-down dialog.
        if (UploadImageViewModel is not null)
        {
            UploadImageViewModel.ImageIdChanged -= ImageIdChanged;
            UploadImageViewModel.Destroy();
            UploadImageViewModel = null;
        }
    }

    #endregion

    #region Save

    private async Task<bool> SaveInternal()
    {
        // Saving is refused unless every default ledger account needed by the item type exists:
        // Item needs sales income, other costs of sales and inventory/service; Service needs the
        // first two; OtherCharge needs only sales income.
        var missingDefaultAccounts = true;
        // One request fetches all three default account types; each is then picked out by its
        // DefaultForType.
        var account = await _accountService.SearchByDefaultTypes(new List<DefaultChartOfAccountTypes>()
            { DefaultChartOfAccountTypes.SalesIncome, DefaultChartOfAccountTypes.OtherCostsOfSales, DefaultChartOfAccountTypes.InventoryService });
        if (account is not null)
        {
            var salesIncome = account.FirstOrDefault(x => x.DefaultForType == DefaultChartOfAccountTypes.SalesIncome);
            var otherCostOfSales = account.FirstOrDefault(x => x.DefaultForType == DefaultChartOfAccountTypes.OtherCostsOfSales);
            var cost = account.FirstOrDefault(x => x.DefaultForType == DefaultChartOfAccountTypes.InventoryService);
            // Any type not listed here, such as Group, Assembly or SalesTax, never clears the flag
            // and so can never be saved through this dialog.
            switch (Type)
            {
                // e.g. a Service with sales income and other costs of sales but no inventory
                // account passes, while an Item in the same case is refused.
                case ItemType.Item:
                    if (salesIncome is not null && otherCostOfSales is not null && cost is not null)
                    {
                        missingDefaultAccounts = false;
                    }
                    break;
                case ItemType.Service:
                    if (salesIncome is not null && otherCostOfSales is not null)
                    {
                        missingDefaultAccounts = false;
                    }
                    break;
                case ItemType.OtherChargeItem:
                    if (salesIncome is not null)
                    {
                        missingDefaultAccounts = false;
                    }
                    break;
            }
        }
        if (missingDefaultAccounts)
        {
            // The warning is shown and the save stops before the busy indicator is turned on.
            _messageDialog.Show(Resources.Dictionary.m_PleaseSelectDefaultCoaForTypes, MessageType.Warning);
            return false;
        }
        // Wait is turned on only after the account check, and Save's finally block turns it off
        // again.
        Wait(true);
        // Existing items are reloaded from the server and only the fields below are copied onto
        // them, so fields this dialog does not show keep their stored values.
        var itemUpdate = Model.Id is null ? new ItemDto() : await _itemService.GetItemById((long)Model.Id, OrderLoadType.Short);
        // A new item has no stored tax code to keep, so one is set here before the shared
        // assignments below.
        if (Model.Id is null)
        {
            // For a new item a taxable code is fetched first, but the assignment of
            // SelectedTaxCode further down replaces it.
            itemUpdate.TaxCode = await _taxCodeService.GetFirstTaxable();
            itemUpdate.TaxCodeId = Model.TaxCode?.Id;
        }
        // These fields always come from the dialog and overwrite the reloaded values.
        itemUpdate.Name = Name;
        itemUpdate.Description = Description;
        itemUpdate.SecondaryDescription = SecondaryDescription;
        itemUpdate.Type = Type;
        itemUpdate.ListCost = ListCost;
        itemUpdate.ItemCost = ItemCost;
        itemUpdate.AvgCost = AvgCost;
        itemUpdate.ImageId = ImageId;
        itemUpdate.ExternalImageLink = Model.ExternalImageLink;
        itemUpdate.ManufacturerPartNumber = ManufacturerPartNumber;
        // ToList gives the item being sent its own list instances, separate from the lists the
        // dialog is bound to.
        itemUpdate.Brands = SelectedBrands?.ToList();
        itemUpdate.Categories = SelectedCategories?.ToList();
        itemUpdate.ItemClasses = SelectedItemClasses?.ToList();
        itemUpdate.Department = SelectedDepartment;
        itemUpdate.DepartmentId = SelectedDepartment?.Id;
        itemUpdate.TaxCode = SelectedTaxCode;
        itemUpdate.TaxCodeId = SelectedTaxCode?.Id;
        itemUpdate.Orderable = Orderable;
        itemUpdate.IsInactive = IsInactive;
        itemUpdate.ReplaceOnSyncItemId = Model.ReplaceOnSyncItemId;
        // Account links, CBM rules and custom values are passed through from the loaded model
        // unchanged.
        itemUpdate.AssetChartOfAccountId = Model.AssetChartOfAccountId;
        itemUpdate.AssetChartOfAccount = Model.AssetChartOfAccount;
        itemUpdate.SoldChartOfAccountId = Model.SoldChartOfAccountId;
        itemUpdate.SoldChartOfAccount = Model.SoldChartOfAccount;
        itemUpdate.IncomeChartOfAccountId = Model.IncomeChartOfAccountId;
        itemUpdate.IncomeChartOfAccount = Model.IncomeChartOfAccount;
        itemUpdate.CartonCBMRules = Model.CartonCBMRules;
        itemUpdate.CustomFields = Model.CustomFields;
        itemUpdate.CustomDictionaries = Model.CustomDictionaries;
        // Store rows that were never filled in are dropped; every global row (no warehouse) is
        // always sent.
        var priceLevels = ItemPriceLevels.Where(x => x.WarehouseId == null || !x.IsEmptyItem).Select(x => x.GetModel()).ToList();
        // e.g. a store row for price level B that the user never filled in is not sent, but an
        // empty global row for B is.
        LinkedItemVendorModel vendorModel = null;
        // A vendor link is sent only for a selected vendor with an id; Preferred is set only when
        // true and otherwise keeps the model's default.
        if (SelectedVendor is { Id: { } })
        {
            vendorModel = new LinkedItemVendorModel
            {
                VendorId = (long)SelectedVendor.Id
            };
            if (IsPreferredVendor)
            {
                vendorModel.Preferred = true;
            }
        }

        // New or changed barcode rows with text are collected, and each is stamped with the
        // current item id.
        var barcodes = GetBarcodesToSave();
        // Only barcodes that already had a server id are queued for removal (see RemoveBarcode),
        // so the null-forgiving cast holds.
        var barecodesForDelete = BarcodesForRemove.Select(x => (long)x.Id!).ToList();
        var settings = new ItemSettingsDto();
        // Settings are only overridden when a value was supplied; a missing value leaves the
        // ItemSettingsDto default in place.
        if (_syncToQb.HasValue)
        {
            // The sync flag from the init model becomes the CreateInOtherSystems setting.
            settings.CreateInOtherSystems = (bool)_syncToQb;
        }
        if (Model.CreatePoRequest.HasValue)
        {
            settings.CanCreatePoRequest = (bool)Model.CreatePoRequest;
        }
        if (Model.SyncAs.HasValue)
        {
            settings.SyncAs = (ItemSyncRuleType)Model.SyncAs;
        }
        // Item, price rows, vendor link, barcode deletions, barcodes, archive id and settings are
        // all sent in one call; the last argument is true only when an archive id exists and the
        // model has at least one carton CBM rule.
        var result = await _itemService.SaveShort(
            itemUpdate,
            priceLevels,
            vendorModel,
            barecodesForDelete,
            barcodes, 
            _archiveItemId, 
            settings,_archiveItemId is not null && Model?.CartonCBMRules?.Count > 0);
        // Save reports success even when the service returns null; in that case Model.Id becomes
        // null, which SetupItem treats as failure.
        Model.Id = result?.Id;
        // Other views are asked to reload, so lists that show items pick up the new or changed
        // one.
        NavigationManager.ReloadData(this);
        Wait(false);
        return true;
    }

    #endregion

    #region Methods

    /// <summary>
    /// The property setter cannot await, so the checks below run after the value has already
    /// changed and roll it back by setting IsInactive to false.
    /// </summary>
    private async void SetIsInactive(bool value)
    {
        // The server checks only apply to an item that is already saved, and only when the item is
        // being deactivated.
        var isSetted = SetProperty(() => IsInactive, () => Model.IsInactive, Model, value, false, false);
        // Only a change that actually happened and turns the item inactive is checked; turning it
        // back to active skips all checks.
        if (isSetted && value)
        {
            if (Id is not null)
            {
                // When the server says dependent items cannot be deactivated, an error is shown
                // and the flag is reset through the setter, which calls this method again with
                // false and so skips the checks.
                var result = await _itemService.CanDeactivateChildren((long)Id);
                if (!result.IsCanDisactivate)
                {
                    _messageDialog.Show(Resources.Dictionary.m_isCanChildinActive, MessageType.Error);
                    IsInactive = false;
                }

                // This check runs even when the previous one has already rolled back, so both
                // errors can be shown one after the other.
                var isItemPartBillOfMaterials = await _itemGroupService.IsItemPartBillOfMaterials((long)Id);
                if (isItemPartBillOfMaterials)
                {
                    _messageDialog.Show(Resources.Dictionary.m_itemUsedInBillOfMaterials, MessageType.Error);
                    IsInactive = false;
                }
            }

            // Model.IsInactive is checked again because a server check above may already have
            // rolled the change back.
            if (OnHand is not null && OnHand != 0 && Model.IsInactive && Model.Type != ItemType.Group)
            {
                // e.g. an Item with OnHand 3 cannot be made inactive, but a Group with stock can,
                // and OnHand of 0 or null passes.
                _messageDialog.Show(Resources.Dictionary.m_itemOnHandNeedToBeZero, MessageType.Error);
                IsInactive = false;
            }
        }
    }

    public void SelectPriceLevel(ItemPriceLevelViewModel priceLevel)
    {
    }

    public void RemoveBarcode(ItemBarcodeEditViewModel item)
    {
        // Unsaved rows are just dropped; saved ones are remembered so that Save can delete them on
        // the server.
        if (item.Model.Id is not null)
        {
            // The model is queued rather than deleted at once, so nothing changes on the server
            // until Save.
            BarcodesForRemove.Add(item.Model);
        }

        // The row is removed from the list straight away, and command states are refreshed because
        // an erroring row may have gone.
        Barcodes.Remove(item);
        RaiseCanExecuteChanged();
    }

    #endregion

    #region Command handlers

    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        // The paging filter is turned into a name filter for the vendor search.
        var items = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));
        if (filter.Skip == 0)
        {
            // A first-page search replaces the list, so old results do not mix with the new search
            // text.
            Vendors = new ObservableRangeCollection<VendorListDto>(items);
        }
        else
        {
            Vendors.AddRange(items);
        }

        return items.Any();
    }

    /// <summary>
    /// Opens the vendor editor with the typed name; a cancelled dialog leaves the list and the
    /// selection unchanged. A new vendor is put first and selected.
    /// </summary>
    private void AddNewVendor(string vendorName)
    {
        // Id is cleared so no earlier id is handed to the vendor editor, and the typed name goes
        // in "AddNewSearch".
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = vendorName;

        // GetOutputResult gives null when the editor returns no vendor, and the pattern then ends
        // the method.
        if (_navigationExplorer.ShowVendorEditDialog().GetOutputResult<OMS.Domain.Models.Vendor.VendorModel>() is not { } vendor)
        {
            return;
        }

        // Only the id and display name of the new vendor are copied into the list row.
        var itemToAdd = new VendorListDto
        {
            Id = vendor.Id,
            Name = vendor.DisplayName
        };

        Vendors.Insert(0, itemToAdd);
        SelectedVendor = itemToAdd;
    }

    /// <summary>
    /// Only selling prices that were supplied are written, and only onto the global rows of levels
    /// A to C.
    /// </summary>
    private void ApplyGlobalPriceLevels(InitNewItemModel archiveItemModel)
    {
        // Nothing happens when the model has no price rows or no init model was passed in.
        if (Model?.ItemPriceLevels == null || archiveItemModel == null)
        {
            return;
        }

        // Each level is handled on its own, so e.g. supplying only a price of 12 for level B
        // leaves A and C unchanged.
        ApplyGlobalPriceLevel(PriceLevelType.PriceLevelA, archiveItemModel.PriceLevelA);
        ApplyGlobalPriceLevel(PriceLevelType.PriceLevelB, archiveItemModel.PriceLevelB);
        ApplyGlobalPriceLevel(PriceLevelType.PriceLevelC, archiveItemModel.PriceLevelC);
    }

    private void ApplyGlobalPriceLevel(PriceLevelType priceLevelType, decimal? sellingPrice)
    {
        if (sellingPrice is null)
        {
            return;
        }

        // The global row is the one with no warehouse; if the model has no such row for the level,
        // the price is dropped.
        var globalPriceLevel = Model.ItemPriceLevels.FirstOrDefault(x => x.PriceLevelType == priceLevelType && x.WarehouseId is null);
        if (globalPriceLevel is not null)
        {
            globalPriceLevel.SellingPrice = sellingPrice;
        }
    }

    private void LinkStorePriceLevelsToGlobalRows()
    {
        // Global rows are taken from the full collection, so hidden global rows can still act as
        // parents.
        var globalPriceLevels = ItemPriceLevels.Where(x => x.WarehouseId is null).ToList();

        ItemPriceLevelsView.Refresh();

        // The view is refreshed first so that only visible unsaved store rows get linked to the
        // global row of the same level type.
        var storePriceLevels = ItemPriceLevelsView.OfType<ItemPriceLevelViewModel>()
            .Where(x => x.Id is null && x.WarehouseId is not null)
            .ToList();

        // Only rows without a server id are linked; saved store rows keep whatever parent they
        // already have.
        foreach (var storePriceLevel in storePriceLevels)
        {
            // The parent is null when no global row of the same level type exists.
            storePriceLevel.ParentItemPriceLevelViewModel = globalPriceLevels.FirstOrDefault(x => x.PriceLevelType == storePriceLevel.PriceLevelType);
            // The row raises its tag properties again now that its parent has changed.
            storePriceLevel.RaiseTags();
        }
    }

    private async Task LoadPriceLevels()
    {
        // A missing form-builder setting counts as not required.
        var requirePriceLevelA = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelA?.IsRequired ?? false;
        var requirePriceLevelB = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelB?.IsRequired ?? false;
        var requirePriceLevelC = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelC?.IsRequired ?? false;

        var vmList = new List<ItemPriceLevelViewModel>();

        // Rows are built one at a time in model order, and each is initialized before it is
        // mapped.
        foreach (var item in Model.ItemPriceLevels)
        {
            var requireByFormBuilder = false;
            // Only levels A to C can be made required by the form builder; every other level type
            // stays not required.
            switch (item.PriceLevelType)
            {
                case PriceLevelType.PriceLevelA:
                    requireByFormBuilder = requirePriceLevelA;
                    break;
                case PriceLevelType.PriceLevelB:
                    requireByFormBuilder = requirePriceLevelB;
                    break;
                case PriceLevelType.PriceLevelC:
                    requireByFormBuilder = requirePriceLevelC;
                    break;
            }

            // Each row gets its own view model from the dependency container, with this view model
            // as its parent.
            var itemPriceLevel = DependencyLocatorBase.DependencyContainer.Resolve<ItemPriceLevelViewModel>();
            itemPriceLevel.ParentViewModel = this;
            await itemPriceLevel.Initialize();
            itemPriceLevel.Map(item, requireByFormBuilder);
            // The selling price is checked right after mapping, so an invalid loaded price shows
            // as an error at once.
            itemPriceLevel.CheckSellingPriceIsValid();
            vmList.Add(itemPriceLevel);
        }

        ItemPriceLevels = new ObservableRangeCollection<ItemPriceLevelViewModel>(vmList);
        // The filter is set on the default view, so every control bound to the default view of
        // ItemPriceLevels sees the same filtered rows.
        ItemPriceLevelsView = CollectionViewSource.GetDefaultView(ItemPriceLevels);
        ItemPriceLevelsView.Filter = Filter;
    }

    private async Task<bool> SearchDepartmentsByName(SearchFilterModel filter)
    {
        // Only the search text and paging values are copied into the new filter; any other
        // settings on the incoming filter are not passed to the department search.
        SearchFilterModel newFilter = new SearchFilterModel()
        {
            Search = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take
        };
        var items = await _departmentService.Search(newFilter);
        if (filter.Skip == 0)
        {
            // A first-page search replaces the department list; later pages are appended.
            Departments = new ObservableRangeCollection<NameDto>(items);
        }
        else
        {
            Departments.AddRange(items);
        }

        return items.Any();
    }

    private void AddNewItemClass(string name)
    {
        // Typed search text is handed to the child dialog through ViewParams["AddNewSearch"] so it
        // can prefill the new record.
        ViewParams["Id"] = null;
        // These keys are written before the child dialog opens and are not cleared afterwards.
        ViewParams["AddNewSearch"] = name;
        var newItemClass = _navigationExplorer.ShowItemClassEditDialog().GetOutputResult<NameDescriptionDto>();
        if (newItemClass is not null)
        {
            var item = new NameDescriptionDto()
            {
                Id = newItemClass.Id,
                Name = newItemClass.Name
            };
            // The new class is put first in the list but is not added to SelectedItemClasses.
            ItemClasses.Insert(0, item);
        }
    }

    private void AddNewDepartment(string departmentName)
    {
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = departmentName;
        // The department editor's result is reduced to id and name before being listed.
        var result = _navigationExplorer.ShowDepartmentEditDialog().GetOutputResult<DepartmentDto>();
        if (result is not null)
        {
            var department = new NameDto()
            {
                Id = result.Id,
                Name = result.Name
            };
            Departments.Insert(0, department);
            // Unlike classes, brands and categories, a new department is also selected at once.
            SelectedDepartment = department;
        }
    }

    private void AddNewBrand(string name)
    {
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = name;
        var newItemClass = _navigationExplorer.ShowBrandEditDialog().GetOutputResult<BrandDto>();
        if (newItemClass is not null)
        {
            // The brand returned by the editor is inserted as it is, without copying.
            Brands?.Insert(0, newItemClass);
        }
    }

    private void AddNewCategory(string name)
    {
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = name;
        var newItemClass = _navigationExplorer.ShowCategoryEditDialog().GetOutputResult<CategoryDto>();
        if (newItemClass is not null)
        {
            // A category without an id is not listed, even if the editor returned one.
            if (newItemClass.Id.HasValue)
            {
                var category = new NameDescriptionDto()
                {
                    Id = newItemClass.Id,
                    Name = newItemClass.Name
                };
                Categories?.Insert(0, category);
            }
        }
    }

    private async Task<bool> SearchPricesWarehouses(SearchFilterModel filter)
    {
        // Warehouses are searched by name through the paging filter.
        var items = await _warehouseService.SearchByName(filter.GetNameFilter(), false);
        if (filter.Skip == 0)
        {
            // A search from the first page rebuilds the list and puts the "All" entry back at the
            // top; later pages are appended.
            PriceWarehouses = new() { new() { Name = "All" } };
            // The search results follow the "All" entry, so the first page always has one extra
            // row.
            PriceWarehouses.AddRange(items);
        }
        else
        {
            PriceWarehouses.AddRange(items);
        }

        return items.Any();
    }

    private bool Filter(object obj)
    {
        // Anything that is not a price row view model is hidden.
        if (obj is not ItemPriceLevelViewModel item)
        {
            return false;
        }
        
        // Price levels A to C are shown only when the form settings explicitly display them;
        // missing settings hide them.
        if (item.PriceLevelType == PriceLevelType.PriceLevelA &&
            _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelA?.DisplayOnUi != true)
        {
            // e.g. with PriceLevelA.DisplayOnUi false or missing, both the global and the store
            // rows of level A are hidden.
            return false;
        }
        
        if (item.PriceLevelType == PriceLevelType.PriceLevelB &&
            _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelB?.DisplayOnUi != true)
        {
            return false;
        }
        
        if (item.PriceLevelType == PriceLevelType.PriceLevelC &&
            _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.PriceLevelC?.DisplayOnUi != true)
        {
            return false;
        }

        // Only the rows for the selected price warehouse are shown; the "All" entry has no id, so
        // it matches the global rows, whose WarehouseId is null.
        return item.WarehouseId == Warehouse?.Id;
    }

    private async Task ValidateNameAsync(string value)
    {
        // The server is told the current id so that the item does not clash with its own name.
        IsNameUnique = await _itemService.IsNameUniqueAsync(value, Model.Id);
        // Only the Name property is revalidated, using the new IsNameUnique.
        Validate(() => Name);
    }

    private ItemBarcodeEditViewModel AddBarcode()
    {
        // The row is created through the dependency container and linked to this owner before its
        // model is set.
        var barsodeVm = DependencyLocatorBase.DependencyContainer.Resolve<ItemBarcodeEditViewModel>();
        barsodeVm.ParentViewModel = this;
        // Initialize is started without being awaited, and the model is assigned right after.
        barsodeVm.Initialize().Forget();
        // The row is tied to the current id, which is null for a new item, and is marked to be
        // created in other systems.
        barsodeVm.Model = new ItemBarcodeDto { ItemId = Id, CreateInOtherSystems = true };
        // The new row is added to the end of the list, after any existing or blank rows.
        Barcodes.Add(barsodeVm);
        return barsodeVm;
    }

    private IList<ItemBarcodeDto> GetBarcodesToSave()
    {
        // Only new or changed rows with some barcode text are sent, and each is stamped with the
        // item's current id.
        return Barcodes
            .Where(x => x.Model.Id is null || x.IsDirty)
            .Where(x => !string.IsNullOrEmpty(x.Barcode))
            .Select(x =>
            {
                // The item id is written onto the row's own model, so the rows shown in the dialog
                // are changed as well.
                x.Model.ItemId = Model.Id;
                return x.Model;
            })
            .ToList();
    }

    private void LoadBarcodes(CompanySettingsDto settings)
    {
        var list = new List<ItemBarcodeEditViewModel>();
        if (Model.Id is not null)
        {
            // Each stored barcode keeps its own model, id included, so later edits mark the row
            // dirty rather than new.
            foreach (var barcode in Model.ItemBarcodes)
            {
                var barsodeVm = DependencyLocatorBase.DependencyContainer.Resolve<ItemBarcodeEditViewModel>();
                barsodeVm.ParentViewModel = this;
                barsodeVm.Initialize().Forget();
                barsodeVm.Model = barcode;
                list.Add(barsodeVm);
            }

            // Existing items are padded with empty rows up to five; when there are already five or
            // more barcodes, no rows are added.
            for (var i = 0; i < 5 - Model.ItemBarcodes.Count; i++)
            {
                // e.g. with two stored barcodes three blank rows are added, making five; with
                // seven none are added.
                var barsodeVm = DependencyLocatorBase.DependencyContainer.Resolve<ItemBarcodeEditViewModel>();
                barsodeVm.ParentViewModel = this;
                barsodeVm.Model = new ItemBarcodeDto { ItemId = Model.Id, CreateInOtherSystems = true };
                barsodeVm.Initialize().Forget();
                list.Add(barsodeVm);
            }

            Barcodes = new ObservableRangeCollection<ItemBarcodeEditViewModel>(list);
            foreach (var barcode in Barcodes)
            {
                // Rows of an existing item are validated at once, so bad stored barcodes show
                // errors when the dialog opens.
                barcode.Validate();
                barcode.RaiseErrorsChanged();
            }

            return;
        }

        // Barcodes prefilled on a new item are copied without their ids, so they are saved as new
        // records.
        if (Model.ItemBarcodes?.Count > 0)
        {
            // The copy keeps text, SKU flag, quantity and default flag.
            foreach (var barcode in Model.ItemBarcodes)
            {
                var barsodeVm = DependencyLocatorBase.DependencyContainer.Resolve<ItemBarcodeEditViewModel>();
                barsodeVm.ParentViewModel = this;
                barsodeVm.Model = new ItemBarcodeDto
                {
                    ItemId = Model.Id,
                    Barcode = barcode.Barcode,
                    IsSku = barcode.IsSku,
                    Qty = barcode.Qty,
                    IsDefault = barcode.IsDefault
                };
                barsodeVm.Initialize().Forget();
                list.Add(barsodeVm);
            }


            // Prefilled barcodes are used as they are, with no blank rows added.
            Barcodes = new ObservableRangeCollection<ItemBarcodeEditViewModel>(list);
            return;
        }

        // For a new item with no barcodes, an optional SKU row holding the item name comes first,
        // followed by four blank rows.
        if (settings.GenerateBarcodeByItemName)
        {
            // With this setting on, the first row is a SKU row holding the current name.
            var barsodeVm = DependencyLocatorBase.DependencyContainer.Resolve<ItemBarcodeEditViewModel>();
            barsodeVm.ParentViewModel = this;
            barsodeVm.Model = new ItemBarcodeDto { ItemId = Id, Barcode = Name, IsSku = true };
            barsodeVm.Initialize().Forget();
            list.Add(barsodeVm);
        }

        if (settings.AutoGenerateSKUNumber && Model.ItemBarcodes?.FirstOrDefault() is not null)
        {
            var barsodeVm = DependencyLocatorBase.DependencyContainer.Resolve<ItemBarcodeEditViewModel>();
            barsodeVm.ParentViewModel = this;
            barsodeVm.Model = Model.ItemBarcodes?.FirstOrDefault();
            barsodeVm.IsSku = true;
            barsodeVm.Initialize().Forget();
            list.Add(barsodeVm);
        }

        // Four blank rows follow, each marked to be created in other systems.
        for (var i = 0; i < 4; i++)
        {
            var barsodeVm = DependencyLocatorBase.DependencyContainer.Resolve<ItemBarcodeEditViewModel>();
            barsodeVm.ParentViewModel = this;
            barsodeVm.Model = new ItemBarcodeDto { ItemId = Model.Id, CreateInOtherSystems = true };
            barsodeVm.Initialize().Forget();
            list.Add(barsodeVm);
        }

        // For a new item without prefilled barcodes the list holds four or five rows, depending on
        // the name setting.
        Barcodes = new ObservableRangeCollection<ItemBarcodeEditViewModel>(list);
    }

    /// <summary>
    /// The dialog closes as cancelled even after a successful save, and the full item editor then
    /// opens using the id placed in ViewParams.
    /// </summary>
    private async Task<bool> SetupItem(BaseChildControl window)
    {
        // Stops when the account check refuses the save.
        if (!await SaveInternal())
        {
            return false;
        }

        // A save whose service result had no id leaves Model.Id null, and this step then reports
        // failure.
        if (Model.Id is null)
        {
            return false;
        }

        // Both keys are set, so the item editor opened next can find the saved item under either
        // name.
        ViewParams["Id"] = Model.Id;
        ViewParams["ItemId"] = Model.Id;
        _navigationExplorer.CloseWindow(window, new CloseParameter
        {
            IsCancel = true,
            Result = Model
        });
        // The full item editor opens after this window has been closed.
        _navigationExplorer.ShowItemEdit();
        return true;
    }

    private void ImageIdChanged(object sender, long? e)
    {
        // Only the model is updated; no property change is raised for ImageId.
        Model.ImageId = e;
    }

    private async Task<bool> SearchTaxCodesByName(SearchFilterModel filter)
    {
        // The whole name search is loaded and paged on the client; e.g. Skip 20 and Take 20 keep
        // results 21 to 40.
        var items = (await _taxCodeService.Search(filter.Search)).Skip((int)filter.Skip).Take((int)filter.Take).ToList();
        if (filter.Skip == 0)
        {
            // A first page replaces the list; later pages are appended.
            TaxCodes = new ObservableRangeCollection<TaxCodeDto>(items);
        }
        else
        {
            TaxCodes.AddRange(items);
        }

        return items.Any();
    }

    private void CheckPercentHeader(CompanySettingsDto settings)
    {
        // Without settings the header and the markup mode stay as they were.
        if (settings == null)
        {
            return;
        }

        // The header label and the percent mode both follow the company's markup-or-margin
        // setting.
        PercentHeader = settings.UseMarkupForSellingPrice ? Resources.Dictionary.m_Markup : Resources.Dictionary.m_Margin;
        // IsMarkupMode is true for markup pricing and false for margin pricing.
        IsMarkupMode = settings.UseMarkupForSellingPrice;
        RaisePropertyChanged(() => IsMarkupMode);
        RaisePropertyChanged(() => PercentHeader);
    }

    private async Task UpdateTransactionsTotalsInfoAsync(bool showLoader = false)
    {
        // InitializeInternal calls this without the loader because it already shows its own busy
        // indicator.
        if (showLoader)
        {
            Wait(true);
        }

        try
        {
            // The locations request starts before the totals request and is awaited only after it,
            // so both calls run at the same time.
            var updateLocationsInfoTask = UpdateLocationsInfoAsync();
            // Totals are loaded for the inventory warehouse and unit; null ids are passed through
            // when none is selected.
            var itemTransactionsInfo = await _itemService.LoadItemTransactionsInfoAsync((long)Model.Id, InventoryWarehouse?.Id, SelectedInventoryUnitOfMeasure?.Id);
            if (itemTransactionsInfo is not null)
            {
                InStock = itemTransactionsInfo.QtyOnHand;
                AllocatedQty = itemTransactionsInfo.Allocated;
                AvailableQty = itemTransactionsInfo.Available;
                InTransit = itemTransactionsInfo.InTransit;
                IncomingPO = itemTransactionsInfo.IncomingPO;
                Last30DaysSold = itemTransactionsInfo.Last30DaysSold;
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

    private async Task UpdateLocationsInfoAsync()
    {
        // Shelf stock rows are requested for this one item, filtered by inventory warehouse and
        // unit.
        var results = await _itemService.LoadStockPackingInfo(new[] { (long)Model.Id }, InventoryWarehouse?.Id, ItemStockInfoType.Shelf, SelectedInventoryUnitOfMeasure?.Id, false);
        var itemInfo = new List<ItemLocationsInfoDto>();
        // Rows are grouped by warehouse and location, and the groups are ordered by warehouse and
        // then location for display.
        foreach (var item in results.GroupBy(x => new { x.Warehouse, x.Location }).OrderBy(x => x.Key.Warehouse).ThenBy(x => x.Key.Location).ToList())
        {
            // Per group, the orders, lots, cases and damage grades of all its rows are gathered
            // and then reduced to distinct values.
            var orders = new List<NameDto>();
            var lots = new List<NameDto>();
            var cases = new List<NameDto>();
            var gradeOfDamageAr = new List<string>();
            foreach (var row in item.ToList())
            {
                orders.Add(new NameDto
                {
                    Id = row.Id,
                    Name = row.Name,
                    BusinessObjectType = row.BusinessObjectType
                });
                if (!string.IsNullOrEmpty(row.Lot))
                {
                    lots.Add(new NameDto
                    {
                        Name = row.Lot
                    });
                }

                if (!string.IsNullOrEmpty(row.Case))
                {
                    cases.Add(new NameDto
                    {
                        Name = row.Case
                    });
                }

                if (row.GradeOfDamage is not null)
                {
                    gradeOfDamageAr.AddRange(row.GradeOfDamage);
                }
            }

            // A group whose quantities sum to zero divides by 1 instead, so AvgCost becomes the
            // raw sum of Qty * ItemCost rather than throwing; e.g. rows of +2 at 5 and -2 at 5
            // give 10 - 10 = 0 / 1 = 0.
            var qty = item.Sum(x => x.Qty);
            // For a nonzero sum the average is weighted by quantity; e.g. rows of 2 at 5 and 3 at
            // 10 give (10 + 30) / 5 = 8.
            if (qty == 0)
            {
                qty = 1;
            }

            // Orders are kept distinct by id, lots and cases by name, and damage grades are joined
            // with commas after removing duplicates.
            var itemLocationDto = new ItemLocationsInfoDto
            {
                Orders = orders.DistinctBy(x => x.Id).ToList(),
                Warehouse = item.Key.Warehouse,
                Location = item.Key.Location,
                Qty = item.Sum(x => x.Qty),
                Lots = lots.DistinctBy(x => x.Name).ToList(),
                Cases = cases.DistinctBy(x => x.Name).ToList(),
                AvgCost = item.Sum(x => x.Qty * x.ItemCost) / qty,
                HasDamaged = item.Any(x => x.HasDamaged),
                DamagedQty = item.Sum(x => x.DamagedQty),
                GradeOfDamageStr = string.Join(",", gradeOfDamageAr.Distinct().ToArray())
            };
            // LandedCost stays unset when no row carries one, so "no landed cost" stays distinct
            // from a landed cost of zero.
            if (item.Count(x => x.LandedCost is not null) > 0)
            {
                // e.g. rows with landed costs of 1.5 and 2 and one with none give a group landed
                // cost of 3.5.
                itemLocationDto.LandedCost = item.Where(x => x.LandedCost is not null).Sum(x => x.LandedCost.Value);
            }

            itemInfo.Add(itemLocationDto);
        }

        // The list is replaced as a whole, so the view sees a single change.
        ItemsLocationsInfo = new ObservableCollection<ItemLocationsInfoDto>(itemInfo);
    }

    private async Task<bool> SearchUnitsOfMeasure(SearchFilterModel filter)
    {
        // The search is limited to the item's unit-of-measure set and leaves out custom units.
        var items = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(new UnitOfMeasureFilter()
        {
            UnitOfMeasureSetId = Model.UnitOfMeasureSetId,
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take
        });
        if (filter.Skip == 0)
        {
            // A first page replaces the list; later pages are appended.
            UnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(items);
        }
        else
        {
            UnitOfMeasures.AddRange(items);
        }

        return items.Any();
    }

    private void ShowItemTransactionInfoDialog(ItemOverviewTabMenu selectedTab)
    {
        // The dialog gets the tab, the item id, which is null for an unsaved item, the inventory
        // warehouse and edit mode through ViewParams.
        ViewParams["SelectedTab"] = selectedTab;
        ViewParams["ItemId"] = Id;
        ViewParams["WarehouseId"] = InventoryWarehouse?.Id;
        ViewParams["ViewMode"] = ViewMode.Edit;
        _navigationExplorer.ShowItemTransactionInfoDialog();
    }

    private void CheckRequiredSkuBarcode()
    {
        // When the form requires a SKU, the existing SKU row is used, or else the first blank row,
        // or else a new row; it is then locked so the SKU flag cannot be cleared.
        var requireSku = _formBuilderSettingsManager.FormBuilderSettingsViewModel?.ItemEdit?.SKU?.IsRequired ?? false;
        // A missing form-builder setting counts as not required, and the barcode rows are left
        // alone.
        if (!requireSku)
        {
            return;
        }

        var sku = Barcodes.FirstOrDefault(x => x.IsSku);
        if (sku is null)
        {
            // A blank row is reused before adding a new one, so the row count grows only when
            // every row already has text.
            sku = Barcodes.FirstOrDefault(x => string.IsNullOrEmpty(x.Barcode));
            if (sku is null)
            {
                sku = AddBarcode();
            }
            sku.IsSku = true;
        }

        // The chosen row is locked whether it was already a SKU or was just marked as one.
        sku.LockSku = true;
    }

    #endregion
}
