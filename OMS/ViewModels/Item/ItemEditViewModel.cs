/*
 * Holds the item editor's state and manages its carton CBM rules. These rules are kept in three
 * separate lists, one each for purchase, selling and transfer, and each list has its own public
 * running counter that numbers its rules. InitCartonCBMRules builds all three lists from stored
 * rule DTOs in their persisted order. It gives each rule a unit of measure from the company
 * settings, replaces the public collections, and rebuilds the selling-carton list used for price
 * levels. Adding a transfer rule can copy the purchase or selling rule at the same position when
 * CopyPackageRuleToAllTransferPurchaseSelling is on. IsCartonCBMRulesValid then checks every rule
 * in all three lists.
 */
using MireDex.Client.Commands;
using MireDex.Client.Extensions;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using NLog;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.DutyTariff;
using OMS.Models.Shared.Dictionaries.ItemMasterSettings;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.ItemGroup;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.ServiceType;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Storage;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Customer.CustomerEditViewModel.ItemPricing;
using OMS.ViewModels.Item.CartonCBMRules;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.Interfaces;
using OMS.ViewModels.Item.ItemVendor;
using OMS.ViewModels.Item.Managers;
using OMS.ViewModels.Item.Packaging;
using OMS.ViewModels.Item.UomSelector;
using OMS.ViewModels.Item.Warehouses;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using OMS.Shared.Common.Managers.Weight.Interfaces;
using OMS.ViewModels.Item.ItemCustomer;
using OMS.Utils.Extensions;
using OMS.UnitOfMeasure.Models;
using System.Security.AccessControl;

namespace OMS.ViewModels.Item
{
    public partial class ItemEditViewModel : CartonCBMRuleParentViewModel<ItemDto>, IItemPricesParentViewModel, IBarcodesOwner, ISyncEntityViewModel, IIdModel
    {
        #region Public Fileds - count of added cartonCBMRules

        /// <summary>
        /// Running counters that number the carton rules of each type. They are only ever
        /// incremented with a prefix ++, so the first rule of a type gets 1. InitCartonCBMRules
        /// does not reset them, so its numbering continues from whatever value a counter holds when
        /// it runs. For example, if the purchase counter is 0 and two purchase rules are loaded,
        /// they get numbers 1 and 2, and the counter ends at 2.
        /// </summary>
        public int PurchaseCartonCBMRulesCount;
        public int SellingCartonCBMRulesCount;
        public int TransferCartonCBMRulesCount;

        #endregion

        #region Primary fields

        private CarrierDto _splitCarrier;
        private ObservableRangeCollection<CarrierDto> _splitCarriers;

        /// <summary>
        /// The service and manager fields from here on are readonly, so they can only be assigned
        /// in a constructor or initializer.
        /// </summary>
        private readonly FileStorageService _fileStorageService;

        private readonly NavigationExplorer _navigationExplorer;
        private readonly DepartmentService _departmentService;
        private readonly ItemService _itemService;
        private readonly ChartOfAccountService _accountService;
        private readonly ItemGroupService _itemGroupService;
        private readonly TaxCodeService _taxCodeService;
        private readonly WorkOrderService _workOrderService;
        private readonly MessageDialog _messageDialog;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly ItemClassService _itemClassService;
        private readonly DutyTariffService _dutyTariffService;
        private readonly IWeightManager _weightManager;
        private readonly CarrierService _carrierService;
        private readonly ECommerceServiceTypeService _serviceTypeService;
        private readonly EcommerceShippingScheduleService _ecommerceShippingScheduleService;
        private readonly SyncEntityManager _syncEntityManager;
        private readonly IAppConfig _appConfig;

        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly ItemEditInitManager _itemEditInitManager;

        private readonly ItemMasterSettingsService _itemMasterSettingsService;
        private readonly CustomFieldService _customFieldService;
        private readonly CompanyMasterSettingsService _companyMasterSettingsService;
        private readonly MessageBroker _messageBroker;
        private ObservableRangeCollection<ItemPriceLevelViewModel> _itemPriceLevels;
        private ObservableRangeCollection<NameDto> _departments;
        private ObservableRangeCollection<ItemBarcodeEditViewModel> _barcodes;
        private List<ItemDimensionViewModel> _dimensions;
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _incomeAccounts;
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _assetAccounts;
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _soldAccounts;
        private ObservableRangeCollection<TaxCodeDto> _taxCodes;
        private bool _notNeedAssetAccount;
        private ObservableRangeCollection<ParentItemDto> _parentItems;
        private ParentItemDto _selectedParentItem;
        private bool _isNameUnique;
        private bool _isItemInUse;
        private bool _canChangeCost;
        private bool _isInventory;
        private bool _isService;
        private bool _isItemTypeDropDownOpen;
        private bool _isCopyItem;
        private bool _notNeedIncomeAccount;
        private bool _notNeedSoldAccount;
        private bool _cannotChangeItemType;
        private bool _enableRestockingFee;
        private decimal? _restockingFeeValue;
        private RestockingFeeType _restockingFeeType;
        private bool _ignoreAllDiscountTypes;
        private CompanySettingsDto _settings;
        private bool _savedUseForReplaceOnSync;

        #endregion

        #region Sechondary fields

        private ObservableRangeCollection<FileModel> _attachedImages;
        private FileModel _defaultImage;
        private bool _isImagePopupVisible;
        private string _itemImageUrl;
        private decimal? _baseOnHand;
        private decimal? _baseReFillStockQty;
        private decimal? _baseSafetyStock;
        private decimal? _baseReplenishmentQty;
        private Guid? _archiveItemId;

        private ObservableCollection<NameDescriptionDto> _itemClasses;

        private List<ItemType> _itemTypes;
        private bool _hideAccounts;

        private EntitySyncStatus _syncStatus;
        private DateTime? _lastSyncDate;

        private bool _replaceOnSyncIsRequired;
        private ObservableCollection<ICustomDictionaryOrderSelectorViewModel> _customDictionaries;
        private ObservableCollection<ICustomFieldOrderSelectorViewModel> _customFields;
        private ObservableRangeCollection<SellingItemModel> _replaceOnSyncItems;
        private SellingItemModel _selectedReplaceOnSyncItem;

        private bool _canShowReplenishmentQty;
        private bool _enableSerializedNumberForAllInventoryItems;
        private bool _showSerializedItemSetting;
        private bool _showLotNumberSettings;
        private bool _enableExpirationDateForLotNumberedItems;

        /// <summary>
        /// The detail panels are readonly, so each editor instance keeps the same panel objects for
        /// its whole lifetime.
        /// </summary>
        private readonly ItemQuickViewDetailedPanelViewModel _itemQuickViewDetailedPanel;
        private readonly LinkedItemsVendorsViewModel _linkedItemsVendorsPanel;
        private readonly AssignPriceDetailedPanelViewModel<ItemLinkedCustomerViewModel, ItemLinkedCustomerDto> _assignPriceDetailedPanel;
        private readonly ItemListCostHistoryViewModel _itemListCostHistoryPanel;

        #region Advanced fields

        private bool _doNotShowOnComparisonScreen;
        private bool _isNonInventory;
        private UnitOfMeasureDto _companySettingsWeightUom;
        private UnitOfMeasureDto _companySettingsItemSizeUom;
        private UnitOfMeasureDto _companySettingsPurchaseSizeUom;
        private UnitOfMeasureDto _companySettingsSellingSizeUom;
        private UnitOfMeasureDto _companySettingsMeterSizeUom;
        private WeakReferenceEx<ItemViewModel> _parentViewModel;
        private ObservableCollection<BrandDto> _brands;
        private ObservableCollection<NameDescriptionDto> _dynamicDictionaries;
        private ObservableCollection<NameDescriptionDto> _colors;
        private ObservableCollection<NameDescriptionDto> _sizes;
        private ObservableCollection<NameDescriptionDto> _categories;
        private ObservableRangeCollection<ItemMasterSettingDto> _itemMasterSettings;
        private bool _hideOnBulkPurchasing;

        private ECommerceSafetyStockChildrenAction _eCommerceSafetyStockChildrenAction;
        private bool? _persistedApplyECommerceSafetyStockToChildren;

        private bool _canUseMarkerDimension;

        #endregion

        #region WebFlow

        private bool _hasDefaultBoms;

        #endregion

        #region Group Item fields

        private ItemGroupItemViewModel _selectedGroupItem;
        private ItemGroupCategoryViewModel _selectedGroupCategory;
        private bool _selectedAllCategories;

        #endregion

        #region WareHouse price fields

        /// <summary>
        /// Readonly warehouse service. It is the companion to the price-warehouse list and the
        /// warehouse selection held below.
        /// </summary>
        private readonly WarehouseService _warehouseService;
        private ObservableRangeCollection<WarehouseDto> _priceWarehouses;
        private WarehouseDto _warehouse;
        private ICollectionView _itemPriceLevelsView;
        private bool _showPriceWarehouses;

        private long? _settingId;

        #endregion

        #region Work Order

        private bool _builtWithAssembly;
        private bool _autoPrintWorkOrderTicketOnSave;
        private bool _autoOpenTicket;

        private bool _promtToSaveChangesToTemplate;

        #endregion

        #region PO Settings

        private bool _dontAllowPurchases;
        private bool _canCreatePoRequest;
        private bool _enablingAddingMoreTaskGroups;
        private bool _showGroupInSeparateTab;
        private bool _canShowGroupInSeparateTab;
        private bool _doNotAssignVendorWhenPurchasingOrComparison;
        private MaterialMode _materialMode;
        private TaskFlowMode _taskFlowMode;
        private ShowGroupsItem _showGroupsItem;
        private ObservableRangeCollection<NameModel> _relatedWorkOrders;
        private ObservableRangeCollection<NameDto> _workOrderTemplates;
        private NameDto _selectedWorkOrderTemplate;

        #endregion

        #region SO Settings

        private bool _dontUpdatePriceAutomatically;
        private bool _dontUpdateCostAutomatically;
        private bool _doNotShowOnApp;
        private bool _requireNotAnonymousCustomer;
        private bool _defaultForGiftCards;
        private bool _defaultForVouchers;
        private bool _isFreightItem;
        private bool _excludeFromCustomerDiscount;
        private bool _excludeFromWarehouseDiscount;
        private bool _hideOnItemReceipt;
        private bool _dontOverrideRateOnCustomerChange;
        private bool _dontApplyLandedCost;
        private bool _excludeFromReportsAndDashboard;
        private bool _excludeFromPickOrder;
        private bool _dontReserveItemAutomatically;
        private NotReserveAllocationSubType _selectedDefaultNotReserveType;
        private IList<NotReserveAllocationSubType> _defaultNotReserveTypes;

        #endregion

        private ObservableRangeCollection<QuestionEditViewModel> _questions;
        private bool _canBeApprovedWithZeroPrice;

        private bool _ignoreDefaultPickSetting;

        private ObservableCollection<ItemPackageItemViewModel> _packageItems;

        private UnitOfMeasureDto _selectedSizeUom;
        private UnitOfMeasureDto _selectedWeightUom;

        private ObservableRangeCollection<CarrierDto> _carriers;
        private ObservableRangeCollection<ECommerceServiceTypeDto> _serviceTypes;

        private CarrierDto _carrier;
        private ECommerceServiceTypeDto _serviceType;

        private ObservableRangeCollection<NameDto> _packageTypes;
        private NameDto _packageType;
        private decimal? _length;
        private decimal? _width;
        private decimal? _height;
        private decimal? _totalCBM;
        private decimal? _weightLb;
        private decimal? _weightOz;

        private ItemSyncRuleType _syncAs;
        private IList<ItemSyncRuleType> _syncRules;

        private bool _alwaysPerItem;
        private bool _isDropShip;
        private bool _dontAddPackagingRulesAfterSavingOrder;

        private DutyListItemDto _selectedTariff;
        private ObservableRangeCollection<DutyListItemDto> _tariffs;

        private DutyListItemDto _selectedDuty;
        private ObservableRangeCollection<DutyListItemDto> _duties;

        private bool _canShowPackaging;

        private UnitOfMeasureDto _lastUom;
        private long? _baseInventoryUomId;
        /// <summary>
        /// Readonly, so the unit-of-measure manager cannot be swapped after construction, unlike
        /// the UOM collections and selections around it.
        /// </summary>
        private readonly UnitOfMeasureManager _unitOfMeasureManager;
        private bool _canUseUnitOfMeasure;
        private UnitOfMeasureDto _unitOfMeasureDisplayRateSet;
        private ObservableRangeCollection<UnitOfMeasureSetShortDto> _unitOfMeasureSets;
        private ObservableRangeCollection<PreselectedValueItemViewModel> _preselectedItems;
        private ObservableRangeCollection<IntervalSettingItemViewModel> _intervalSettings;
        private bool _canShowUomSelector;
        private ObservableRangeCollection<CustomSettingItemViewModel> _settingItems;
        private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasureDisplaySets;
        private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasures;
        private ObservableRangeCollection<CartonCBMRuleDto> _sellingCartonsForPriceLevel;

        #region Warehouses

        /// <summary>
        /// Warehouse settings are held as an IList rather than an observable collection, so the
        /// field itself raises no change events when items are added or removed.
        /// </summary>
        private IList<ItemWarehouseSettingViewModel> _warehouses;
        private bool _canShowWarehouses;

        #region CartonCBMRules. Overrides

        /// <summary>
        /// The add commands take no parameter and each targets one rule type. Each command is
        /// fetched through the base GetCommand helper, keyed by its own property expression.
        /// </summary>
        public DelegateCommand AddNewPurchaseCartonCBMRuleCommand => GetCommand(() => AddNewPurchaseCartonCBMRuleCommand, AddNewPurchaseCartonCBMRule);
        public DelegateCommand AddNewSellingCartonCBMRuleCommand => GetCommand(() => AddNewSellingCartonCBMRuleCommand, AddNewSellingCartonCBMRule);
        public DelegateCommand AddNewTransferCartonCBMRuleCommand => GetCommand(() => AddNewTransferCartonCBMRuleCommand, AddNewTransferCartonCBMRule);
        /// <summary>
        /// The prefill commands are async, and each passes its own rule type to
        /// PrefillCaseUomAsync. The purchase, selling and transfer variants therefore differ only
        /// in the CartonCBMRuleType argument.
        /// </summary>
        public SimpleAsyncDelegateCommand PrefillPurchaseCartonCBMRuleCommand => GetAsyncCommand(() => PrefillPurchaseCartonCBMRuleCommand, () => PrefillCaseUomAsync(CartonCBMRuleType.PurchaseCarton));
        public SimpleAsyncDelegateCommand PrefillSellingCartonCBMRuleCommand => GetAsyncCommand(() => PrefillSellingCartonCBMRuleCommand, () => PrefillCaseUomAsync(CartonCBMRuleType.SellingCarton));
        public SimpleAsyncDelegateCommand PrefillTransferCartonCBMRuleCommand => GetAsyncCommand(() => PrefillTransferCartonCBMRuleCommand, () => PrefillCaseUomAsync(CartonCBMRuleType.TransferCarton));

        /// <summary>
        /// The remove commands are typed with CartonCBMRuleViewModel, so the rule to remove arrives
        /// as the command parameter, for example from the grid row that raised it.
        /// </summary>
        public DelegateCommand RemovePurchaseCartonCBMRuleCommand => GetCommand<CartonCBMRuleViewModel>(() => RemovePurchaseCartonCBMRuleCommand, RemovePurchaseCartonCBMRule);
        public DelegateCommand RemoveSellingCartonCBMRuleCommand => GetCommand<CartonCBMRuleViewModel>(() => RemoveSellingCartonCBMRuleCommand, RemoveSellingCartonCBMRule);
        public DelegateCommand RemoveTransferCartonCBMRuleCommand => GetCommand<CartonCBMRuleViewModel>(() => RemoveTransferCartonCBMRuleCommand, RemoveTransferCartonCBMRule);

        /// <summary>
        /// Returns false if any of the three collections is null, or if any rule reports HasErrors
        /// or HasUnhandledErrors. An empty collection passes, because All returns true when there
        /// are no elements. For example, no purchase rules, one clean selling rule and no transfer
        /// rules together give true.
        /// </summary>
        public bool IsCartonCBMRulesValid()
        {
            return PurchaseCartonCBMRules is not null && PurchaseCartonCBMRules.All(x => !x.HasErrors && !x.HasUnhandledErrors) &&
                SellingCartonCBMRules is not null && SellingCartonCBMRules.All(x => !x.HasErrors && !x.HasUnhandledErrors) &&
                TransferCartonCBMRules is not null && TransferCartonCBMRules.All(x => !x.HasErrors && !x.HasUnhandledErrors);
        }

        /// <summary>
        /// Initializes the carton CBM rules, and populates the data into the grids.
        /// </summary>
        /// <param name="itemPackageItems">Represents the carton CBM rules list(found on the database for a specific item).</param>
        public void InitCartonCBMRules(IList<CartonCBMRuleDto> itemPackageItems)
        {
            // Rules are gathered in these locals, and the public collections are replaced only
            // once the loop has finished.
            ObservableCollection<CartonCBMRuleViewModel> loadedSelling = [];
            ObservableCollection<CartonCBMRuleViewModel> loadedPurchase = [];
            ObservableCollection<CartonCBMRuleViewModel> loadedTransfer = [];

            // With null or empty input the loop is skipped. The three public collections are still
            // replaced with empty ones, which clears any previously loaded rules.
            if (itemPackageItems is not null && itemPackageItems.Count > 0)
            {
                // Rules are walked in their persisted order, so rule numbers are handed out in
                // that order within each type.
                foreach (var itemPackageItem in CbmRuleExtension.OrderByPersistedOrder(itemPackageItems))
                {
                    // Each stored rule gets a fresh view model from the dependency locator. The
                    // new-rule path below uses DependencyLocatorBase.Initialize instead.
                    var cartonCBMRuleModel = DependencyLocatorBase.Resolve<CartonCBMRuleViewModel>();

                    // The parent and the model are set before Initialize starts, so the background
                    // initialization already sees both.
                    cartonCBMRuleModel.ParentViewModel = this;
                    cartonCBMRuleModel.Model = itemPackageItem;

                    // kick off initialization in the background
                    cartonCBMRuleModel.Initialize().Forget();

                    // Runs straight after Initialize is started and without awaiting it, so the
                    // quantity is calculated from whatever state the rule has at that moment.
                    cartonCBMRuleModel.CalculateQtyInBaseUom(false);

                    // Purchase and transfer rules take the company's purchase size UOM, while
                    // selling rules take the selling size UOM. If the setting is null, the ?.
                    // leaves UnitOfMeasureId null. A rule whose type matches none of the three
                    // branches is created and initialized but added to no list.
                    if (itemPackageItem.RuleType == CartonCBMRuleType.PurchaseCarton)
                    {
                        cartonCBMRuleModel.UnitOfMeasureId = CompanySettingsPurchaseSizeUom?.Id;
                        // The prefix increment means the counter is bumped first and its new value
                        // is stored as the rule number.
                        cartonCBMRuleModel.RuleNumber = ++PurchaseCartonCBMRulesCount;
                        loadedPurchase.Add(cartonCBMRuleModel);
                    }
                    else if (itemPackageItem.RuleType == CartonCBMRuleType.SellingCarton)
                    {
                        cartonCBMRuleModel.UnitOfMeasureId = CompanySettingsSellingSizeUom?.Id;
                        cartonCBMRuleModel.RuleNumber = ++SellingCartonCBMRulesCount;
                        loadedSelling.Add(cartonCBMRuleModel);
                    }
                    else if (itemPackageItem.RuleType == CartonCBMRuleType.TransferCarton)
                    {
                        cartonCBMRuleModel.UnitOfMeasureId = CompanySettingsPurchaseSizeUom?.Id;
                        cartonCBMRuleModel.RuleNumber = ++TransferCartonCBMRulesCount;
                        loadedTransfer.Add(cartonCBMRuleModel);
                    }
                }
            }

            // Each public collection is rebuilt from its local list, so callers always see fully
            // populated collections rather than ones still being filled.
            PurchaseCartonCBMRules = new ObservableCollection<CartonCBMRuleViewModel>(loadedPurchase);
            SellingCartonCBMRules = new ObservableCollection<CartonCBMRuleViewModel>(loadedSelling);
            TransferCartonCBMRules = new ObservableCollection<CartonCBMRuleViewModel>(loadedTransfer);
            // The price-level selling cartons are taken from the Model of each selling rule, in
            // the same order as the selling grid. Because of that, they must be rebuilt whenever
            // the selling rules are reloaded.
            SellingCartonsForPriceLevel = new ObservableRangeCollection<CartonCBMRuleDto>(SellingCartonCBMRules?.Select(x => x.Model));
        }

        /// <summary>
        /// Adds a new transfer carton CBM rule.
        /// </summary>
        private void AddNewTransferCartonCBMRule()
        {
            // The new rule takes the next transfer number. For example, with the counter at 3 the
            // new rule becomes 4. The new rule also gets the transfer rule type and the purchase
            // size UOM, the same unit that loaded transfer rules receive.
            var newCartonCBMRuleModel = DependencyLocatorBase.Initialize<CartonCBMRuleViewModel>();
            newCartonCBMRuleModel.RuleNumber = ++TransferCartonCBMRulesCount;
            newCartonCBMRuleModel.ParentViewModel = this;
            newCartonCBMRuleModel.RuleType = CartonCBMRuleType.TransferCarton;
            newCartonCBMRuleModel.UnitOfMeasureId = CompanySettingsPurchaseSizeUom?.Id;

            // kick off initialization in the background
            newCartonCBMRuleModel.Initialize().Forget();

            // Copying pairs rules by position. The new transfer rule will sit at index
            // TransferCartonCBMRules.Count, so it copies the purchase rule at that index when one
            // exists. For example, with 2 transfer rules and 3 purchase rules, it copies
            // PurchaseCartonCBMRules[2]. The Count comparison keeps that index in range.
            if (CopyPackageRuleToAllTransferPurchaseSelling && PurchaseCartonCBMRules.Count > TransferCartonCBMRules.Count)
            {
                int purchaseRuleIndex = TransferCartonCBMRules.Count;
                CartonCBMRuleViewModel purchaseRuleToBeCopied = PurchaseCartonCBMRules[purchaseRuleIndex];
                CopyFullCartonCBMRule(newCartonCBMRuleModel, purchaseRuleToBeCopied);
            }

            // The same positional rule is applied to the selling rules. This copy runs after the
            // purchase copy, so when both lists have a rule at that index, the selling rule's
            // values are applied last.
            if (CopyPackageRuleToAllTransferPurchaseSelling && SellingCartonCBMRules.Count > TransferCartonCBMRules.Count)
            {
                int sellingRuleIndex = TransferCartonCBMRules.Count;
                CartonCBMRuleViewModel sellingRuleToBeCopied = SellingCartonCBMRules[sellingRuleIndex];
                CopyFullCartonCBMRule(newCartonCBMRuleModel, sellingRuleToBeCopied);
            }

            // The rule is added only after the copies, because both index calculations above
            // depend on the transfer count before this add.
            TransferCartonCBMRules.Add(newCartonCBMRuleModel);

            // Lets the parent re-evaluate its commands' CanExecute now that the transfer list has
            // grown.
            ParentViewModel.RaiseCanExecuteChanged();
        }
        #endregion

        #endregion

        #endregion
    }
}
