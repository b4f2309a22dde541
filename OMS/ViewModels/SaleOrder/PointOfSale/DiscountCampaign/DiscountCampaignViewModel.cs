/*
 * Edits one discount campaign: it loads the lookup lists and, when an id is given, the saved
 * campaign with its filters; it keeps an item grid and a customer grid in step with those filters,
 * and sends everything back to the server on save. Id must come from the view parameters before
 * InitializeInternal runs, because it decides whether a saved campaign is loaded. Both grids share
 * one pattern: Items or Customers is replaced with a new collection of filled rows, then
 * ActionAfterLoad or FillEmptyCustomers pads it with blank rows up to EmptyLinesCount. Coupon
 * numbers for the campaign and for each row are checked for uniqueness by the server through
 * ValidateCoupon, and the result feeds validation and CanSave. Customer rows can also come from an
 * Excel import and go out to an Excel export.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DevExpress.Export.Xl;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Attributes;
using OMS.Core.Providers;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.DiscountCampaign;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.DetailedPanels.Models;
using OMS.ViewModels.Item.Interfaces;

namespace OMS.ViewModels.SaleOrder.PointOfSale.DiscountCampaign
{
    public partial class DiscountCampaignViewModel : ValidationViewModel, IHaveItemsViewModel, IDiscountCampaignCustomerParentViewModel
    {
        /// <summary>
        /// Server services used for lookups, loading, saving, coupon numbers and item loading; all
        /// are set once in the constructor.
        /// </summary>
        private readonly DiscountCampaignService _discountCampaignService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly ItemClassService _itemClassService;
        private readonly DepartmentService _departmentService;
        private readonly CustomerTypeService _customerTypeService;
        private readonly ItemService _itemService;
        private readonly DialogHelper _dialogHelper;
        private readonly IExcelHelper _excelHelper;
        private readonly MessageDialog _messageDialog;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private bool _oneTimeUse;
        /// <summary>
        /// Minimum row count for both grids. For example, a campaign loaded with 3 item rows gets
        /// 57 blank rows, for 60 in all.
        /// </summary>
        private const int EmptyLinesCount = 60;
        /// <summary>
        /// These lookup lists are filled once in InitializeInternal by assigning the fields, and
        /// are exposed through getter-only properties.
        /// </summary>
        private ObservableCollection<BrandDto> _brands;
        private ObservableCollection<NameDto> _departments;
        private ObservableCollection<NameDescriptionDto> _categories;
        private ObservableCollection<NameDescriptionDto> _itemClasses;
        private IList<CustomerTypeDto> _customerTypes;
        /// <summary>
        /// Has no initializer, so it is null for a new campaign. For a loaded campaign it also
        /// stays null when the filters carry no customer types, unlike the other selected filter
        /// lists.
        /// </summary>
        private List<CustomerTypeDto> _selectedCustomerTypes;
        private decimal? _maxOrderTotal;
        private decimal? _minOrderQty;
        private decimal? _maxOrderQty;
        private IList<PaymentTypeModel> _paymentTypes;
        /// <summary>
        /// Null for a new campaign; SaveInternal then sends null for the available payment types.
        /// </summary>
        private ObservableRangeCollection<PaymentTypeModel> _selectedPaymentTypes;
        private string _companyName;
        private string _couponNumber;
        private bool _couponBase;
        private DateTime? _campaignPeriodFrom;
        private DateTime? _campaignPeriodTo;
        private DiscountType _discountType;
        private decimal? _discountValue;
        private decimal? _everyItemWithDiscountCount;
        private bool _isInActive;
        private decimal? _minOrderTotal;
        private bool _exclude;
        private bool _selectedAll;
        private bool _selectedAllCustomers;
        private bool _campaignValidOnlyForSelectedCustomers;
        /// <summary>
        /// Both grids start empty and are replaced as whole collections on load, delete, import and
        /// inventory changes, then padded again.
        /// </summary>
        private ObservableRangeCollection<DiscountCampaignItemViewModel> _items = new ObservableRangeCollection<DiscountCampaignItemViewModel>();
        private ObservableRangeCollection<DiscountCampaignCustomerViewModel> _customers = new ObservableRangeCollection<DiscountCampaignCustomerViewModel>();
        /// <summary>
        /// Start as empty lists, so a new campaign saves empty filter lists rather than null. A
        /// loaded campaign keeps these defaults when its filter list is null.
        /// </summary>
        private List<BrandDto> _selectedBrands = new List<BrandDto>();
        private List<NameDescriptionDto> _selectedCategories = new List<NameDescriptionDto>();
        private List<NameDescriptionDto> _selectedItemClasses = new List<NameDescriptionDto>();
        private List<NameDto> _selectedDepartment = new List<NameDto>();
        /// <summary>
        /// Starts true, so the coupon number shows no uniqueness error before the first server
        /// answer arrives.
        /// </summary>
        private bool _isCouponNumberUnique = true;

        /// <summary>
        /// Makes this view model the parent of both side panels and watches InventoryItems. From
        /// then on, any change to that collection loads the matching selling items into the item
        /// grid.
        /// </summary>
        public DiscountCampaignViewModel(
            IValidationManager validationManager,
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            DiscountCampaignService discountCampaignService,
            BrandService brandService,
            ItemClassService itemClassService,
            CategoryService categoryService,
            DepartmentService departmentService,
            CustomerTypeService customerTypeService,
            ItemService itemService,
            ItemListDetailedPanelViewModel itemListDetailedPanelViewModel,
            DiscountCampaignLinkCustomersPanelViewModel discountCampaignLinkCustomersPanelViewModel,
            DialogHelper dialogHelper,
            IExcelHelper excelHelper,
            MessageDialog messageDialog,
            CompanySettingsProvider settingsProvider)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _discountCampaignService = discountCampaignService;
            _brandService = brandService;
            _itemClassService = itemClassService;
            _categoryService = categoryService;
            _departmentService = departmentService;
            _customerTypeService = customerTypeService;
            _itemService = itemService;
            _dialogHelper = dialogHelper;
            _excelHelper = excelHelper;
            _messageDialog = messageDialog;
            _companySettingsProvider = settingsProvider;
            ItemListDetailedPanelViewModel = itemListDetailedPanelViewModel;
            ItemListDetailedPanelViewModel.ParentViewModel = this;
            DiscountCampaignLinkCustomersPanelViewModel = discountCampaignLinkCustomersPanelViewModel;
            DiscountCampaignLinkCustomersPanelViewModel.ParentViewModel = this;
            InventoryItems = new ObservableRangeCollection<NameDto>();
            // CollectionChangedEventManager is WPF's weak event manager, so the subscription does
            // not keep this view model alive through InventoryItems.
            CollectionChangedEventManager.AddHandler(InventoryItems, InventoryItemsOnCollectionChanged);
        }

        /// <summary>
        /// The command parameter is the hosting control, which Save closes after saving.
        /// </summary>
        public DelegateCommand SaveCommand =>
            GetCommand<DelegateCommand, BaseChildControl>(() => SaveCommand, Save, CanSave);

        public DelegateCommand DeleteCommand =>
            GetCommand<DelegateCommand>(() => DeleteCommand, Delete, CanDelete);

        public DelegateCommand DeleteCustomerCommand =>
            GetCommand<DelegateCommand>(() => DeleteCustomerCommand, DeleteCustomer, CanDeleteCustomer);

        /// <summary>
        /// Closes the hosting control as a cancel, without saving.
        /// </summary>
        public DelegateCommand CloseDialogCommand =>
            GetCommand<DelegateCommand, BaseChildControl>(() => CloseDialogCommand, CloseDialog, null);

        /// <summary>
        /// Enabled only while CouponBase is set.
        /// </summary>
        public SimpleAsyncDelegateCommand GenerateNumberCommand =>
            GetAsyncCommand<SimpleAsyncDelegateCommand>(() => GenerateNumberCommand, GenerateNumber, CanGenerateNumber);

        /// <summary>
        /// Also needs CouponBase, plus at least one selected customer row that has a customer.
        /// </summary>
        public SimpleAsyncDelegateCommand GenerateCustomerNumbersCommand =>
            GetAsyncCommand<SimpleAsyncDelegateCommand>(() => GenerateCustomerNumbersCommand, GenerateCustomersNumber, CanGenerateCustomersNumber);

        public SimpleAsyncDelegateCommand ExportCustomersToExcelCommand =>
            GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ExportCustomersToExcelCommand, ExportCustomersToExcel, null);

        public SimpleAsyncDelegateCommand ImportCustomersFromExcelCommand =>
            GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ImportCustomersFromExcelCommand, ImportCustomersFromExcel, null);

        public DelegateCommand SelectAllCommand =>
            GetCommand<DelegateCommand>(() => SelectAllCommand, SelectAll, null);

        public DelegateCommand SelectAllCustomersCommand =>
            GetCommand<DelegateCommand>(() => SelectAllCustomersCommand, SelectAllCustomers, null);

        /// <summary>
        /// Opens the item list panel without a model.
        /// </summary>
        public DelegateCommand OpenItemListCommand =>
            GetCommand<DelegateCommand>(() => OpenItemListCommand, () => ItemListDetailedPanelViewModel.Show((ItemListDetailedPanelModel)null), null);

        /// <summary>
        /// The parameter is the item row whose linked customers the panel shows.
        /// </summary>
        public DelegateCommand ShowCustomersCommand =>
            GetCommand<DelegateCommand, DiscountCampaignItemViewModel>(() => ShowCustomersCommand, x => DiscountCampaignLinkCustomersPanelViewModel.Show(x), null);

        public ItemListDetailedPanelViewModel ItemListDetailedPanelViewModel { get; set; }

        public DiscountCampaignLinkCustomersPanelViewModel DiscountCampaignLinkCustomersPanelViewModel { get; set; }

        public ObservableRangeCollection<NameDto> InventoryItems { get; set; }

        /// <summary>
        /// The setter raises the change with false for skipCanExecuteRaise and true for
        /// forceImmediateExecute, as those parameters are named in
        /// IHaveItemsViewModel.RaisePropertyChanged.
        /// </summary>
        public ObservableRangeCollection<DiscountCampaignItemViewModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items, false, true);
            }
        }

        public ObservableRangeCollection<DiscountCampaignCustomerViewModel> Customers
        {
            get => _customers;
            set
            {
                _customers = value;
                RaisePropertyChanged(() => Customers, false, true);
            }
        }

        /// <summary>
        /// Null for a new campaign. It is read from the view parameters and updated from the
        /// server's answer after a save.
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        /// A cached value, recomputed only in SelectionChanged; SelectAll reads it to decide which
        /// way to toggle.
        /// </summary>
        public bool SelectedAll => _selectedAll;

        public bool SelectedAllCustomers => _selectedAllCustomers;

        [RequiredRule]
        public string CompanyName { get => _companyName; set => SetProperty(() => CompanyName, ref _companyName, value); }

        public bool CouponBase { get => _couponBase; set { _couponBase = value; RaisePropertyChanged(() => CouponBase, false, true); } }

        public bool OneTimeUse { get => _oneTimeUse; set { _oneTimeUse = value; RaisePropertyChanged(() => OneTimeUse, false, true); } }

        /// <summary>
        /// Set by ValidateCouponNumber after the server answers. The early return skips work when
        /// the answer is unchanged. A change re-runs validation of CouponNumber, whose rule reads
        /// this flag by name, and then refreshes the commands so CanSave sees the new error state.
        /// </summary>
        public bool IsCouponNumberUnique
        {
            get => _isCouponNumberUnique;
            set
            {
                if (value == _isCouponNumberUnique)
                {
                    return;
                }

                _isCouponNumberUnique = value;
                Validate(() => CouponNumber);
                this.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The rule finds the flag through the string "IsCouponNumberUnique", so renaming that
        /// property breaks the check.
        /// </summary>
        [ServerUniqueRule(IsUniqueProperty = "IsCouponNumberUnique", ErrorMessage = "Coupon number is not unique.")]
        public string CouponNumber
        {
            get => _couponNumber;
            set
            {
                SetProperty(() => CouponNumber, ref _couponNumber, value);
                // The server check is not awaited, so IsCouponNumberUnique changes only after the
                // setter has already returned.
                ValidateCouponNumber().Forget();
            }
        }

        public DateTime? CampaignPeriodFrom { get => _campaignPeriodFrom; set { _campaignPeriodFrom = value; RaisePropertyChanged(() => CampaignPeriodFrom, false, true); } }

        public DateTime? CampaignPeriodTo { get => _campaignPeriodTo; set { _campaignPeriodTo = value; RaisePropertyChanged(() => CampaignPeriodTo, false, true); } }

        public DiscountType DiscountType { get => _discountType; set { _discountType = value; RaisePropertyChanged(() => DiscountType, false, true); } }

        [RequiredRule]
        public decimal? DiscountValue { get => _discountValue; set => SetProperty(() => DiscountValue, ref _discountValue, value); }

        public decimal? MinOrderTotal { get => _minOrderTotal; set { _minOrderTotal = value; RaisePropertyChanged(() => MinOrderTotal, false, true); } }

        public decimal? MaxOrderTotal { get => _maxOrderTotal; set { _maxOrderTotal = value; RaisePropertyChanged(() => MaxOrderTotal, false, true); } }

        public decimal? MinOrderQty { get => _minOrderQty; set { _minOrderQty = value; RaisePropertyChanged(() => MinOrderQty, false, true); } }

        public decimal? MaxOrderQty { get => _maxOrderQty; set { _maxOrderQty = value; RaisePropertyChanged(() => MaxOrderQty, false, true); } }

        public decimal? EveryItemWithDiscountCount { get => _everyItemWithDiscountCount; set { _everyItemWithDiscountCount = value; RaisePropertyChanged(() => EveryItemWithDiscountCount, false, true); } }

        public bool IsInActive { get => _isInActive; set { _isInActive = value; RaisePropertyChanged(() => IsInActive, false, true); } }

        public bool CampaignValidOnlyForSelectedCustomers { get => _campaignValidOnlyForSelectedCustomers; set { _campaignValidOnlyForSelectedCustomers = value; RaisePropertyChanged(() => CampaignValidOnlyForSelectedCustomers, false, true); } }

        public ObservableCollection<BrandDto> Brands => _brands;

        public List<BrandDto> SelectedBrands { get => _selectedBrands; set => SetProperty(() => SelectedBrands, ref _selectedBrands, value); }

        public ObservableCollection<NameDescriptionDto> Categories => _categories;

        public List<NameDescriptionDto> SelectedCategories { get => _selectedCategories; set => SetProperty(() => SelectedCategories, ref _selectedCategories, value); }

        public ObservableCollection<NameDescriptionDto> ItemClasses => _itemClasses;

        public List<NameDescriptionDto> SelectedItemClasses { get => _selectedItemClasses; set => SetProperty(() => SelectedItemClasses, ref _selectedItemClasses, value); }

        public ObservableCollection<NameDto> Departments => _departments;

        public List<NameDto> SelectedDepartment { get => _selectedDepartment; set => SetProperty(() => SelectedDepartment, ref _selectedDepartment, value); }

        public IList<PaymentTypeModel> PaymentTypes => _paymentTypes;

        public ObservableRangeCollection<PaymentTypeModel> SelectedPaymentTypes { get => _selectedPaymentTypes; set => SetProperty(() => SelectedPaymentTypes, ref _selectedPaymentTypes, value); }

        public IList<CustomerTypeDto> CustomerTypes => _customerTypes;

        public List<CustomerTypeDto> SelectedCustomerTypes { get => _selectedCustomerTypes; set => SetProperty(() => SelectedCustomerTypes, ref _selectedCustomerTypes, value); }

        public bool Exclude { get => _exclude; set { _exclude = value; RaisePropertyChanged(() => Exclude, false, true); } }

        /// <summary>
        /// Only rows with selection enabled count. If no row is enabled, All returns true for the
        /// empty set and SelectedAll becomes true.
        /// </summary>
        public void SelectionChanged()
        {
            _selectedAll = Items.Where(x => x.IsSelectionEnabled).All(x => x.Selected);
            RaisePropertyChanged(() => SelectedAll, false, true);
        }

        /// <summary>
        /// Only rows holding a customer count. A grid of only blank rows therefore gives
        /// SelectedAllCustomers = true.
        /// </summary>
        public void CustomerSelectionChanged()
        {
            _selectedAllCustomers = Customers.Where(x => x.Customer != null).All(x => x.Selected);
            RaisePropertyChanged(() => SelectedAllCustomers, false, true);
        }

        /// <summary>
        /// Appends one blank row whenever every row has an item, so the grid always has a free row
        /// to type into. An empty Items collection also passes All and gets one row.
        /// </summary>
        public void CheckAddNewItem()
        {
            if (Items.All(x => x.SelectedItem != null))
            {
                var item = DependencyLocatorBase.Resolve<DiscountCampaignItemViewModel>();
                item.ParentViewModel = this;
                item.Model = new DiscountCampaignFilterItemDto();
                item.Initialize().Forget();
                Items.Add(item);
            }
        }

        /// <summary>
        /// Same rule as CheckAddNewItem, for the customer grid; a row counts as filled when its
        /// Customer is set.
        /// </summary>
        public void CheckAddNewCustomer()
        {
            if (Customers.All(x => x.Customer != null))
            {
                var customer = DependencyLocatorBase.Resolve<DiscountCampaignCustomerViewModel>();
                customer.ParentViewModel = this;
                customer.Model = new DiscountCampaignCustomerDto();
                customer.Initialize().Forget();
                Customers.Add(customer);
            }
        }

        /// <summary>
        /// Wraps each DTO in a row view model, drops the blank rows, and puts the new rows after
        /// the filled ones before rebuilding the collection. It then pads the grid, validates every
        /// filled row and refreshes the commands.
        /// </summary>
        public void BulkAddCustomersToCampaign(List<DiscountCampaignCustomerDto> customers)
        {
            var newCustomers = customers.Select(x =>
            {
                var customer = DependencyLocatorBase.DependencyContainer.Resolve<DiscountCampaignCustomerViewModel>();
                customer.ParentViewModel = this;
                customer.Model = x;
                return customer;
            }).ToList();

            // Blank padding rows are left out here so the new customers sit directly after the
            // filled ones; FillEmptyCustomers adds the padding back afterwards.
            var allCustomers = Customers.Where(x => x.Customer != null).ToList();
            allCustomers.AddRange(newCustomers);
            Customers = new ObservableRangeCollection<DiscountCampaignCustomerViewModel>(allCustomers);

            // Initialization is started only after the rows are in Customers, and it is not
            // awaited.
            foreach (var customer in newCustomers)
            {
                customer.Initialize().Forget();
            }

            FillEmptyCustomers();
            ValidateCustomers();
            this.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The coupon check runs after base initialization, because InitializeInternal assigns
        /// _couponNumber directly and so bypasses the check in the CouponNumber setter.
        /// </summary>
        public override async Task Initialize()
        {
            await base.Initialize();
            await ValidateCouponNumber();
        }

        protected override void InitViewParamsInternal()
        {
            // A missing "Id" leaves Id null, and the view then edits a new campaign.
            Id = ViewParams.Get<long?>("Id");
        }

        /// <summary>
        /// Loads the lookup lists and, for a saved campaign, the campaign with its filters and rows;
        /// then pads the grids as ActionAfterLoad does.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            _brands = new ObservableCollection<BrandDto>(await _brandService.GetAll());
            _categories = new ObservableCollection<NameDescriptionDto>(await _categoryService.GetAllShort());
            _itemClasses = new ObservableCollection<NameDescriptionDto>(await _itemClassService.GetAllShort());
            _departments = new ObservableCollection<NameDto>(await _departmentService.GetAll());
            _customerTypes = await _customerTypeService.GetAll();
            // Payment types come from every value of the PaymentType enum, not from the server.
            _paymentTypes = Enum.GetValues(typeof(PaymentType)).Cast<PaymentType>().Select(x => new PaymentTypeModel(x)).ToList();
            // With no Id, or when the server returns null, the loading block is skipped and the
            // view gets only padded blank rows.
            var model = Id.HasValue ? await _discountCampaignService.GetById(Id.Value) : null;
            if (model != null)
            {
                // Fields are assigned directly, so no per-property notifications or coupon checks
                // fire during loading.
                _companyName = model.CompanyName;
                _couponBase = model.CouponBase;
                _couponNumber = model.CouponNumber;
                _campaignPeriodFrom = model.CampaignPeriodFrom;
                _campaignPeriodTo = model.CampaignPeriodTo;
                _discountType = model.DiscountType;
                _discountValue = model.DiscountValue;
                _everyItemWithDiscountCount = model.EveryItemWithDiscountCount;
                _isInActive = model.IsInActive;
                _oneTimeUse = model.OneTimeUse;
                _minOrderTotal = model.MinOrderTotal;
                _maxOrderTotal = model.MaxOrderTotal;
                _minOrderQty = model.MinOrderQty;
                _maxOrderQty = model.MaxOrderQty;
                _exclude = model.Exclude;
                _campaignValidOnlyForSelectedCustomers = model.CampaignValidOnlyForSelectedCustomers;
                // A null AvailablePaymentTypes makes the comparison with true fail for every
                // entry, which leaves the selection empty but not null.
                _selectedPaymentTypes = new ObservableRangeCollection<PaymentTypeModel>(_paymentTypes.Where(x => model.AvailablePaymentTypes?.Contains(x.PaymentType) == true));
                var filters = model.Filters ?? new DiscountCampaignFiltersDto();
                // When a filter list is null, the empty default list is kept.
                _selectedBrands = filters.Brands?.ToList() ?? _selectedBrands;
                _selectedCategories = filters.Categories?.ToList() ?? _selectedCategories;
                _selectedItemClasses = filters.Classes?.ToList() ?? _selectedItemClasses;
                _selectedDepartment = filters.Departments?.ToList() ?? _selectedDepartment;
                _selectedCustomerTypes = filters.CustomerTypes?.ToList();
                // The Items setter is used here, not the field, so the grid is notified of the new
                // collection.
                Items = new ObservableRangeCollection<DiscountCampaignItemViewModel>((filters.Items ?? new List<DiscountCampaignFilterItemDto>()).Select(x =>
                {
                    var item = DependencyLocatorBase.DependencyContainer.Resolve<DiscountCampaignItemViewModel>();
                    item.ParentViewModel = this;
                    item.Model = x;
                    if (item.Customers == null)
                    {
                        item.Customers = new List<DiscountCampaignCustomerDto>();
                    }

                    return item;
                }).ToList());
                Customers = new ObservableRangeCollection<DiscountCampaignCustomerViewModel>((filters.Customers ?? new List<DiscountCampaignCustomerDto>()).Select(x =>
                {
                    var customer = DependencyLocatorBase.DependencyContainer.Resolve<DiscountCampaignCustomerViewModel>();
                    customer.ParentViewModel = this;
                    customer.Model = x;
                    return customer;
                }).ToList());
                // Row initialization starts on copies of both collections, only after both are
                // assigned, and is not awaited.
                Items.ToList().ForEach(x => x.Initialize().Forget());
                Customers.ToList().ForEach(x => x.Initialize().Forget());
            }

            // Runs for new and loaded campaigns alike, so both grids get their padding and the
            // customer rows are validated.
            ActionAfterLoad();
            return true;
        }

        /// <summary>
        /// Destroys the item list panel and clears the reference before the base clean-up runs.
        /// </summary>
        protected override void DestroyInternal()
        {
            if (ItemListDetailedPanelViewModel != null)
            {
                ItemListDetailedPanelViewModel.Destroy();
                ItemListDetailedPanelViewModel = null;
            }

            base.DestroyInternal();
        }

        /// <summary>
        /// Pads Items to EmptyLinesCount, adds a free row if needed, pads and validates the
        /// customer grid, and refreshes the commands. Delete, DeleteCustomer and inventory changes
        /// call it after replacing a collection.
        /// </summary>
        protected void ActionAfterLoad()
        {
            if (Items.Count < EmptyLinesCount)
            {
                var emptyItems = new List<DiscountCampaignItemViewModel>();
                // Items does not change until AddRange, so the loop adds exactly EmptyLinesCount -
                // Items.Count rows. For example, with 10 rows it adds 50.
                for (int i = 0; i < EmptyLinesCount - Items.Count; i++)
                {
                    var item = DependencyLocatorBase.DependencyContainer.Resolve<DiscountCampaignItemViewModel>();
                    item.ParentViewModel = this;
                    item.Model = new DiscountCampaignFilterItemDto();
                    if (item.Customers == null)
                    {
                        item.Customers = new List<DiscountCampaignCustomerDto>();
                    }

                    item.Initialize().Forget();
                    emptyItems.Add(item);
                }

                Items.AddRange(emptyItems);
            }

            // With 60 or more rows and all of them filled, this adds the one free row that the
            // padding did not.
            CheckAddNewItem();
            FillEmptyCustomers();
            ValidateCustomers();
            this.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Same padding as for items: 60 minus the current count, then one extra free row if every
        /// row is filled.
        /// </summary>
        private void FillEmptyCustomers()
        {
            if (Customers.Count < EmptyLinesCount)
            {
                var emptyCustomers = new List<DiscountCampaignCustomerViewModel>();
                for (int i = 0; i < EmptyLinesCount - Customers.Count; i++)
                {
                    var customer = DependencyLocatorBase.DependencyContainer.Resolve<DiscountCampaignCustomerViewModel>();
                    customer.ParentViewModel = this;
                    customer.Model = new DiscountCampaignCustomerDto();
                    customer.Initialize().Forget();
                    emptyCustomers.Add(customer);
                }

                Customers.AddRange(emptyCustomers);
            }

            CheckAddNewCustomer();
        }

        /// <summary>
        /// Only rows holding a customer are validated. Each row's coupon uniqueness check is
        /// started without being awaited.
        /// </summary>
        private void ValidateCustomers()
        {
            foreach (var customer in Customers.Where(x => x.Customer != null))
            {
                customer.Validate(() => customer.Customer);
                customer.ValidateCouponNumber().Forget();
            }
        }

        /// <summary>
        /// Sends the campaign as edited, with its filled item and customer rows and its filters, and
        /// keeps the id the server gives it.
        /// </summary>
        private async Task SaveInternal()
        {
            // The finally block turns the busy state off even if the server call throws.
            Wait(true);

            try
            {
                // Blank padding rows are filtered out, so only rows with an item or a customer are
                // saved. A null DiscountValue is sent as 0.
                var saved = await _discountCampaignService.Save(new DiscountCampaignDto
                {
                    Id = Id,
                    CompanyName = CompanyName,
                    CouponBase = CouponBase,
                    CouponNumber = CouponNumber,
                    CampaignPeriodFrom = CampaignPeriodFrom,
                    CampaignPeriodTo = CampaignPeriodTo,
                    DiscountType = DiscountType,
                    DiscountValue = DiscountValue.GetValueOrDefault(),
                    EveryItemWithDiscountCount = EveryItemWithDiscountCount,
                    IsInActive = IsInActive,
                    OneTimeUse = OneTimeUse,
                    MinOrderTotal = MinOrderTotal,
                    MaxOrderTotal = MaxOrderTotal,
                    MinOrderQty = MinOrderQty,
                    MaxOrderQty = MaxOrderQty,
                    Exclude = Exclude,
                    CampaignValidOnlyForSelectedCustomers = CampaignValidOnlyForSelectedCustomers,
                    AvailablePaymentTypes = SelectedPaymentTypes?.Select(x => x.PaymentType).ToList(),
                    Filters = new DiscountCampaignFiltersDto
                    {
                        Items = Items.Where(x => x.SelectedItem != null).Select(x => x.Model).ToList(),
                        Customers = Customers.Where(x => x.Customer != null).Select(x => x.Model).ToList(),
                        Brands = SelectedBrands,
                        Categories = SelectedCategories,
                        Classes = SelectedItemClasses,
                        Departments = SelectedDepartment,
                        CustomerTypes = SelectedCustomerTypes
                    }
                });

                // If the server returns nothing, the current Id is kept.
                Id = saved?.Id ?? Id;
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Reads customers and their discount terms from an Excel file, has the server match them
        /// to customers, and adds the matched ones to the campaign.
        /// </summary>
        private async Task ImportCustomersFromExcel()
        {
            var parseResult = await _excelHelper.UploadFile<OMS.Models.Shared.ExcelModels.DiscountCampaignCustomersExcelInfo>(OMS.Shared.Common.Enums.ExcelUploadObjectType.DiscountCampaignCustomers);
            // When nothing was parsed, the method returns without calling the server.
            if (parseResult?.Result == null || parseResult.Result.Count == 0)
            {
                return;
            }

            var createResult = await _discountCampaignService.CreateCustomersByInfo(parseResult.Result);
            // Only customers that the server returned are added; a null or empty answer changes
            // nothing.
            if (createResult?.Items?.Count > 0)
            {
                BulkAddCustomersToCampaign(createResult.Items.ToList());
            }
        }

        /// <summary>
        /// An async void handler. If SaveInternal throws, neither the messages nor the close
        /// happen, so the window stays open.
        /// </summary>
        private async void Save(BaseChildControl content)
        {
            await SaveInternal();
            Messenger.Send<object>(EventMessageTypes.DiscountCampaignSaved, null);
            Messenger.Send<object>(EventMessageTypes.DiscountCampaignListRefresh, null);
            NavigationManager.CloseWindow(content, new CloseParameter { IsCancel = false });
        }

        /// <summary>
        /// Every row is checked, blank rows included, along with the campaign's own errors such as
        /// a non-unique coupon number.
        /// </summary>
        private bool CanSave(BaseChildControl content)
        {
            return !HasErrors
                && Customers.All(x => !x.HasErrors)
                && Items.All(x => !x.HasErrors);
        }

        /// <summary>
        /// Keeps only rows that have selection enabled and are not selected, so rows with selection
        /// disabled are dropped too. For example, 60 rows of which 4 are enabled and 1 is selected
        /// leave 3 rows, and ActionAfterLoad adds 57 blank ones.
        /// </summary>
        private void Delete()
        {
            var remainingItems = Items.Where(x => x.IsSelectionEnabled && !x.Selected);
            Items = new ObservableRangeCollection<DiscountCampaignItemViewModel>(remainingItems);
            ActionAfterLoad();
        }

        private bool CanDelete()
        {
            // Any selected row counts, whether or not its selection is enabled.
            return Items.Any(x => x.Selected);
        }

        /// <summary>
        /// Keeps the filled, unselected customer rows. ActionAfterLoad then pads both grids and
        /// revalidates the remaining customers.
        /// </summary>
        private void DeleteCustomer()
        {
            var remainingCustomers = Customers.Where(x => x.Customer != null && !x.Selected);
            Customers = new ObservableRangeCollection<DiscountCampaignCustomerViewModel>(remainingCustomers);
            ActionAfterLoad();
        }

        private bool CanDeleteCustomer()
        {
            return Customers.Any(x => x.Selected);
        }

        private void CloseDialog(BaseChildControl content)
        {
            NavigationManager.CloseWindow(content, new CloseParameter { IsCancel = true });
        }

        /// <summary>
        /// Asks the server for one number. An empty answer leaves the current coupon number as it
        /// is, while a new number goes through the setter and so is checked for uniqueness.
        /// </summary>
        private async Task GenerateNumber()
        {
            var numbers = await _discountCampaignService.GenerateNumber(1);
            var number = numbers?.FirstOrDefault();
            if (!string.IsNullOrEmpty(number))
            {
                CouponNumber = number;
            }
        }

        private bool CanGenerateNumber()
        {
            return CouponBase;
        }

        /// <summary>
        /// An async void handler. On any change it reloads selling items for every id now in
        /// InventoryItems, not only the ones just added, and adds those not already in the grid. It
        /// then rebuilds Items from the filled rows plus the new ones and pads the grid again.
        /// </summary>
        private async void InventoryItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Entries without an Id are skipped.
            var itemIds = InventoryItems
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .ToList();

            // The company setting is passed along as ExcludeStorageLocations when the selling
            // items are loaded.
            var settings = await _companySettingsProvider.Get();
            var sellingItems = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
            {
                Ids = itemIds,
                UomType = UnitOfMeasureBusinessObjectType.SalesOrder,
                ExcludeStorageLocations = settings.DontAutomaticallyAllocateFromStorageLocation
            });

            var existingItems = Items.Where(x => x.SelectedItem != null).ToList();
            var newItems = new List<DiscountCampaignItemViewModel>();

            foreach (var sellingItem in sellingItems)
            {
                // An item already present in a row is not added a second time.
                if (!Items.Any(x => x.SelectedItem?.Id == sellingItem.Id))
                {
                    var item = DependencyLocatorBase.DependencyContainer.Resolve<DiscountCampaignItemViewModel>();
                    item.ParentViewModel = this;
                    item.Model = new DiscountCampaignFilterItemDto();
                    item.SelectedItem = sellingItem;
                    if (item.Customers == null)
                    {
                        item.Customers = new List<DiscountCampaignCustomerDto>();
                    }

                    item.Initialize().Forget();
                    newItems.Add(item);
                }
            }

            existingItems.AddRange(newItems);
            Items = new ObservableRangeCollection<DiscountCampaignItemViewModel>(existingItems);
            ActionAfterLoad();
        }

        /// <summary>
        /// Toggles against the cached SelectedAll. When every enabled row is selected, all enabled
        /// rows are cleared; otherwise all are selected.
        /// </summary>
        private void SelectAll()
        {
            var selectableItems = Items.Where(x => x.IsSelectionEnabled).ToList();
            bool selected = !SelectedAll;
            selectableItems.ForEach(x => x.Selected = selected);
        }

        /// <summary>
        /// Same toggle as SelectAll, over the rows that hold a customer.
        /// </summary>
        private void SelectAllCustomers()
        {
            var selectableCustomers = Customers.Where(x => x.Customer != null).ToList();
            bool selected = !SelectedAllCustomers;
            selectableCustomers.ForEach(x => x.Selected = selected);
        }

        /// <summary>
        /// Numbers only the selected, filled rows that have no coupon yet. For example, 3 selected
        /// rows with 1 already numbered means 2 numbers are requested and assigned in grid order.
        /// If the server returns a different count, no row is changed.
        /// </summary>
        private async Task GenerateCustomersNumber()
        {
            var customers = Customers
                .Where(x => x.Customer != null && x.Selected && string.IsNullOrEmpty(x.CouponNumber))
                .ToList();

            var numbers = await _discountCampaignService.GenerateNumber(customers.Count);
            if (numbers?.Count == customers.Count)
            {
                for (int i = 0; i < numbers.Count; i++)
                {
                    customers[i].CouponNumber = numbers[i];
                }
            }
        }

        private bool CanGenerateCustomersNumber()
        {
            return CanGenerateNumber() && Customers.Any(x => x.Customer != null && x.Selected);
        }

        /// <summary>
        /// Passes this campaign so the server ignores the campaign's own number; for a new
        /// campaign, Id is null.
        /// </summary>
        private async Task ValidateCouponNumber()
        {
            IsCouponNumberUnique = await ValidateCoupon(CouponNumber, this, null, null);
        }

        /// <summary>
        /// Asks the server whether the coupon number is unique; the given campaign, customer or item
        /// is the one that owns the number, so its own number does not count.
        /// </summary>
        public async Task<bool> ValidateCoupon(string couponNumber, DiscountCampaignViewModel campaign = null, DiscountCampaignCustomerViewModel customer = null, DiscountCampaignItemViewModel item = null)
        {
            return await _discountCampaignService.CouponNumberIsUnique(couponNumber, campaign?.Id, customer?.Model.Id, item?.Model.Id);
        }

        /// <summary>
        /// Exports the selected rows, or every filled row when none is selected. It asks where to
        /// save, writes the workbook and opens the folder.
        /// </summary>
        private async Task ExportCustomersToExcel()
        {
            // Selection alone decides here, without a check that the row holds a customer.
            var customers = Customers
                .Where(x => x.Selected)
                .Select(x => x.Model)
                .ToList();

            if (!customers.Any())
            {
                customers = Customers
                    .Where(x => x.Customer != null)
                    .Select(x => x.Model)
                    .ToList();
            }

            if (!customers.Any())
            {
                return;
            }

            // The file name uses the company name with spaces replaced by underscores, followed by
            // the current local time.
            string companyName = CompanyName.Replace(" ", "_");
            var sfd = new SaveFileDialog
            {
                FileName = $"{companyName}_Customers_{DateTime.Now:yyyy-MM-dd-hh_mm}.xlsx",
                Filter = "XLSX|*.xlsx"
            };

            // If the dialog is cancelled, no file is written.
            if (sfd.ShowDialog().GetValueOrDefault())
            {
                var report = BuildCustomersExcelReport(customers);
                await using (var fileStream = File.Create(sfd.FileName))
                {
                    // Rewinds to the start before copying, so the whole workbook is written to the
                    // file.
                    report.Seek(0, SeekOrigin.Begin);
                    await report.CopyToAsync(fileStream);
                }

                _dialogHelper.OpenFolder(sfd.FileName, true);
            }
        }

        /// <summary>
        /// Builds one sheet named Customers, with a bold header row and one row per customer, into
        /// a MemoryStream that is left open and rewound for the caller.
        /// </summary>
        private Stream BuildCustomersExcelReport(List<DiscountCampaignCustomerDto> items)
        {
            var stream = new MemoryStream();
            using (IXlDocument document = XlExport.CreateExporter(XlDocumentFormat.Xlsx).CreateDocument(stream))
            {
                document.Options.Culture = CultureInfo.CurrentCulture;
                using (IXlSheet sheet = document.CreateSheet())
                {
                    sheet.Name = "Customers";
                    var headers = new List<string> { "Customer", "Discount", "Discount Amount", "Min Qty", "Max Qty", "Coupon #" };
                    // Pixel widths for the columns, in the same order as the headers.
                    var columnWidths = new List<int> { 120, 80, 100, 100, 100, 100 };

                    foreach (int width in columnWidths)
                    {
                        using (IXlColumn column = sheet.CreateColumn())
                        {
                            column.WidthInPixels = width;
                        }
                    }

                    using (IXlRow headerRow = sheet.CreateRow())
                    {
                        var font = new XlFont { Bold = true };
                        headerRow.ApplyFormatting(font);
                        foreach (string header in headers)
                        {
                            // The header whose position is 0, Customer, gets a solid red fill.
                            bool isFirstColumn = headers.IndexOf(header) == 0;
                            using (IXlCell cell = headerRow.CreateCell())
                            {
                                cell.Value = header;
                                if (isFirstColumn)
                                {
                                    cell.Formatting.Fill = new XlFill
                                    {
                                        PatternType = XlPatternType.Solid,
                                        ForeColor = XlColor.FromArgb(255, 0, 0)
                                    };
                                }
                            }
                        }
                    }

                    foreach (var customer in items)
                    {
                        using (IXlRow row = sheet.CreateRow())
                        {
                            // Values follow the header order. The discount type is written as its
                            // enum description, not its raw value.
                            row.BulkCells(new object[]
                            {
                                customer.Customer.Name,
                                EnumExtensions.GetEnumDescription(customer.DiscountType),
                                customer.DiscountAmount,
                                customer.MinQty,
                                customer.MaxQty,
                                customer.CouponNumber
                            }, null);
                        }
                    }
                }
            }

            // The rewind comes after the document's using block has ended.
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        /// <summary>
        /// Forwards the interface call to the base implementation, so code holding this view model
        /// as IHaveItemsViewModel can raise its property changes.
        /// </summary>
        void IHaveItemsViewModel.RaisePropertyChanged<T>(Expression<Func<T>> property, bool skipCanExecuteRaise, bool forceImmediateExecute)
        {
            base.RaisePropertyChanged(property, skipCanExecuteRaise, forceImmediateExecute);
        }
    }
}
