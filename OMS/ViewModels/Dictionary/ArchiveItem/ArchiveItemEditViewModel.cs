/*
 * Backs the edit dialog for one archive item, whose ArchiveItemDto is held as Model. The item's Id
 * is read from the view parameters and decides the load path. InitializeInternal first fills the
 * department, account, brand, category and item class lists and reads company settings. With an
 * Id, it then loads the saved item and turns its flat department and account fields back into
 * selectable objects. Without one, it builds a new item with defaults. Most properties read
 * through to Model, and the search commands page their lists by replacing them when Skip is 0 and
 * appending otherwise. Save writes the selections back into Model's id fields, sends the item to
 * the archive item service, broadcasts two messages and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Core.Providers;
using OMS.Domain.Base;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Vendor;
using OMS.Measurements;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Enums.ChartOfAccounts;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Storage;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.View.Interfaces;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.CartonCBMRules;

namespace OMS.ViewModels.Dictionary.ArchiveItem
{
    /// <summary>
    /// The base class supplies Model and the transfer and purchase carton rule lists that a new
    /// selling rule may copy from. This class adds the selling carton rules, the lookup lists and
    /// the image link handling.
    /// </summary>
    public class ArchiveItemEditViewModel : CartonCBMRuleParentViewModel<ArchiveItemDto>, IUploadImageParent
    {
        #region Services

        /// <summary>
        /// Loads an archive item by id, saves it and answers the name uniqueness check.
        /// </summary>
        private readonly ArchiveItemService _archiveItemService;
        private readonly ItemService _itemService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly ItemClassService _itemClassService;
        private readonly DepartmentService _departmentService;
        private readonly ChartOfAccountService _accountService;
        private readonly VendorService _vendorService;


        /// <summary>
        /// Opens the item editor and the add-new dialogs, closes this window, and is told that
        /// items can be updated.
        /// </summary>
        private readonly NavigationExplorer _navigationExplorer;
        /// <summary>
        /// Source of the units of measure, the default image and the zero-selling-price default; it
        /// is read twice during initialization.
        /// </summary>
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly MessageDialog _messageDialog;

        #endregion

        #region Member Variables

        /// <summary>
        /// Taken from company settings during initialization.
        /// </summary>
        private FileModel _defaultImage;
        private CompanySettingsDto _settings;
        private bool _notNeedAssetAccount;
        /// <summary>
        /// Holds the last answer of the server name check, which ServerUniqueRule reads through
        /// IsNameUnique; it stays false until a check has run.
        /// </summary>
        private bool _isNameUnique;
        private string _itemName;
        private bool _hideAccounts;
        private bool _notNeedSoldAccount;
        private bool _notNeedIncomeAccount;
        private bool _cannotChangeItemType;
        private bool _isService;
        /// <summary>
        /// Set once in InitializeInternal to the five types the editor offers.
        /// </summary>
        private List<ItemType> _itemTypes;
        /// <summary>
        /// Set once in InitializeInternal to four sync rules.
        /// </summary>
        private IList<ItemSyncRuleType> _syncRules;
        private EntitySyncStatus _syncStatus;
        private ObservableCollection<NameDescriptionDto> _categories;
        private ObservableCollection<NameDescriptionDto> _itemClasses;
        private ObservableCollection<BrandDto> _brands;
        private bool _replaceOnSyncIsRequired;
        /// <summary>
        /// Filled page by page by SearchItemsByNameAsync; a search with Skip 0 replaces the whole
        /// collection.
        /// </summary>
        private ObservableRangeCollection<SellingItemModel> _replaceOnSyncItems;
        private SellingItemModel _selectedReplaceOnSyncItem;
        private ObservableRangeCollection<NameDto> _departments;
        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto _selectedVendor;
        /// <summary>
        /// These five units are copied from company settings in InitializeInternal and exposed
        /// read-only.
        /// </summary>
        private UnitOfMeasureDto _companySettingsWeightUom;
        private UnitOfMeasureDto _companySettingsMeterSizeUom;
        private UnitOfMeasureDto _companySettingsSellingSizeUom;
        private UnitOfMeasureDto _companySettingsPurchaseSizeUom;
        private UnitOfMeasureDto _companySettingsItemSizeUom;
        /// <summary>
        /// One child view model per selling carton rule, numbered from 1 in list order.
        /// </summary>
        private ObservableCollection<CartonCBMRuleViewModel> _sellingCartonCBMRules;
        /// <summary>
        /// Built from the Model of each selling rule view model and kept in step with
        /// SellingCartonCBMRules on add and remove, so price levels can pick a carton.
        /// </summary>
        private ObservableRangeCollection<CartonCBMRuleDto> _sellingCartonsForPriceLevel;
        /// <summary>
        /// The three account lists are filled by the same account search; each is replaced when
        /// Skip is 0 and extended otherwise.
        /// </summary>
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _incomeAccounts;
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _assetAccounts;
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _soldAccounts;

        #endregion

        /// <summary>
        /// Running counter that gives each selling rule its RuleNumber. Adding a rule increments
        /// it, and removing one resets it to 0 and renumbers every remaining rule.
        /// InitCartonCBMRules only increments it.
        /// </summary>
        public int SellingCartonCBMRulesCount;

        #region Constructors & Destructors

        /// <summary>
        /// Only stores the services and the image upload child; all loading happens later in
        /// InitializeInternal.
        /// </summary>
        public ArchiveItemEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, ArchiveItemService archiveItemService,
            NavigationExplorer navigationExplorer, ItemService itemService, CompanySettingsProvider companySettingsProvider,
            BrandService brandService, CategoryService categoryService,
            ItemClassService itemClassService, DepartmentService departmentService,
            ChartOfAccountService accountService, VendorService vendorService,
            MessageDialog messageDialog, UploadImageViewModel uploadImageViewModel) :
            base(validationManager, viewParams, navigationManager, messenger)
        {
            _archiveItemService = archiveItemService;
            _navigationExplorer = navigationExplorer;
            _itemService = itemService;
            _companySettingsProvider = companySettingsProvider;
            _brandService = brandService;
            _categoryService = categoryService;
            _itemClassService = itemClassService;
            _departmentService = departmentService;
            _accountService = accountService;
            _vendorService = vendorService;
            _messageDialog = messageDialog;
            // The upload child is released again in DestroyInternal.
            UploadImageViewModel = uploadImageViewModel;
        }

        #endregion

        #region Commands
        /// <summary>
        /// Each command is obtained through GetCommand, given a lambda to its own property and its
        /// handler. The string commands hand the typed-in text to the add-new handler, which passes
        /// it to the dialog.
        /// </summary>
        public DelegateCommand AddNewBrandCommand => GetCommand<DelegateCommand, string>(() => AddNewBrandCommand, AddNewBrand);

        /// <summary>
        /// Pages through items that can replace this one on sync, restricted by SyncAs.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand,
                SearchItemsByNameAsync);

        /// <summary>
        /// Passes the typed text to AddNewCategory, which adds the saved category to the top of
        /// Categories.
        /// </summary>
        public DelegateCommand AddNewCategoryCommand => GetCommand<DelegateCommand, string>(() => AddNewCategoryCommand, AddNewCategory);

        public DelegateCommand AddNewItemClassCommand => GetCommand<DelegateCommand, string>(() => AddNewItemClassCommand, AddNewItemClass);

        /// <summary>
        /// Pages departments; the first 50 are also loaded during initialization.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchDepartmentsByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchDepartmentsByNameCommand,
                SearchDepartmentsByName);

        public DelegateCommand AddNewDepartmentCommand => GetCommand<DelegateCommand, string>(() => AddNewDepartmentCommand, AddNewDepartment);

        /// <summary>
        /// The income, sold and asset account commands all run the same account search and differ
        /// only in the list they fill.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchIncomeAccountByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchIncomeAccountByNameCommand,
                SearchIncomeAccountByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchSoldAccountByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchSoldAccountByNameCommand,
                SearchSoldAccountByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchAssetAccountByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAssetAccountByNameCommand,
                SearchAssetAccountByName);

        /// <summary>
        /// Pages vendors; Vendors stays null until this search or AddNewVendor first runs.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand,
                SearchVendorsByName);

        /// <summary>
        /// Passes the typed text to AddNewVendor, which selects the saved vendor.
        /// </summary>
        public DelegateCommand AddNewVendorCommand => GetCommand<DelegateCommand, string>(() => AddNewVendorCommand, AddNewVendor);

        /// <summary>
        /// Opens the item this archive item is linked to, if it has one.
        /// </summary>
        public DelegateCommand OpenItemCommand => GetCommand<DelegateCommand>(() => OpenItemCommand, OpenItem);

        /// <summary>
        /// Appends a new selling carton rule, optionally copying values from a transfer or purchase
        /// rule.
        /// </summary>
        public DelegateCommand AddNewSellingCartonCBMRuleCommand => GetCommand<DelegateCommand>(() => AddNewSellingCartonCBMRuleCommand,
            AddNewSellingCartonCBMRule);

        /// <summary>
        /// Takes the rule view model to remove and renumbers the rest.
        /// </summary>
        public DelegateCommand RemoveSellingCartonCBMRuleCommand =>
            GetCommand<DelegateCommand, CartonCBMRuleViewModel>(() => RemoveSellingCartonCBMRuleCommand,
                RemoveSellingCartonCBMRule);

        #endregion

        #region Properties

        /// <summary>
        /// Set by the constructor and cleared by DestroyInternal.
        /// </summary>
        public UploadImageViewModel UploadImageViewModel { get; set; }
        
        /// <summary>
        /// Inverse of CanUseInventory, for bindings that need the negated value.
        /// </summary>
        public bool CannotUseInventory => !CanUseInventory;

        /// <summary>
        /// Decided by the IsInventoryOrAssembly extension on the model's item type.
        /// </summary>
        public bool CanUseInventory => SelectedItemType.IsInventoryOrAssembly();

        public bool IsGroup => SelectedItemType == ItemType.Group;

        public bool IsAssemblyItem => SelectedItemType == ItemType.AssemblyItem;

        /// <summary>
        /// True for assembly items and groups only.
        /// </summary>
        public bool CanUseGroups => SelectedItemType == ItemType.AssemblyItem ||
                                    SelectedItemType == ItemType.Group;

        /// <summary>
        /// Backed by a field that no shown code assigns.
        /// </summary>
        public bool IsService => _isService;

        public Guid? Id { get; set; }

        /// <summary>
        /// Backed by a field that no shown code assigns.
        /// </summary>
        public bool ReplaceOnSyncIsRequired => _replaceOnSyncIsRequired;

        public ObservableRangeCollection<SellingItemModel> ReplaceOnSyncItems
        {
            get => _replaceOnSyncItems;
            set
            {
                _replaceOnSyncItems = value;
                RaisePropertyChanged(() => ReplaceOnSyncItems);
            }
        }

        public SellingItemModel SelectedReplaceOnSyncItem { get => _selectedReplaceOnSyncItem; set { _selectedReplaceOnSyncItem = value; RaisePropertyChanged(() => SelectedReplaceOnSyncItem); } }

        public IList<ItemSyncRuleType> SyncRules => _syncRules;

        /// <summary>
        /// Null until Model is set; SearchItemsByNameAsync chooses item types from it.
        /// </summary>
        public ItemSyncRuleType? SyncAs => Model?.SyncAs;

        public EntitySyncStatus SyncStatus => _syncStatus;

        public ObservableRangeCollection<NameDto> Departments
        {
            get => _departments;
            set
            {
                _departments = value;
                RaisePropertyChanged(() => Departments);
            }
        }

        /// <summary>
        /// Read from Model.Department. AddNewDepartment replaces that object, and Save copies its
        /// Id into Model.DepartmentId.
        /// </summary>
        public NameDto SelectedDepartment => Model?.Department;

        /// <summary>
        /// Comparing with true makes a null Model or a null flag read as false; the same holds for
        /// SyncToQb and IsPreferredVendor.
        /// </summary>
        public bool CreatePoRequest => Model?.CreatePoRequest == true;
        
        public bool SyncToQb => Model?.SyncToQb == true;

        public UnitOfMeasureDto CompanySettingsWeightUom => _companySettingsWeightUom;

        public UnitOfMeasureDto CompanySettingsItemSizeUom => _companySettingsItemSizeUom;

        public UnitOfMeasureDto CompanySettingsPurchaseSizeUom => _companySettingsPurchaseSizeUom;

        public UnitOfMeasureDto CompanySettingsSellingSizeUom => _companySettingsSellingSizeUom;

        public UnitOfMeasureDto CompanySettingsMeterSizeUom => _companySettingsMeterSizeUom;

        /// <summary>
        /// The collection is replaced only by InitCartonCBMRules or for a new item, so add and
        /// remove work on the same instance.
        /// </summary>
        public ObservableCollection<CartonCBMRuleViewModel> SellingCartonCBMRules => _sellingCartonCBMRules;

        /// <summary>
        /// Left empty, so child rule view models calling their parent cause nothing here.
        /// </summary>
        public override void RaiseCanExecuteChangedParentViewModel()
        {
        }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set
            {
                _vendors = value;
                RaisePropertyChanged(() => Vendors);
            }
        }

        public VendorListDto SelectedVendor
        {
            get => _selectedVendor;
            set
            {
                _selectedVendor = value;
                RaisePropertyChanged(() => SelectedVendor);
            }
        }

        /// <summary>
        /// True only when Model exists and VendorPreferred is true; new items start with true.
        /// </summary>
        public bool IsPreferredVendor => Model?.VendorPreferred == true;

        /// <summary>
        /// Named by ServerUniqueRule on Name as its source of the uniqueness result.
        /// </summary>
        public bool IsNameUnique => _isNameUnique;

        public string ItemName => _itemName;

        /// <summary>
        /// WeightLb, WeightOz, TotalCBM and CopyPackageRuleToAllTransferPurchaseSelling are plain
        /// auto-properties that override the base and are stored here, not in Model.
        /// </summary>
        public override decimal? WeightLb
        {
            get;
            set;
        }

        public override decimal? WeightOz
        {
            get;
            set;
        }

        public override decimal? TotalCBM
        {
            get;
            set;
        }

        /// <summary>
        /// Rules run in Order: required first, then the server uniqueness result, then a limit of
        /// 255 characters.
        /// </summary>
        [RequiredRule(Order = 0)]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
        [StringLengthRule(255, Order = 2)]
        public override string Name
        {
            get => Model?.Name;
            set
            {
                // SetProperty writes the value into Model.Name. The uniqueness check then starts
                // without being awaited and revalidates Name when the server answers.
                SetProperty(() => Name, () => Model.Name, Model, value);
                _ = ValidateNameUnique();
            }
        }

        public override string Description { get => Model?.Description; set => Model.Description = value; }

        public override bool CopyPackageRuleToAllTransferPurchaseSelling
        {
            get;
            set;
        }

        /// <summary>
        /// Read-only here and null before Model is set; the type is whatever the loaded or new
        /// Model carries.
        /// </summary>
        public ItemType? SelectedItemType
        {
            get
            {
                return Model?.ItemType;
            }
        }

        public List<ItemType> ItemTypes => _itemTypes;

        public ObservableCollection<NameDescriptionDto> Categories
        {
            get => _categories;
            set
            {
                _categories = value;
                RaisePropertyChanged(() => Categories);
            }
        }

        /// <summary>
        /// These selection lists are the model's own lists, which InitializeInternal makes sure are
        /// never null.
        /// </summary>
        public List<NameDescriptionDto> SelectedCategories => Model?.Categories;

        public ObservableCollection<NameDescriptionDto> ItemClasses
        {
            get => _itemClasses;
            set
            {
                _itemClasses = value;
                RaisePropertyChanged(() => ItemClasses);
            }
        }

        public ObservableCollection<BrandDto> Brands
        {
            get => _brands;
            set
            {
                _brands = value;
                RaisePropertyChanged(() => Brands);
            }
        }

        public List<BrandDto> SelectedBrands => Model?.Brands;

        public List<NameDescriptionDto> SelectedItemClasses => Model?.ItemClasses;

        /// <summary>
        /// For a saved item this is either an entry of IncomeAccounts or an object rebuilt from the
        /// item's flat fields.
        /// </summary>
        public ChartOfAccountShortInfoDto SelectedIncomeAccount => Model?.IncomeChartOfAccount;

        public ObservableRangeCollection<ChartOfAccountShortInfoDto> AssetAccounts
        {
            get => _assetAccounts;
            set
            {
                _assetAccounts = value;
                RaisePropertyChanged(() => AssetAccounts);
            }
        }

        public ChartOfAccountShortInfoDto SelectedAssetAccount => Model?.AssetChartOfAccount;

        public bool NotNeedAssetAccount => _notNeedAssetAccount;

        public bool NotNeedIncomeAccount => _notNeedIncomeAccount;

        public bool NotNeedSoldAccount => _notNeedSoldAccount;

        public bool HideAccounts => _hideAccounts;

        public bool CannotChangeItemType => _cannotChangeItemType;

        public ObservableRangeCollection<ChartOfAccountShortInfoDto> IncomeAccounts
        {
            get => _incomeAccounts;
            set
            {
                _incomeAccounts = value;
                RaisePropertyChanged(() => IncomeAccounts);
            }
        }

        public ObservableRangeCollection<ChartOfAccountShortInfoDto> SoldAccounts
        {
            get => _soldAccounts;
            set
            {
                _soldAccounts = value;
                RaisePropertyChanged(() => SoldAccounts);
            }
        }

        /// <summary>
        /// The required rule is switched off while NotNeedSoldAccount is true.
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(NotNeedSoldAccount))]
        public ChartOfAccountShortInfoDto SelectedSoldAccount
        {
            get => Model?.SoldChartOfAccount;
            set => SetProperty(() => SelectedSoldAccount, () => Model.SoldChartOfAccount, Model, value);
        }

        public string ManufacturerPartNumber => Model?.ManufacturerPartNumber;

        public string Barcode => Model?.Barcode;

        public decimal? PriceLevelA => Model?.PriceLevelA;

        public decimal? PriceLevelB => Model?.PriceLevelB;

        public decimal? PriceLevelC => Model?.PriceLevelC;

        public decimal? ListCost => Model?.ListCost;

        public decimal? Cost => Model?.Cost;


        public FileModel DefaultImage => _defaultImage;

        /// <summary>
        /// Model.ImageId is written by ImageIdChanged when the upload child reports a new id.
        /// </summary>
        public long? ImageId => Model.ImageId;

        /// <summary>
        /// Changing the link also changes whether UploadImageCommand can run, through
        /// CanUploadImage.
        /// </summary>
        public string ExternalImageLink { get => Model.ExternalImageLink; set => SetProperty(() => ExternalImageLink, () => Model.ExternalImageLink, Model, value); }

        public ObservableRangeCollection<CartonCBMRuleDto> SellingCartonsForPriceLevel => _sellingCartonsForPriceLevel;

        #endregion

        #region Public Methods

        /// <summary>
        /// Does nothing when the archive item has no linked ItemId.
        /// </summary>
        public void OpenItem()
        {
            if (Model.ItemId == null)
            {
                return;
            }

            // The linked id goes into the shared ViewParams under both "Id" and "ItemId" before
            // the item editor opens.
            ViewParams["Id"] = Model.ItemId.Value;
            ViewParams["ItemId"] = Model.ItemId.Value;
            _navigationExplorer.ShowItemEdit();
        }


        /// <summary>
        /// Nothing happens for an empty link, and the link is cleared only when the user answers
        /// Yes.
        /// </summary>
        public void DeleteImageLink()
        {
            if (string.IsNullOrEmpty(ExternalImageLink))
            {
                return;
            }

            // Writes Model directly, so the ExternalImageLink setter and its change notification
            // are bypassed.
            if (_messageDialog.Show(Resources.Dictionary.m_DoYouWantToClearTheLink, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                Model.ExternalImageLink = null;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// A null Id makes InitializeInternal build a new item instead of loading one.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            Id = ViewParams.Get<Guid?>(nameof(Id));
        }
        
        /// <summary>
        /// Wraps saved rules in child view models and keeps only SellingCarton rules. Save rebuilds
        /// Model.CartonCBMRules from this list, so only these rules are written back.
        /// </summary>
        private void InitCartonCBMRules(IList<CartonCBMRuleDto> itemPackageItems)
        {
            var sellingCbmRuleVms = new ObservableCollection<CartonCBMRuleViewModel>();
            // A null or empty list leaves both collections empty.
            if (itemPackageItems != null && itemPackageItems.Count > 0)
            {
                foreach (var rule in itemPackageItems)
                {
                    var cbmRuleVm = DependencyLocatorBase.Initialize<CartonCBMRuleViewModel>();
                    cbmRuleVm.ParentViewModel = this;
                    cbmRuleVm.Model = rule;

                    // Every selling rule gets the company selling size unit. For example, with the
                    // counter at 0, rules [Selling, Transfer, Selling] become two view models
                    // numbered 1 and 2.
                    if (rule.RuleType == CartonCBMRuleType.SellingCarton)
                    {
                        cbmRuleVm.UnitOfMeasureId = CompanySettingsSellingSizeUom?.Id;
                        
                        cbmRuleVm.RuleNumber = ++SellingCartonCBMRulesCount;
                        
                        sellingCbmRuleVms.Add(cbmRuleVm);
                    }
                }
            }

            // The collection is assigned to the field, so no change notification is raised for
            // SellingCartonCBMRules.
            _sellingCartonCBMRules = new ObservableCollection<CartonCBMRuleViewModel>(sellingCbmRuleVms);

            // The price-level list holds each selling rule view model's Model.
            _sellingCartonsForPriceLevel = new ObservableRangeCollection<CartonCBMRuleDto>(SellingCartonCBMRules?.Select(x => x.Model));
        }

        /// <summary>
        /// Cleared when the editor loads.
        /// </summary>
        public Guid? SelectedId { get; set; }

        /// <summary>
        /// Runs the lookups first because the load and new-item branches below search
        /// IncomeAccounts, SoldAccounts, AssetAccounts and Departments.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            SelectedId = default; 
            
            // The item types and sync rules offered are those the archive item list filters by.
            _itemTypes = new List<ItemType> { ItemType.NonInventoryItem, ItemType.InventoryItem, ItemType.Service, ItemType.OtherChargeItem, ItemType.Group };
            _syncRules = new List<ItemSyncRuleType> { ItemSyncRuleType.HigherCostPrice, ItemSyncRuleType.HigherVendorsCostPrice, ItemSyncRuleType.HigherListCost, ItemSyncRuleType.MirrorVendorCost };

            // Four searches of 50 rows each run alongside a settings fetch. The account and
            // department lists they fill are where saved or default choices are looked up.
            var tasks = new Task[] { SearchIncomeAccountByName(new SearchFilterModel { Take = 50 }), SearchAssetAccountByName(new SearchFilterModel
                {
                    Take = 50
                }),
                SearchSoldAccountByName(new SearchFilterModel { Take = 50 }), SearchDepartmentsByName(new SearchFilterModel { Take = 50 }), _companySettingsProvider.Get() };

            // Every list must be filled before the lookups below run FirstOrDefault on them.
            await Task.WhenAll(tasks);

            // The settings are fetched again after the wait; this result is the one used from here
            // on.
            var settings = await _companySettingsProvider.Get().ConfigureAwait(false);
            // Brands, categories and item classes are loaded whole with empty filters rather than
            // paged.
            Brands = new ObservableCollection<BrandDto>(await _brandService.Search(new BrandsFilter()).ConfigureAwait(false));
            Categories = new ObservableCollection<NameDescriptionDto>(await _categoryService.Search(new CategoriesFilter()).ConfigureAwait(false));
            ItemClasses = new ObservableCollection<NameDescriptionDto>(await _itemClassService.Search(new ItemClassesFilter()).ConfigureAwait(false));
            _settings = settings;
            // The units of measure come from company settings. The selling size unit is later
            // given to every selling carton rule.
            _companySettingsMeterSizeUom = settings.MeterSizeUnitOfMeasure;
            _companySettingsSellingSizeUom = settings.SellingSizeUnitOfMeasure;
            _companySettingsPurchaseSizeUom = settings.PurchaseSizeUnitOfMeasure;
            _companySettingsItemSizeUom = settings.ItemSizeUnitOfMeasure;
            _companySettingsWeightUom = settings.PackageWeightUnitOfMeasure;
            _defaultImage = settings.DefaultImage;
            // Marks items as updatable on the navigation explorer before the dialog is used.
            _navigationExplorer.CanUpdateItems = true;

            if (Id.HasValue)
            {
                // Loads the saved archive item by its Id.
                var itemDto = await _archiveItemService.Get(Id.Value);
                // The saved item carries the department as a flat id and name, so an object is
                // rebuilt for the department selector.
                itemDto.Department = new OMS.Models.Shared.Dictionaries.Department.DepartmentDto
                {
                    Id = itemDto.DepartmentId,
                    Name = itemDto.DepartmentName
                };
                // Reuses the matching entry among the first 50 loaded accounts so the selector
                // holds the same instance. Otherwise an account object is built from the flat
                // fields, and a missing id becomes the default of the id type. For example, a
                // saved account ranked 60th is not in the list and is rebuilt; the asset and sold
                // accounts below follow the same rule.
                itemDto.IncomeChartOfAccount = IncomeAccounts.FirstOrDefault(x => x.Id == itemDto.IncomeChartOfAccountId) ?? new ChartOfAccountShortInfoDto
                {
                    Id = itemDto.IncomeChartOfAccountId ?? default,
                    Name = itemDto.IncomeChartOfAccountName,
                    DefaultForType = (DefaultChartOfAccountTypes?)itemDto.IncomeChartOfAccountType,
                    AccountNumber = itemDto.IncomeChartOfAccountCode
                };
                itemDto.AssetChartOfAccount = AssetAccounts.FirstOrDefault(x => x.Id == itemDto.AssetChartOfAccountId) ?? new ChartOfAccountShortInfoDto()
                {
                    Id = itemDto.AssetChartOfAccountId ?? default,
                    Name = itemDto.AssetChartOfAccountName,
                    DefaultForType = (DefaultChartOfAccountTypes?)itemDto.AssetChartOfAccountType,
                    AccountNumber = itemDto.AssetChartOfAccountCode
                };
                itemDto.SoldChartOfAccount = SoldAccounts.FirstOrDefault(x => x.Id == itemDto.SoldChartOfAccountId) ?? new ChartOfAccountShortInfoDto()
                {
                    Id = itemDto.SoldChartOfAccountId ?? default,
                    Name = itemDto.SoldChartOfAccountName,
                    DefaultForType = (DefaultChartOfAccountTypes?)itemDto.SoldChartOfAccountType,
                    AccountNumber = itemDto.SoldChartOfAccountCode
                }; 
                // The category, brand and class grids add their picks to these lists.
                itemDto.Categories ??= [];
                itemDto.Brands ??= [];
                itemDto.ItemClasses ??= [];
                // Model is set only after every rebuilt reference is in place.
                Model = itemDto;
                // Builds the selling rule view models from the saved rules.
                InitCartonCBMRules(Model.CartonCBMRules);
            }
            else
            {
                // A new item starts with no carton rules, and the counter is left as it is.
                _sellingCartonCBMRules = new ObservableCollection<CartonCBMRuleViewModel>();
                _sellingCartonsForPriceLevel = new ObservableRangeCollection<CartonCBMRuleDto>();
                // New items take the first loaded department and the accounts flagged as defaults
                // for sales income, cost of goods sold and other assets. Each is null if no such
                // account is among the first 50 loaded.
                Model = new ArchiveItemDto
                {
                    Department = Departments.FirstOrDefault(),
                    IncomeChartOfAccount = IncomeAccounts.FirstOrDefault(x => x.DefaultForType == DefaultChartOfAccountTypes.SalesIncome),
                    SoldChartOfAccount = SoldAccounts.FirstOrDefault(x => x.DefaultForType == DefaultChartOfAccountTypes.CostOfGoodsSold),
                    AssetChartOfAccount = AssetAccounts.FirstOrDefault(x => x.DefaultForType == DefaultChartOfAccountTypes.OtherAsset),
                    IsSelling = true,
                    AllowSerialTracking = false,
                    VendorPreferred = true,
                    Status = EntityStatus.Active,
                    TemplateType = Separators.NA,
                    SizeType = Separators.NA,
                    IsAdvertised = false,
                    IsDiscontinued = false,
                    IsTaxable = false,
                    AllowZeroSellingPrice = settings.AllowZeroSellingPrice,
                    CreatePoRequest = true,
                    Categories = [],
                    Brands = [],
                    ItemClasses = [],
                };
            }

            // Base initialization runs last, after Model is set.
            return await base.InitializeInternal();
        }

        /// <summary>
        /// Flattens the selected objects into Model's id fields, then saves. An unselected value
        /// becomes a null id.
        /// </summary>
        protected override async Task<bool> Save(BaseChildControl window)
        {
            Wait(true);

            Model.DepartmentId = SelectedDepartment?.Id;
            Model.IncomeChartOfAccountId = SelectedIncomeAccount?.Id;
            Model.SoldChartOfAccountId = SelectedSoldAccount?.Id;
            Model.AssetChartOfAccountId = SelectedAssetAccount?.Id;
            Model.ReplaceOnSyncItemId = SelectedReplaceOnSyncItem?.Id;
            Model.VendorId = SelectedVendor?.Id;

            // Replaces Model's rules with the current selling rules, in list order.
            Model.CartonCBMRules = SellingCartonCBMRules.Select(x => x.Model).ToList();
            
            // The image changes are applied before the item is sent to the service.
            await UploadImageViewModel.ApplyChangesAsync();
            
            // The model is wrapped in a save model as ItemDto.
            await _archiveItemService.Save(new OMS.Models.Shared.ArchiveItem.Save.ArchiveItemSaveModel { ItemDto = Model });
            // Sends LoadGroups with the saved model to other listeners.
            Messenger.Send(EventMessageTypes.LoadGroups, Model);
            // The archive item list reloads on ItemAdded.
            Messenger.Send(EventMessageTypes.ItemAdded, Model);

            // Closes the dialog with IsCancel false and the saved Model as its result.
            _navigationExplorer.CloseWindow(window, new CloseParameter { IsCancel = false, Result = Model });
            Wait(false);

            return true;
        }

        /// <summary>
        /// Base cleanup runs first, then the image upload child is detached and destroyed.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            // Skipped when a previous destroy has already cleared the child.
            if (UploadImageViewModel != null)
            {
                UploadImageViewModel.ImageIdChanged -= ImageIdChanged;
                UploadImageViewModel.Destroy();
                UploadImageViewModel = null;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Refreshes _isNameUnique for the current name and revalidates Name so ServerUniqueRule
        /// sees the new answer.
        /// </summary>
        private async Task ValidateNameUnique()
        {
            // An empty name counts as unique and leaves the required rule to report it; Name is
            // not revalidated on this path.
            if (string.IsNullOrEmpty(Name))
            {
                _isNameUnique = true;
                return;
            }

            // Passes Id, which is null for a new item, together with the name.
            _isNameUnique = await _archiveItemService.IsNameUnique(Id, Name);
            Validate(() => Name);
        }

        /// <summary>
        /// Loads one page of departments; returns true when the page had any rows.
        /// </summary>
        private async Task<bool> SearchDepartmentsByName(SearchFilterModel filter)
        {
            // Copies only the search text and the paging values into a fresh filter.
            var newFilter = new SearchFilterModel
            {
                Search = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            };

            var result = await _departmentService.Search(newFilter);

            // Skip 0 starts a new list, and any later page is appended to the existing one.
            if (filter.Skip == 0)
            {
                Departments = new ObservableRangeCollection<NameDto>(result);
            }
            else
            {
                Departments.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// Removes the rule and its model from both lists, then renumbers the remaining rules from
        /// 1.
        /// </summary>
        private void RemoveSellingCartonCBMRule(CartonCBMRuleViewModel vm)
        {
            SellingCartonCBMRules.Remove(vm);
            SellingCartonsForPriceLevel.Remove(vm.Model);

            // For example, with rules 1, 2 and 3, removing rule 2 leaves rules numbered 1 and 2
            // and the counter at 2.
            SellingCartonCBMRulesCount = 0;
            foreach (var cbmRule in SellingCartonCBMRules)
            {
                cbmRule.RuleNumber = ++SellingCartonCBMRulesCount;
            }

            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Creates a selling rule with the next number and the company selling size unit.
        /// </summary>
        private void AddNewSellingCartonCBMRule()
        {
            var vm = DependencyLocatorBase.Initialize<CartonCBMRuleViewModel>();
            vm.RuleNumber = ++SellingCartonCBMRulesCount;
            vm.ParentViewModel = this;
            vm.RuleType = CartonCBMRuleType.SellingCarton;
            vm.UnitOfMeasureId = CompanySettingsSellingSizeUom?.Id;
            
            // Copies from the transfer rule at the same position as the new rule. For example,
            // with 2 selling rules and 3 transfer rules, transfer rule index 2 is copied.
            if (CopyPackageRuleToAllTransferPurchaseSelling && TransferCartonCBMRules.Count > SellingCartonCBMRules.Count)
            {
                // The current selling count is the zero-based index the new rule will take.
                var lastRule = SellingCartonCBMRules.Count;
                var rule = TransferCartonCBMRules[lastRule];
                CopyFullCartonCBMRule(vm, rule);
            }
            
            // Runs after the transfer copy, so when both lists have a rule at that position, the
            // purchase values win.
            if (CopyPackageRuleToAllTransferPurchaseSelling && PurchaseCartonCBMRules.Count > SellingCartonCBMRules.Count)
            {
                var lastRule = SellingCartonCBMRules.Count;
                var rule = PurchaseCartonCBMRules[lastRule];
                CopyFullCartonCBMRule(vm, rule);
            }
            
            // Added to both lists so the price-level carton list stays in step.
            SellingCartonCBMRules.Add(vm);
            SellingCartonsForPriceLevel.Add(vm.Model);

            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Saving is also blocked while the rule list is null or any selling rule has errors.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            return base.CanSave(window) && SellingCartonCBMRules != null &&
                   SellingCartonCBMRules.All(x => !x.HasErrors);
        }

        /// <summary>
        /// Copies the package values only; the rule number, rule type and unit of the target are
        /// kept.
        /// </summary>
        private void CopyFullCartonCBMRule(CartonCBMRuleViewModel vm, CartonCBMRuleViewModel rule)
        {
            vm.PiecesPerUnit = rule.PiecesPerUnit;
            vm.UnitsPerCarton = rule.UnitsPerCarton;
            vm.CartonLength = rule.CartonLength;
            vm.CartonWidth = rule.CartonWidth;
            vm.CartonHeight = rule.CartonHeight;
            vm.CartonCBM = rule.CartonCBM;
            vm.CartonWeight = rule.CartonWeight;
            vm.CartonPerPallet = rule.CartonPerPallet;
            vm.IsDefault = rule.IsDefault;
            vm.RoundUp = rule.RoundUp;
        }

        /// <summary>
        /// Clears "Id" and passes the typed name under "AddNewSearch" in the shared ViewParams
        /// before opening the department dialog.
        /// </summary>
        private void AddNewDepartment(string departmentName)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = departmentName;

            // The result is null when the dialog returns no department, and then nothing changes.
            var department = _navigationExplorer.ShowDepartmentEditDialog().GetOutputResult<DepartmentDto>();
            if (department != null)
            {
                // The department list holds NameDto, so only the id and name are kept.
                var newDepartment = new NameDto { Id = department.Id, Name = department.Name };

                // The new department goes to the top of the list and becomes the model's
                // department.
                Departments.Insert(0, newDepartment);
                Model.Department = newDepartment;
            }
        }

        /// <summary>
        /// Adds a saved item class to the top of ItemClasses without adding it to the model's
        /// selected classes.
        /// </summary>
        private void AddNewItemClass(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;

            // A null result leaves the list unchanged.
            var searchResult = _navigationExplorer.ShowItemClassEditDialog().GetOutputResult<NameDescriptionDto>();
            if (searchResult != null)
            {
                ItemClasses.Insert(0, searchResult);
            }
        }

        /// <summary>
        /// Adds a saved category to the top of Categories; the model's selection is not changed.
        /// </summary>
        private void AddNewCategory(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;

            // The dialog result is read as a CategoryDto and inserted into the NameDescriptionDto
            // list.
            var searchResult = _navigationExplorer.ShowCategoryEditDialog().GetOutputResult<CategoryDto>();
            if (searchResult != null)
            {
                Categories.Insert(0, searchResult);
            }
        }

        /// <summary>
        /// Loads one page of items that can replace this one on sync; returns true when the page
        /// had any rows.
        /// </summary>
        private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
        {
            var types = new List<ItemType>();

            // AsPurchaseItem and AsItemWithCost allow inventory and non-inventory items, and
            // Default also allows other-charge items. Any other value, or null, sends an empty
            // type list.
            switch (SyncAs)
            {
                case ItemSyncRuleType.AsPurchaseItem:
                case ItemSyncRuleType.AsItemWithCost:
                    types = new List<ItemType> { ItemType.InventoryItem, ItemType.NonInventoryItem };
                    break;
                case ItemSyncRuleType.Default:
                    types = new List<ItemType> { ItemType.InventoryItem, ItemType.NonInventoryItem, ItemType.OtherChargeItem };
                    break;
            }

            // ReplaceOnSyncItemsOnly is always set for this search.
            var result = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                Types = types,
                ReplaceOnSyncItemsOnly = true
            });

            var assemblyItems = result.ToList();

            // Skip 0 replaces the list, and later pages are appended.
            if (filter.Skip == 0)
            {
                ReplaceOnSyncItems = new ObservableRangeCollection<SellingItemModel>(assemblyItems);
            }
            else
            {
                ReplaceOnSyncItems.AddRange(assemblyItems);
            }

            return assemblyItems.Any();
        }

        /// <summary>
        /// Adds a saved brand to the top of Brands; the model's selected brands are not changed.
        /// </summary>
        private void AddNewBrand(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;

            var searchResult = _navigationExplorer.ShowBrandEditDialog().GetOutputResult<BrandDto>();
            if (searchResult != null)
            {
                Brands.Insert(0, searchResult);
            }
        }

        /// <summary>
        /// Searches accounts by name with paging; the account filter carries no type, so all three
        /// account lists come from the same query.
        /// </summary>
        private async Task<bool> SearchIncomeAccountByName(SearchFilterModel filter)
        {
            var result = await _accountService.SearchByNameWithTypes(new OMS.Models.Shared.Filter.ChartOfAccount.ChartOfAccountFilter
            {
                Name = filter.Search,
                Take = filter.Take,
                Skip = filter.Skip
            });

            // The first page replaces IncomeAccounts, and later pages are appended.
            if (filter.Skip == 0)
            {
                IncomeAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(result);
            }
            else
            {
                IncomeAccounts.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// Same account search as SearchIncomeAccountByName, filling SoldAccounts.
        /// </summary>
        private async Task<bool> SearchSoldAccountByName(SearchFilterModel filter)
        {
            var result = await _accountService.SearchByNameWithTypes(new OMS.Models.Shared.Filter.ChartOfAccount.ChartOfAccountFilter
            {
                Name = filter.Search,
                Take = filter.Take,
                Skip = filter.Skip
            });

            if (filter.Skip == 0)
            {
                SoldAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(result);
            }
            else
            {
                SoldAccounts.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// Same account search as SearchIncomeAccountByName, filling AssetAccounts.
        /// </summary>
        private async Task<bool> SearchAssetAccountByName(SearchFilterModel filter)
        {
            var result = await _accountService.SearchByNameWithTypes(new OMS.Models.Shared.Filter.ChartOfAccount.ChartOfAccountFilter
            {
                Name = filter.Search,
                Take = filter.Take,
                Skip = filter.Skip
            });

            if (filter.Skip == 0)
            {
                AssetAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(result);
            }
            else
            {
                AssetAccounts.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// Loads one page of vendors; returns true when the page had any rows.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // The vendor filter is built from the name filter that SearchFilterModel produces.
            var result = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(result);
            }
            else
            {
                Vendors.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// The vendor dialog closes with the saved vendor, or with nothing when it is cancelled, and
        /// then the list stays unchanged. A new vendor is put first and selected.
        /// </summary>
        private async void AddNewVendor(string vendorName)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = vendorName;
            if (_navigationExplorer.ShowVendorEditDialog().GetOutputResult<VendorModel>() is not { } vendor)
            {
                return;
            }

            // The vendor list shows the vendor's DisplayName as Name.
            var newVendor = new VendorListDto
            {
                Id = vendor.Id,
                Name = vendor.DisplayName
            };

            // The list is only created by a search, so it may still be null.
            Vendors ??= [];
            // Inserting at position 0 puts the new vendor first.
            Vendors.Insert(0, newVendor);
            SelectedVendor = newVendor;
        }

        /// <summary>
        /// Checks that the link is an https address whose response is an image, then hands it to
        /// the upload child.
        /// </summary>
        private async Task UploadImage()
        {
            // Links that are not absolute https addresses are reported as incorrect and not
            // fetched.
            if (!IsImageLinkCorrect())
            {
                _messageDialog.Show(Resources.Dictionary.m_LinkIsNotCorrect, Shared.Common.Enums.MessageType.Error);
                return;
            }

            // The link is requested once only to read the response's Content-Type header.
            using (HttpClient client = new HttpClient())
            {
                HttpResponseMessage response = await client.GetAsync(ExternalImageLink);
                // Only gif, jpeg, tiff and png media types pass; a response without a Content-Type
                // header is rejected.
                if (!new List<string>
                    {
                        "image/gif",
                        "image/jpeg",
                        "image/tiff",
                        "image/png"
                    }.Contains(response.Content.Headers.ContentType?.MediaType))
                {
                    _messageDialog.Show(Resources.Dictionary.m_LinkDoesNotHaveImage, Shared.Common.Enums.MessageType.Error);
                    return;
                }
            }

            // Reached only after both checks pass.
            UploadImageViewModel.ImageUrl = ExternalImageLink;
        }

        /// <summary>
        /// Copies the image id reported by the upload child into Model.ImageId.
        /// </summary>
        private void ImageIdChanged(object sender, long? e)
        {
            Model.ImageId = e;
        }

        /// <summary>
        /// The upload command is enabled only for a link that is not blank or whitespace.
        /// </summary>
        private bool CanUploadImage()
        {
            return !string.IsNullOrWhiteSpace(ExternalImageLink);
        }

        /// <summary>
        /// Accepts only absolute URIs with the https scheme. For example, an http address or a
        /// relative path returns false.
        /// </summary>
        private bool IsImageLinkCorrect()
        {
            if (!Uri.TryCreate(ExternalImageLink, UriKind.Absolute, out var uriResult)
                || uriResult.Scheme != Uri.UriSchemeHttps)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs UploadImage, and CanUploadImage decides whether the command is enabled.
        /// </summary>
        public SimpleAsyncDelegateCommand UploadImageCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => UploadImageCommand,
            UploadImage, CanUploadImage);

        #endregion
    }
}
