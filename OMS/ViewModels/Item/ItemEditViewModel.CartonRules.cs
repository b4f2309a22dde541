/*
 * Manages the item's carton/CBM rule lists for purchase, selling and transfer rules. Rules are
 * added one at a time, optionally copying measurements from the same position in a sibling list,
 * or prefilled with one rule per unit of a unit-of-measure set. Each list keeps a running counter
 * that numbers its rules from 1; the remove paths reset that counter and renumber what is left.
 * After each add or remove, the parent view model is asked to refresh its commands. The file also
 * holds the paged split-carrier search, the constructor that stores services and links child
 * editors to this view model, and the command properties bound by the view.
 */
using MireDex.Client.Commands;
using MireDex.Client.Helpers;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Measurements;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.ItemGroup;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.Weight.Interfaces;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.CartonCBMRules;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.Interfaces;
using OMS.ViewModels.Item.ItemCustomer;
using OMS.ViewModels.Item.ItemVendor;
using OMS.ViewModels.Item.Managers;
using OMS.ViewModels.Item.RelatedItem;
using OMS.ViewModels.Item.SubstitutedItem;
using SimpleInjector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Item
{
    public partial class ItemEditViewModel : CartonCBMRuleParentViewModel<ItemDto>, IItemPricesParentViewModel, IBarcodesOwner, ISyncEntityViewModel, IIdModel
    {
        #region Fields

        private bool _canChangeBillOfMaterials = true;

        /// <summary>
        /// Builds the next purchase rule, numbers it, and sets its unit to the company purchase
        /// size unit, or null when that setting is missing. When copying is enabled, it takes
        /// measurements from the transfer or selling rule at the index this rule will occupy.
        /// </summary>
        private void AddNewPurchaseCartonCBMRule()
        {
            var vm = DependencyLocatorBase.Initialize<CartonCBMRuleViewModel>();
            // Pre-increment makes numbering start at 1. The counter must match the list count,
            // which the remove methods restore by renumbering.
            vm.RuleNumber = ++PurchaseCartonCBMRulesCount;
            vm.ParentViewModel = this;
            vm.RuleType = CartonCBMRuleType.PurchaseCarton;
            vm.UnitOfMeasureId = CompanySettingsPurchaseSizeUom?.Id;

            // The index is the purchase count before the add. For example, with 2 purchase rules
            // and 3 transfer rules, transfer rule [2] (the third) is copied into the new third
            // purchase rule.
            if (CopyPackageRuleToAllTransferPurchaseSelling && TransferCartonCBMRules.Count > PurchaseCartonCBMRules.Count)
            {
                var lastPurchaseCartonCbmRulesCount = PurchaseCartonCBMRules.Count;
                var rule = TransferCartonCBMRules[lastPurchaseCartonCbmRulesCount];
                CopyFullCartonCBMRule(vm, rule);
            }

            // This check runs after the transfer copy. When both lists are longer, the selling
            // rule's values overwrite the ones just copied from the transfer rule.
            if (CopyPackageRuleToAllTransferPurchaseSelling && SellingCartonCBMRules.Count > PurchaseCartonCBMRules.Count)
            {
                var lastPurchaseCartonCbmRulesCount = PurchaseCartonCBMRules.Count;
                var rule = SellingCartonCBMRules[lastPurchaseCartonCbmRulesCount];
                CopyFullCartonCBMRule(vm, rule);
            }

            // The rule is added only after copying, so both index lookups above used the count
            // from before the add.
            PurchaseCartonCBMRules.Add(vm);

            ParentViewModel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Mirrors AddNewPurchaseCartonCBMRule with the selling counter and the selling size unit.
        /// Here transfer is copied first and purchase second, so the purchase rule wins when both
        /// lists are longer.
        /// </summary>
        private void AddNewSellingCartonCBMRule()
        {
            var vm = DependencyLocatorBase.Initialize<CartonCBMRuleViewModel>();
            vm.RuleNumber = ++SellingCartonCBMRulesCount;
            vm.ParentViewModel = this;
            vm.RuleType = CartonCBMRuleType.SellingCarton;
            vm.UnitOfMeasureId = CompanySettingsSellingSizeUom?.Id;

            if (CopyPackageRuleToAllTransferPurchaseSelling && TransferCartonCBMRules.Count > SellingCartonCBMRules.Count)
            {
                var lastSellingCartonCbmRulesCount = SellingCartonCBMRules.Count;
                var rule = TransferCartonCBMRules[lastSellingCartonCbmRulesCount];
                CopyFullCartonCBMRule(vm, rule);
            }

            // With 1 selling rule and 2 purchase rules, purchase rule [1] is copied into the new
            // second selling rule.
            if (CopyPackageRuleToAllTransferPurchaseSelling && PurchaseCartonCBMRules.Count > SellingCartonCBMRules.Count)
            {
                var lastSellingCartonCbmRulesCount = SellingCartonCBMRules.Count;
                var rule = PurchaseCartonCBMRules[lastSellingCartonCbmRulesCount];
                CopyFullCartonCBMRule(vm, rule);
            }

            SellingCartonCBMRules.Add(vm);
            // The price level list keeps the rule's model, so selling rules also show up for price
            // levels. The remove path takes the model out of this list again.
            SellingCartonsForPriceLevel.Add(vm.Model);

            ParentViewModel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Copies quantities, carton dimensions, CBM, weights, pallet and square-foot values, the
        /// default and round-up flags, and the case unit from rule into vm. RuleNumber, RuleType,
        /// UnitOfMeasureId and ParentViewModel are not touched, so the new rule keeps the list
        /// identity its caller gave it. The source's IsDefault flag is copied as is.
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
            vm.SqFtPerCase = rule.SqFtPerCase;
            vm.SqFtPerPallet = rule.SqFtPerPallet;
            vm.WeightPerPallet = rule.WeightPerPallet;
            vm.IsDefault = rule.IsDefault;
            vm.RoundUp = rule.RoundUp;
            // The case unit and its quantity are passed together through UpdateCaseUom instead of
            // being set as two separate properties.
            vm.UpdateCaseUom(rule.CaseUnitOfMeasure, rule.QtyInCaseUom);
        }

        /// <summary>
        /// After the removal, the remaining rules are renumbered 1..n in list order, and the
        /// counter ends at n. For example, removing rule 2 of 3 turns the old rule 3 into rule 2
        /// and leaves the counter at 2, so the next added rule gets number 3.
        /// </summary>
        private void RemovePurchaseCartonCBMRule(CartonCBMRuleViewModel vm)
        {
            PurchaseCartonCBMRules.Remove(vm);

            PurchaseCartonCBMRulesCount = 0;
            foreach (var purchaseCartonCbmRule in PurchaseCartonCBMRules)
            {
                purchaseCartonCbmRule.RuleNumber = ++PurchaseCartonCBMRulesCount;
            }

            ParentViewModel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Also takes the rule's model out of the price-level list, which keeps that list in step
        /// with SellingCartonCBMRules. Renumbering works as it does for purchase rules.
        /// </summary>
        private void RemoveSellingCartonCBMRule(CartonCBMRuleViewModel vm)
        {
            SellingCartonCBMRules.Remove(vm);
            SellingCartonsForPriceLevel.Remove(vm.Model);

            SellingCartonCBMRulesCount = 0;
            foreach (var sellingCartonCbmRule in SellingCartonCBMRules)
            {
                sellingCartonCbmRule.RuleNumber = ++SellingCartonCBMRulesCount;
            }

            ParentViewModel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Transfer rules are renumbered like the other lists. There is no price-level list to
        /// update here.
        /// </summary>
        private void RemoveTransferCartonCBMRule(CartonCBMRuleViewModel vm)
        {
            TransferCartonCBMRules.Remove(vm);

            TransferCartonCBMRulesCount = 0;
            foreach (var transferCartonCbmRule in TransferCartonCBMRules)
            {
                transferCartonCbmRule.RuleNumber = ++TransferCartonCBMRulesCount;
            }

            ParentViewModel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Creates one rule for each unit in the selected unit-of-measure set and appends them to
        /// the list for the given type. Existing rules are kept, and numbering continues from the
        /// current counter. The method returns without doing anything only when both the base unit
        /// and the selected set are null.
        /// </summary>
        private async Task PrefillCaseUomAsync(CartonCBMRuleType type)
        {
            if (BaseUnitOfMeasure is null && SelectedUnitOfMeasureSet is null)
            {
                return;
            }

            // The wait indicator is switched off in the finally block, so an exception in the
            // search or in rule initialization does not leave it on.
            ParentViewModel.Wait(true);

            try
            {
                // When only the base unit is set, the set id passed here is null. Take
                // int.MaxValue asks for every unit in a single page.
                var uomList = await _unitOfMeasureManager.SearchBySetId(new UnitOfMeasureFilter { UnitOfMeasureSetId = SelectedUnitOfMeasureSet?.Id, Skip = 0, Take = int.MaxValue });

                // The target list is looked up once. Every unit found goes into that same list.
                var rules = GetRulesByType(type);

                foreach (var uom in uomList)
                {
                    // CreateRule raises the counter for this type, so a set with three units (for
                    // example with Coef 1, 12 and 144) yields three new rules. These are numbered
                    // after the existing ones, with case quantities 1, 12 and 144.
                    var rule = CreateRule(type);

                    // Initialize is awaited before the case unit and quantity are set, so these
                    // two values are written last.
                    await rule.Initialize();

                    rule.CaseUnitOfMeasure = uom;
                    rule.QtyInCaseUom = uom.Coef;
                    rules.Add(rule);
                }
            }
            finally
            {
                ParentViewModel.Wait(false);
            }
        }

        /// <summary>
        /// Builds a numbered rule of the given type with its parent and size unit set. It neither
        /// copies values nor adds the rule to a list; the caller does that. The counter is raised
        /// as soon as this is called. The default branch covers TransferCarton and any other value,
        /// and it uses the transfer counter.
        /// </summary>
        private CartonCBMRuleViewModel CreateRule(CartonCBMRuleType type)
        {
            switch (type)
            {
                case CartonCBMRuleType.SellingCarton:
                    var vm = DependencyLocatorBase.Initialize<CartonCBMRuleViewModel>();
                    vm.RuleNumber = ++SellingCartonCBMRulesCount;
                    vm.ParentViewModel = this;
                    vm.RuleType = CartonCBMRuleType.SellingCarton;
                    vm.UnitOfMeasureId = CompanySettingsSellingSizeUom?.Id;

                    return vm;
                case CartonCBMRuleType.PurchaseCarton:
                    var vm2 = DependencyLocatorBase.Initialize<CartonCBMRuleViewModel>();
                    vm2.RuleNumber = ++PurchaseCartonCBMRulesCount;
                    vm2.ParentViewModel = this;
                    vm2.RuleType = CartonCBMRuleType.PurchaseCarton;
                    vm2.UnitOfMeasureId = CompanySettingsPurchaseSizeUom?.Id;

                    return vm2;
                default:
                    var vm3 = DependencyLocatorBase.Initialize<CartonCBMRuleViewModel>();
                    vm3.RuleNumber = ++TransferCartonCBMRulesCount;
                    vm3.ParentViewModel = this;
                    vm3.RuleType = CartonCBMRuleType.TransferCarton;
                    // Transfer rules take the company purchase size unit.
                    vm3.UnitOfMeasureId = CompanySettingsPurchaseSizeUom?.Id;

                    return vm3;
            }
        }
        #endregion
        #region [Split carrier]

        public CarrierDto SplitCarrier { get => _splitCarrier; set => SetProperty(() => SplitCarrier, ref _splitCarrier, value); }

        /// <summary>
        /// The setter always raises the change, even for the same instance, so a new collection
        /// assigned on a first-page search is re-read by the view.
        /// </summary>
        public ObservableRangeCollection<CarrierDto> SplitCarriers
        {
            get => _splitCarriers;
            set
            {
                _splitCarriers = value;
                RaisePropertyChanged(() => SplitCarriers);
            }
        }

        /// <summary>
        /// One cubic meter is about 61,023.7441 cubic inches, so dividing a cubic-inch volume by
        /// this value gives CBM.
        /// </summary>
        public readonly decimal CBMDivider = 61023.7441m;

        /// <summary>
        /// Bound to the carrier lookup. The view passes the typed text along with the paging
        /// offsets in a SearchFilterModel.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchSplitCarriersByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchSplitCarriersByNameCommand, SearchSplitCarriers);

        /// <summary>
        /// Searches active carriers by name, one page at a time. Skip 0 means a new search and
        /// replaces the list; any other offset appends the page. For example, Skip 0 Take 20 loads
        /// the first 20 carriers, and Skip 20 adds the next ones. It returns false when the page is
        /// empty.
        /// </summary>
        private async Task<bool> SearchSplitCarriers(SearchFilterModel filter)
        {
            var carriers = await _carrierService.Search(new CarrierFilter { Name = filter.Search, Skip = filter.Skip, Take = filter.Take, ActiveState = ActiveState.Active });

            if (filter.Skip == 0)
                SplitCarriers = new(carriers);
            else
                SplitCarriers.AddRange(carriers);

            return carriers.Any();
        }
        #endregion

        /// <summary>
        /// Starts empty and can be replaced through the public setter.
        /// </summary>
        public List<ItemBarcodeDto> BarcodesForRemove { get; set; } = new List<ItemBarcodeDto>();

        /// <summary>
        /// The null entry means the item uses the company-level setting. The other two entries pick
        /// a scope explicitly.
        /// </summary>
        public IReadOnlyList<SafetyStockPoRequestScopeOption> SafetyStockPoRequestScopeOptions { get; } = new[]
        {
            new SafetyStockPoRequestScopeOption(null, "(Follow company setting)"),
            new SafetyStockPoRequestScopeOption(OMS.Shared.Common.Enums.Settings.SafetyStockPoRequestScope.AllStores, "All stores"),
            new SafetyStockPoRequestScopeOption(OMS.Shared.Common.Enums.Settings.SafetyStockPoRequestScope.TriggeredStoreOnly, "Triggered store only")
        };
        /// <summary>
        /// Both collections start empty and can be replaced through their setters.
        /// </summary>
        public ObservableRangeCollection<ItemGroupItemViewModel> GroupItems { get; set; } = new();
        public ObservableRangeCollection<ItemGroupCategoryViewModel> GroupCategories { get; set; } = new();
        #region Constructors
        /// <summary>
        /// Stores the injected services and panels and passes the first four arguments to the base
        /// class. Each child editor gets this view model as its ParentViewModel, and the
        /// collections that the carton and price code use are created before any rule is added.
        /// </summary>
        public ItemEditViewModel(IValidationManager validationManager, ViewParams viewParams
            , DepartmentService departmentService
            , ItemService itemService, NavigationExplorer navigationExplorer
            , UnitOfMeasureManager unitOfMeasureManager
            , ItemGroupService itemGroupService
            , ChartOfAccountService accountService
            , Messenger messenger, TaxCodeService taxCodeService
            , WorkOrderService workOrderService, NavigationManager navigationManager
            , LinkedItemVendorsEditViewModel linkedItemVendorsEditViewModel,
            MessageDialog messageDialog, DimensionsEditViewModel dimensionsEditViewModel,
            RelatedItemsEditViewModel relatedItemsEditViewModel,
            SubstitutedItemsEditViewModel substitutedItemsEditViewModel
            , CompanySettingsProvider companySettingsProvider
            , BrandService brandService
            , CategoryService categoryService
            , ItemLinkedCustomersListViewModel itemLinkedCustomersListViewModel
            , Customer.CustomerEditViewModel.ItemPricing.AssignPriceDetailedPanelViewModel<ItemLinkedCustomerViewModel, ItemLinkedCustomerDto> assignPriceDetailedPanelViewModel
            , ItemListCostHistoryViewModel itemListCostHistoryPanel
            , LinkedItemsVendorsViewModel linkedItemsVendorsViewModel
            , ModulesViewModel modulesViewModel
            , FileStorageService fileStorageService
            , IWeightManager weightManager
            , DutyTariffService dutyTariffService
            , ItemClassService itemClassService
            , WarehouseService warehouseService
            , CarrierService carrierService
            , ECommerceServiceTypeService serviceTypeService
            , EcommerceShippingScheduleService ecommerceShippingScheduleService
            , SyncEntityManager syncEntityManager
            , IAppConfig appConfig
            , IFormBuilderSettingsManager formBuilderSettingsManager
            , ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel
            , ItemMasterSettingsService itemMasterSettingsService
            , CustomFieldService customFieldService
            , ItemEditInitManager itemEditInitManager
            , CompanyMasterSettingsService companyMasterSettingsService
            , MessageBroker messageBroker
            ) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _departmentService = departmentService;
            _itemService = itemService;
            _accountService = accountService;
            _itemGroupService = itemGroupService;
            _taxCodeService = taxCodeService;
            _unitOfMeasureManager = unitOfMeasureManager;
            _workOrderService = workOrderService;
            _messageDialog = messageDialog;
            _companySettingsProvider = companySettingsProvider;
            _navigationExplorer = navigationExplorer;
            _brandService = brandService;
            _categoryService = categoryService;
            _dutyTariffService = dutyTariffService;
            _itemClassService = itemClassService;
            _carrierService = carrierService;
            _serviceTypeService = serviceTypeService;
            _ecommerceShippingScheduleService = ecommerceShippingScheduleService;
            _syncEntityManager = syncEntityManager;
            _appConfig = appConfig;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _warehouseService = warehouseService;
            _itemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;
            _itemMasterSettingsService = itemMasterSettingsService;
            _customFieldService = customFieldService;
            _itemEditInitManager = itemEditInitManager;
            _companyMasterSettingsService = companyMasterSettingsService;
            _messageBroker = messageBroker;

            _linkedItemsVendorsPanel = linkedItemsVendorsViewModel;
            _assignPriceDetailedPanel = assignPriceDetailedPanelViewModel;
            _itemListCostHistoryPanel = itemListCostHistoryPanel;

            ModulesViewModel = modulesViewModel;
            DimensionsEdit = dimensionsEditViewModel;
            DimensionsEdit.ParentViewModel = this;
            LinkedItemVendorsEdit = linkedItemVendorsEditViewModel;
            LinkedItemVendorsEdit.ParentViewModel = this;
            ItemLinkedCustomersListViewModel = itemLinkedCustomersListViewModel;
            ItemLinkedCustomersListViewModel.ParentViewModel = this;
            RelatedItemsEdit = relatedItemsEditViewModel;
            RelatedItemsEdit.ParentViewModel = this;
            SubstitutedItemsEdit = substitutedItemsEditViewModel;
            SubstitutedItemsEdit.ParentViewModel = this;
            _fileStorageService = fileStorageService;
            _weightManager = weightManager;
            _syncRules = new List<ItemSyncRuleType>();
            _priceWarehouses = new ObservableRangeCollection<WarehouseDto>();
            // The price warehouse list starts with a single entry named "All" that has no other
            // fields set, ahead of any real warehouses.
            _priceWarehouses.Add(new WarehouseDto { Name = "All" });
            // This must exist before AddNewSellingCartonCBMRule or RemoveSellingCartonCBMRule
            // runs, because both use it through SellingCartonsForPriceLevel.
            _sellingCartonsForPriceLevel = new ObservableRangeCollection<CartonCBMRuleDto>();


        }
        #endregion

        #region Commands
        /// <summary>
        /// Each command property passes an expression naming itself, plus its handler, to
        /// GetCommand or GetAsyncCommand on every read.
        /// </summary>
        public DelegateCommand ViewListCostHistoryCommand => GetCommand(() => ViewListCostHistoryCommand, ViewListCostHistory);

        public AsyncDelegateCommand<SearchFilterModel> SearchDepartmentsByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchDepartmentsByNameCommand, SearchDepartmentsByName);
        /// <summary>
        /// Paged image lookup, driven by the same SearchFilterModel shape as the other searches.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchImagesCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchImagesCommand, SearchImages);

        /// <summary>
        /// CanUploadImage controls whether the upload command can run.
        /// </summary>
        public SimpleAsyncDelegateCommand UploadImageCommand =>
            GetAsyncCommand(() => UploadImageCommand, UploadImage, CanUploadImage);

        /// <summary>
        /// The add-new commands take a string argument, the typed name, and pass it to their
        /// handlers.
        /// </summary>
        public DelegateCommand AddNewDepartmentCommand =>
           GetCommand<DelegateCommand, string>(() => AddNewDepartmentCommand, AddNewDepartment);
        public DelegateCommand AddNewBrandCommand =>
         GetCommand<DelegateCommand, string>(() => AddNewBrandCommand, AddNewBrand);
        public DelegateCommand AddNewCategoryCommand =>
         GetCommand<DelegateCommand, string>(() => AddNewCategoryCommand, AddNewCategory);
        public DelegateCommand AddNewItemClassCommand =>
        GetCommand<DelegateCommand, string>(() => AddNewItemClassCommand, AddNewItemClass);
        /// <summary>
        /// The tax code and account searches share the SearchFilterModel paging shape used by the
        /// carrier search.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchTaxCodesByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchTaxCodesByNameCommand, SearchTaxCodesByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchIncomeAccountByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchIncomeAccountByNameCommand, SearchIncomeAccountByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchAssetAccountByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAssetAccountByNameCommand, SearchAssetAccountByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchSoldAccountByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchSoldAccountByNameCommand, SearchSoldAccountByName);

        /// <summary>
        /// Runs AddBarcode with no parameter.
        /// </summary>
        public DelegateCommand AddBarcodeCommand => GetCommand(() => AddBarcodeCommand, AddBarcode);

        /// <summary>
        /// Searches candidate parent items by name, using paged SearchFilterModel input.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchParentItemsByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchParentItemsByNameCommand, SearchParentItemsByName);

        public DelegateCommand ShowImagePopupCommand => GetCommand(() => ShowImagePopupCommand, ShowImagePopup);
        #endregion
    }
}
