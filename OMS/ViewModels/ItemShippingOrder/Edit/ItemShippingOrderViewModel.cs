/*
 * Backs the edit screen for an item shipping order: it loads a saved order by Id, or starts a new
 * partial shipment from a purchase order, turns the order lines into grid rows, and saves, prints,
 * emails or exports the result. InitializeInternal reads company settings, builds the transaction
 * and shipping allocation panels, loads the Model, lays out group header, sub-item and footer
 * rows, and pads the grid with blank rows. Save checks the rows, may ask whether to link items to
 * the vendor, and copies the non-empty rows back into Model.Items before the base save runs;
 * SaveModelAsync then sends the Model and that answer to the shipping order service. A new order's
 * draft is deleted on Cancel or close until it has been saved once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ItemShippingOrder;
using OMS.Domain.Models.Note;
using OMS.Helpers.Report;
using OMS.Models.Shared;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models.Address;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Helpers;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Report.ItemShipping;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.TransactionPanel;
using OMS.Utils.Constants;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;
using NameDto = OMS.Models.Shared.Base.NameDto;

namespace OMS.ViewModels.ItemShippingOrder.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// Row view models point back here through ParentViewModel; Items keeps every row in display
    /// order, with each group header followed by its sub-items and then its footer, and blank
    /// filler rows at the end.
    /// </summary>
    public class ItemShippingOrderViewModel : EditViewModel<ItemShippingOrderModel>, IOrderViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ShippingMethodService _shippingMethodService;
        private readonly ItemShippingOrderService _itemShippingOrderService;
        /// <summary>
        /// Written by Save from the company settings and the user's answer, then read by
        /// SaveModelAsync; it keeps the last answer until the next Save.
        /// </summary>
        private bool _linkItemsToVendor;
        private readonly MessageDialog _messageDialog;
        private readonly UserOrderActivityService _userOrderActivityService;
        private readonly PaymentTermService _paymentTermService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly CarrierService _carrierService;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly CommandExecutionManager _commandExecutionManager;
        private readonly ItemShippingPrintService _itemShippingPrintService;

        /// <summary>
        /// True only for an order started from a purchase order that has not been saved yet; while
        /// it is true, Cancel and CloseMdi delete the server draft. SaveModelAsync clears it.
        /// </summary>
        private bool _isNew;

        /// <summary>
        /// Recomputed by UpdateTotal after the rows load and after a row is deleted, not kept in
        /// step by the rows themselves.
        /// </summary>
        private decimal _totalPrice;
        private decimal _totalCost;
        /// <summary>
        /// Holds every grid row, blank rows included; the constructor creates it so CanSave and the
        /// Add calls have a collection from the start.
        /// </summary>
        private ObservableRangeCollection<ItemShippingOrderItemViewModel> _items;
        private ObservableRangeCollection<NameDto> _shippingMethods;
        private ItemShippingOrderItemViewModel _selectedModel;
        private ObservableRangeCollection<PaymentTermDto> _paymentTerms;
        private ObservableCollection<BrandDto> _brands;
        private ObservableCollection<NameDescriptionDto> _categories;
        private ObservableRangeCollection<CarrierDto> _carriers;
        private ObservableRangeCollection<DynamicDictionaryItemDto> _scacNumbers;
        private IList<string> _viewingUserNames;

        #region Init

        public ItemShippingOrderViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            ShippingMethodService shippingMethodService,
            NavigationManager navigationManager,
            NavigationExplorer navigationExplorer,
            Messenger messenger,
            ItemShippingOrderService itemShippingOrderService,
            MessageDialog messageDialog,
            UserOrderActivityService userOrderActivityService,
            PaymentTermService paymentTermService,
            CompanySettingsProvider companySettingsProvider,
            BrandService brandService,
            CategoryService categoryService,
            ITransactionNavigationHelper transactionNavigationHelper,
            CarrierService carrierService,
            DynamicDictionaryService dynamicDictionaryService,
            CommandExecutionManager commandExecutionManager,
            ItemShippingPrintService itemShippingPrintService) :
            base(validationManager, viewParams, navigationManager, messenger)
        {
            _shippingMethodService = shippingMethodService;
            _itemShippingOrderService = itemShippingOrderService;
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _userOrderActivityService = userOrderActivityService;
            _paymentTermService = paymentTermService;
            _companySettingsProvider = companySettingsProvider;
            _brandService = brandService;
            _categoryService = categoryService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _carrierService = carrierService;
            _dynamicDictionaryService = dynamicDictionaryService;
            _commandExecutionManager = commandExecutionManager;
            _itemShippingPrintService = itemShippingPrintService;

            // Created empty here and filled in InitializeInternal once the Model is loaded.
            Items = new ObservableRangeCollection<ItemShippingOrderItemViewModel>();
        }
        #endregion

        #region Commands

        /// <summary>
        /// Enabled only while the selected row has an item picked, which DeleteItem relies on when
        /// it reads SelectedModel.SelectedItem.Type.
        /// </summary>
        public DelegateCommand DeleteItemCommand => GetCommand(() => DeleteItemCommand, DeleteItem, () => SelectedModel?.SelectedItem != null);

        public AsyncDelegateCommand<SearchFilterModel> SearchShippingMethodsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchShippingMethodsByNameCommand, SearchShippingMethodsByName);

        public DelegateCommand OpenVendorEditCommand => GetCommand(() => OpenVendorEditCommand, OpenVendorEdit);

        public DelegateCommand AddNewShippingMethodCommand => GetCommand<DelegateCommand, string>(() => AddNewShippingMethodCommand, AddNewShippingMethod);

        /// <summary>
        /// Like the shipping method search, this handler replaces its list on the first page (Skip
        /// 0) and appends on later pages.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchPaymentTermsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPaymentTermsByNameCommand, SearchPaymentTermsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchCarriersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCarriersByNameCommand, SearchCarriersByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchSCACNumbersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchSCACNumbersByNameCommand, SearchSCACNumbersByName);

        /// <summary>
        /// The four report commands are disabled while the view model has errors (CanPrint); each
        /// saves the order before it builds the report.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> PrintReportCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => PrintReportCommand, PrintReport, CanPrint);

        public AsyncDelegateCommand<BaseChildControl> EmailReportCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => EmailReportCommand, EmailReport, CanPrint);

        public AsyncDelegateCommand<BaseChildControl> SaveReportCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => SaveReportCommand, SaveReport, CanPrint);

        public AsyncDelegateCommand<BaseChildControl> QuickSaveReportCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => QuickSaveReportCommand, QuickSaveReport, CanPrint);
        #endregion

        #region Properties

        /// <summary>
        /// Comes from the view parameter named Id; when set, InitializeInternal loads that order
        /// and PurchaseOrderId is not used.
        /// </summary>
        public long? Id
        {
            get;
            set;
        }

        /// <summary>
        /// Using for create item shipping order
        /// </summary>
        public long? PurchaseOrderId
        {
            get;
            set;
        }

        /// <summary>
        /// The grid's current row; DeleteItem removes this row and may cast it to a group header.
        /// </summary>
        public ItemShippingOrderItemViewModel SelectedModel { get => _selectedModel; set => SetProperty(() => SelectedModel, ref _selectedModel, value); }

        public TransactionPanelViewModel TransactionPanel
        {
            get;
            set;
        }

        public ShippingAllocationPanelViewModel ShippingAllocationPanel
        {
            get;
            set;
        }

        /// <summary>
        /// Plain field access with no change notification.
        /// </summary>
        public bool IsNew { get => _isNew; set => _isNew = value; }

        /// <summary>
        /// These read-only properties read straight from Model, so they show whichever Model
        /// InitializeInternal loaded.
        /// </summary>
        public string SaleOrderNumber => Model.SaleOrderNumber;

        public string Number => Model.Number;

        public DateTime SaleOrderDate => Model.SaleOrderDate;

        public string CustomerPO => Model.CustomerPO;

        public string BillingAddress => Model.BillingAddress;

        /// <summary>
        /// Checked by a length rule with the shared description limit, though the property itself
        /// has no setter.
        /// </summary>
        [StringLengthRule(Constants.DESCRIPTION_LENGTH_5000, Order = 0)]
        public string ShippingAddress => Model.ShippingAddress;

        public OrderAddressDto OrderShippingAddress => Model.OrderShippingAddress;

        public OrderAddressDto OrderBillingAddress => Model.OrderBillingAddress;

        public FormattedAddressDto ShipTo => Model.CustomerShippingAddress;

        public string Email => Model.Email;

        public DateTime? ShipDate => Model.ShipDate;

        /// <summary>
        /// Unlike the read-only pass-throughs, this setter writes to Model and raises the change;
        /// AddNewShippingMethod uses it to select a newly created method.
        /// </summary>
        public NameDto ShippingMethod { get => Model.ShippingMethod; set { Model.ShippingMethod = value; RaisePropertyChanged(() => ShippingMethod); } }

        public VendorListDto Vendor => Model.Vendor;

        public CustomerShortDto Customer => Model.Customer;

        [StringLengthRule(Constants.DESCRIPTION_LENGTH_5000, Order = 1)]
        public string TermsAndConditions
        {
            get => Model.TermsAndConditions;
            // Written through to Model.TermsAndConditions by SetProperty and checked by the same
            // length rule as ShippingAddress.
            set => SetProperty(() => TermsAndConditions, () => Model.TermsAndConditions, Model, value);
        }

        /// <summary>
        /// Replaced in InitializeInternal by the notes that Model.TryInitOrderNotes returns.
        /// </summary>
        public ObservableCollection<OrderNoteModel> Notes { get => Model.Notes; set => Model.Notes = value; }

        /// <summary>
        /// Plain fields; UpdateTotal is the only writer in this class.
        /// </summary>
        public decimal TotalPrice { get => _totalPrice; set => _totalPrice = value; }

        public decimal TotalCost { get => _totalCost; set => _totalCost = value; }

        public ObservableRangeCollection<ItemShippingOrderItemViewModel> Items { get => _items; set { _items = value; RaisePropertyChanged(() => Items); } }

        /// <summary>
        /// The lookup lists have plain setters, so each search handler raises the change itself
        /// when it swaps in a new collection on the first page.
        /// </summary>
        public ObservableRangeCollection<NameDto> ShippingMethods { get => _shippingMethods; set => _shippingMethods = value; }

        public PaymentTermDto PaymentTerm => Model.PaymentTerm;

        public ObservableRangeCollection<PaymentTermDto> PaymentTerms { get => _paymentTerms; set => _paymentTerms = value; }

        /// <summary>
        /// Brands and Categories are filled only when the matching company setting is on; otherwise
        /// they stay null.
        /// </summary>
        public ObservableCollection<BrandDto> Brands { get => _brands; set => _brands = value; }

        public ObservableCollection<NameDescriptionDto> Categories { get => _categories; set => _categories = value; }

        public List<BrandDto> SelectedBrands => Model.Brands;

        public List<NameDescriptionDto> SelectedCategories => Model.Categories;

        public string TrackingNumber => Model.TrackingNumber;

        public CarrierDto Carrier => Model.Carrier;

        public ObservableRangeCollection<CarrierDto> Carriers { get => _carriers; set => _carriers = value; }

        public DynamicDictionaryItemDto ScacCode => Model.ScacCode;

        public string PickupNumber => Model.PickupNumber;

        public bool AdvancedBilling => Model.AdvancedBilling;

        public ObservableRangeCollection<DynamicDictionaryItemDto> SCACNumbers { get => _scacNumbers; set => _scacNumbers = value; }

        #region Settings

        /// <summary>
        /// Copied from company settings in InitializeInternal, which raises the change for both.
        /// </summary>
        public bool UseBrands { get; set; }

        public bool UseCategories { get; set; }

        /// <summary>
        /// Company setting: “Link Item Description to Vendor”
        /// </summary>
        public bool LinkItemDescriptionToVendor { get; set; }

        /// <summary>
        /// Company setting: “Automate linking Item Description to Vendor”
        /// </summary>
        public bool AutomateLinkingItemDescriptionToVendor { get; set; }

        #endregion

        /// <summary>
        /// Builds a blank row linked to this view model; with needAdd false the caller gets the row
        /// but Items is left unchanged. InitializeInternal calls it to pad the grid.
        /// </summary>
        public ItemShippingOrderItemViewModel AddNewEmptyItem(bool needAdd = true)
        {
            var emptyVM = DependencyContainer.Resolve<ItemShippingOrderItemViewModel>();
            emptyVM.IsEmptyItem = true;
            emptyVM.ParentViewModel = this;
            emptyVM.Initialize();
            if (needAdd)
            {
                Items.Add(emptyVM);
            }
            return emptyVM;
        }

        /// <summary>
        /// Sums only plain and sub-item rows, leaving out group headers, footers and rows whose
        /// total is null. Example: rows with costs 10, null and 5 plus a footer showing 15 give
        /// TotalCost 15, since the footer's amount would count the group twice.
        /// </summary>
        public void UpdateTotal()
        {
            TotalCost = Items.Where(x => !(x is ItemShippingOrderGroupFooterItemViewModel) && !(x is ItemShippingOrderGroupItemViewModel) && x.TotalCost != null)
                .Sum(x => x.TotalCost.Value);
            TotalPrice = Items.Where(x => !(x is ItemShippingOrderGroupFooterItemViewModel) && !(x is ItemShippingOrderGroupItemViewModel) && x.TotalPrice != null)
                .Sum(x => x.TotalPrice.Value);
        }

        /// <summary>
        /// This builder and the two below it return a blank group row set up through
        /// InitializeEmptyItem, but never add it to Items; the caller places it.
        /// </summary>
        public ItemShippingOrderGroupItemViewModel AddNewEmptyGroupHeaderItem()
        {
            var headerViewModel = DependencyContainer.Resolve<ItemShippingOrderGroupItemViewModel>();
            InitializeEmptyItem(headerViewModel);
            return headerViewModel;
        }

        public ItemShippingOrderGroupFooterItemViewModel AddNewEmptyGroupFooterItem()
        {
            var footerViewModel = DependencyContainer.Resolve<ItemShippingOrderGroupFooterItemViewModel>();
            InitializeEmptyItem(footerViewModel);
            return footerViewModel;
        }

        public ItemShippingOrderGroupSubItemViewModel AddNewGroupSubItem()
        {
            var viewModel = DependencyContainer.Resolve<ItemShippingOrderGroupSubItemViewModel>();
            InitializeEmptyItem(viewModel);
            return viewModel;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The key InputParameter carries the purchase order Id used to start a new shipment;
        /// either key may be missing.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<long?>(nameof(Id)))
            {
                Id = ViewParams.Get<long?>(nameof(Id));
            }
            if (ViewParams.HasValue<long?>("InputParameter"))
            {
                PurchaseOrderId = ViewParams.Get<long?>("InputParameter");
            }
        }

        /// <summary>
        /// Saving needs a row collection, the command manager's permission, the base checks, and
        /// every non-blank row valid.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            if (Items == null)
            {
                return false;
            }

            // When the command execution manager refuses SaveCommand, saving is blocked before any
            // validation runs.
            if (!string.IsNullOrEmpty(nameof(SaveCommand)) && !_commandExecutionManager.CheckCommandCanExecute(nameof(SaveCommand)))
            {
                return false;
            }

            // The base checks run first, before any row is looked at.
            var result = base.CanSave(window);

            // Blank filler rows are left out. Because && short-circuits, once a row fails, IsValid
            // is not called on the rows after it.
            var orderItemsValid = Items.Where(x => !x.IsEmptyItem).ToList().Aggregate(true, (current, orderItem) => current && orderItem.IsValid());
            return result && orderItemsValid;
        }

        /// <summary>
        /// Order matters: settings must be read before the Brands and Categories checks, and the
        /// Model must be loaded before the rows, the notes and the transaction panel can use it.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // LinkItemDescriptionToVendor and AutomateLinkingItemDescriptionToVendor are kept here
            // for Save, which needs both true before it asks about linking.
            var settings = await _companySettingsProvider.Get();
            LinkItemDescriptionToVendor = settings.LinkItemDescriptionToVendor;
            AutomateLinkingItemDescriptionToVendor = settings.AutomateLinkingItemDescriptionToVendor;

            UseBrands = settings.VendorUseBrands;
            RaisePropertyChanged(() => UseBrands);
            UseCategories = settings.VendorUseCategories;
            RaisePropertyChanged(() => UseCategories);

            // The transaction panel is tied to this view model and page type now, and gets its
            // customer, vendor and parent Id after the Model loads.
            TransactionPanel = DependencyContainer.Resolve<TransactionPanelViewModel>();
            TransactionPanel.ParentViewModel = this;
            TransactionPanel.PageType = PageType.ItemShippingOrderEdit;
            await TransactionPanel.Initialize();

            ShippingAllocationPanel = DependencyContainer.Resolve<ShippingAllocationPanelViewModel>();
            await ShippingAllocationPanel.Initialize();

            Wait(true);
            // Id takes precedence; when neither Id nor PurchaseOrderId is set, the Model is
            // whatever base initialization left.
            if (Id != null)
            {
                Model = await _itemShippingOrderService.Load((long)Id);
            }
            else if (PurchaseOrderId != null)
            {
                // Only this path marks the order as new, so only a shipment started from a
                // purchase order is treated as a deletable draft.
                IsNew = true;
                Model = await _itemShippingOrderService.InitPartialShip((long)PurchaseOrderId);
            }

            // Rows are built into a local list and added to Items in one AddRange after the loop.
            var orderItems = new List<ItemShippingOrderItemViewModel>();
            foreach (var orderItem in Model.Items.ToList())
            {
                // A group line produces two rows: its header holding the line, and an empty footer
                // tagged with the header's Id.
                if (orderItem.Item.Type == ItemType.Group)
                {
                    var headerViewModel = DependencyContainer.Resolve<ItemShippingOrderGroupItemViewModel>();
                    headerViewModel.Model = orderItem;
                    headerViewModel.ParentViewModel = this;
                    await headerViewModel.Initialize();
                    orderItems.Add(headerViewModel);

                    var footerViewModel = DependencyContainer.Resolve<ItemShippingOrderGroupFooterItemViewModel>();
                    footerViewModel.ParentViewModel = this;
                    await footerViewModel.Initialize();
                    // Sub-items find their header later by this Id through the header's Model.Id.
                    footerViewModel.GroupId = headerViewModel.Model.Id;
                    orderItems.Add(footerViewModel);
                }
                else if (orderItem.GroupId != null)
                {
                    // A line with a GroupId is a sub-item and is placed inside its group, not
                    // appended.
                    var subItemViewModel = DependencyContainer.Resolve<ItemShippingOrderGroupSubItemViewModel>();
                    subItemViewModel.Model = orderItem;
                    subItemViewModel.ParentViewModel = this;
                    await subItemViewModel.Initialize();

                    // The sub-item goes after the group's last sub-item, or right after the header
                    // if it is the first. Example: for lines G, A(G), B(G) the list is [H, F],
                    // then A goes to index 1 giving [H, A, F], then B goes after A at index 2
                    // giving [H, A, B, F].
                    var position = 0;
                    var lastViewModelInGroup = orderItems
                        .LastOrDefault(x => x is ItemShippingOrderGroupSubItemViewModel subItem && subItem.GroupId == orderItem.GroupId);
                    if (lastViewModelInGroup != null)
                    {
                        position = orderItems.IndexOf(lastViewModelInGroup);
                    }
                    else
                    {
                        // First throws when no header exists yet, so each group line must come
                        // before its sub-items in Model.Items.
                        var headerViewModel = orderItems.First(x => x is ItemShippingOrderGroupItemViewModel itemVM
                                    && itemVM.Model.Id == orderItem.GroupId);
                        position = orderItems.IndexOf(headerViewModel);
                    }

                    // Pre-increment puts the row one past the found index, ahead of the footer.
                    orderItems.Insert(++position, subItemViewModel);
                }
                else
                {
                    var ivm = DependencyContainer.Resolve<ItemShippingOrderItemViewModel>();
                    ivm.Model = orderItem;
                    ivm.ParentViewModel = this;
                    await ivm.Initialize();
                    orderItems.Add(ivm);
                }
            }

            // The wait indicator is turned off before the rows reach Items.
            Wait(false);
            Items.AddRange(orderItems);

            // Footer amounts are refreshed only after all rows are in Items.
            var headerModels = orderItems.Where(x => x.Model.Item != null && x.Model.Item.Type == ItemType.Group).ToList();
            foreach (var headerModel in headerModels)
            {
                ((ItemShippingOrderGroupItemViewModel)headerModel).UpdateFooterAmount();
            }

            // Pads the grid to 30 rows with blank rows: 12 loaded rows get 18 blank ones, and 30
            // or more get none.
            if (Items.Count < 30)
            {
                for (var i = Items.Count; i < 30; i++)
                {
                    AddNewEmptyItem();
                }
            }

            Notes = Model.TryInitOrderNotes(BusinessObjectType.ItemShippingOrder, string.Empty);

            if (UseBrands)
            {
                var brands = await _brandService.GetAll();
                Brands = new ObservableCollection<BrandDto>(brands);
            }

            if (UseCategories)
            {
                var categories = await _categoryService.GetAll(false);
                Categories = new ObservableCollection<NameDescriptionDto>(categories);
            }

            // Customer and Vendor are read without null checks here, so the loaded Model must have
            // both.
            TransactionPanel.Customer = new CustomerShortDto { Id = Customer.Id, DisplayName = Customer.Name };
            TransactionPanel.VendorId = Vendor.Id;
            TransactionPanel.ParentId = Model.Id;

            // The transaction panel refreshes only after its customer, vendor and parent Id are
            // set.
            await TransactionPanel.RefreshData(true);

            // Totals are computed once every row, footers included, is in place.
            UpdateTotal();
            return true;
        }

        /// <summary>
        /// Both panels are destroyed and cleared before the base teardown; the null checks let this
        /// run again, or run before initialization finished.
        /// </summary>
        protected override void DestroyInternal()
        {
            if (TransactionPanel != null)
            {
                TransactionPanel.Destroy();
                TransactionPanel = null;
            }

            if (ShippingAllocationPanel != null)
            {
                ShippingAllocationPanel.Destroy();
                ShippingAllocationPanel = null;
            }

            base.DestroyInternal();
        }

        /// <summary>
        /// A new order's draft is deleted only if the server already gave it an Id; a saved order
        /// is left as is.
        /// </summary>
        protected override async void Cancel(BaseChildControl window)
        {
            if (IsNew)
            {
                if (Model.Id != null)
                {
                    await _itemShippingOrderService.DeleteDraft((long)Model.Id);
                }

            }
            base.Cancel(window);
        }

        /// <summary>
        /// Save refuses when any non-blank, non-footer row has no item picked, then settles the
        /// vendor link answer and rebuilds Model.Items from the grid.
        /// </summary>
        protected override async Task<bool> Save(BaseChildControl window)
        {
            // Footers are skipped because they hold no item; blank filler rows are skipped because
            // they are dropped below.
            if (Items.Where(item => !item.IsEmptyItem && !(item is ItemShippingOrderGroupFooterItemViewModel)).Any(item => item.SelectedItem == null))
            {
                _messageDialog.Show(Dictionary.itemShippingSelectEmptyItemsValidation);
                return false;
            }

            var settings = await _companySettingsProvider.Get();
            // Linking items to the vendor happens only when both company settings are on, a vendor
            // with an Id is set, and the user answers Yes. CheckAssignVendorItems is last, so the
            // question is asked only when the other conditions hold.
            // The answer goes with the save itself (SaveModelAsync).
            _linkItemsToVendor = LinkItemDescriptionToVendor && AutomateLinkingItemDescriptionToVendor && Model.Vendor != null && Model.Vendor.Id != null &&
                CheckAssignVendorItems(settings);

            // A new order is sent with an empty version array; a loaded order keeps the version it
            // was loaded with.
            Model.Version = IsNew ? new byte[0] : Model.Version;
            // Only non-blank rows are saved, in grid order, so filler rows never reach the server.
            Model.Items = Items.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();

            return await base.Save(window);
        }

        /// <summary>
        /// A shipment, new or saved, is stored with its lines (Save). The drop-ship order is kept
        /// open, and the vendor link answer from Save above goes with it. Once stored it is no longer a draft
        /// that closing deletes.
        /// </summary>
        protected override async Task<bool> SaveModelAsync(BaseChildControl window)
        {
            // The drop-ship order is always kept open from this screen.
            await _itemShippingOrderService.Save(Model, Model.Items, CloseDropshipType.KeepOrderOpen, _linkItemsToVendor);

            // Cleared before the reload so a later close does not delete the saved order as a
            // draft.
            IsNew = false;
            NavigationManager.ReloadData(this);

            return true;
        }

        /// <summary>
        /// Returns false without asking when the company turned off the link prompt; otherwise true
        /// only for a Yes answer.
        /// </summary>
        private bool CheckAssignVendorItems(CompanySettingsDto settings)
        {
            if (!settings.ShowMessageToLinkItemsToVendor)
            {
                return false;
            }

            return _messageDialog.Show(Dictionary.m_youWantToAssignItemsToVendor, MessageType.Question, MessageBoxButton.YesNo) ==
                   MessageBoxResult.Yes;
        }

        private async Task<bool> SearchShippingMethodsByName(SearchFilterModel filter)
        {
            // The search text and paging are passed on, so a later page appends the next items.
            var shippingMethods = await _shippingMethodService.Search(new SearchFilterModel
            {
                Search = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });
            // On the first page (Skip 0) the list is replaced and the change raised; later pages
            // append to the existing list.
            if (filter.Skip == 0)
            {
                ShippingMethods = new ObservableRangeCollection<NameDto>(shippingMethods);
                RaisePropertyChanged(() => ShippingMethods);
            }
            else
            {
                ShippingMethods.AddRange(shippingMethods);
            }

            // Returns whether this page held any results.
            return shippingMethods.Any();
        }

        private void OpenVendorEdit()
        {
            // Vendor may be null, in which case a null Id is passed on.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Vendor, Vendor?.Id);
        }

        /// <summary>
        /// The shipping method dialog is shown with Id cleared and the typed name stored under
        /// AddNewSearch in the shared ViewParams; these entries stay in ViewParams afterwards.
        /// </summary>
        private void AddNewShippingMethod(string name)
        {
            Wait(true);
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            var result = _navigationExplorer.ShowShippingMethodEditDialog().GetOutputResult<NameDto>();
            if (result != null)
            {
                var shippingMethod = result;
                // A created method goes to the top of the list and becomes the selection; a null
                // result leaves both unchanged.
                ShippingMethods.Insert(0, shippingMethod);
                ShippingMethod = shippingMethod;
            }
            Wait(false);
        }

        /// <summary>
        /// Closing deletes a new order's draft, then closes the window, tears down the panels and
        /// raises the closing event, in that order.
        /// </summary>
        protected override async Task<bool> CloseMdi(IBaseChildControl window)
        {
            if (IsNew)
            {
                if (Model.Id != null)
                {
                    await _itemShippingOrderService.DeleteDraft((long)Model.Id);
                }
            }

            _navigationExplorer.CloseWindow(window);
            DestroyInternal();
            OnWindowClosing();

            return true;
        }

        /// <summary>
        /// Marks the row blank, links it to this view model and initializes it, but does not add it
        /// to Items.
        /// </summary>
        private void InitializeEmptyItem(ItemShippingOrderItemViewModel item)
        {
            item.IsEmptyItem = true;
            item.ParentViewModel = this;
            item.Initialize();
        }

        /// <summary>
        /// Deleting a group header removes its whole group; deleting the last sub-item of a group
        /// also removes that group's header and footer. Totals are recomputed at the end either
        /// way.
        /// </summary>
        private void DeleteItem()
        {
            if (SelectedModel.SelectedItem.Type == ItemType.Group)
            {
                var header = (ItemShippingOrderGroupItemViewModel)SelectedModel;
                // The sub-items and footer are matched by the header's TempGroupId and collected
                // with ToList before that Id is cleared below.
                var childOrderItems = Items.Where(x => (x is ItemShippingOrderGroupSubItemViewModel subItem && subItem.TempGroupId == header.TempGroupId)
                    || (x is ItemShippingOrderGroupFooterItemViewModel footer && footer.TempGroupId == header.TempGroupId)).ToList();
                // Cleared only after the children list has been built, so the match above uses the
                // old Id.
                header.TempGroupId = Guid.Empty;
                Items.RemoveRange(childOrderItems);
                Items.Remove(SelectedModel);
            }
            else
            {
                var item = SelectedModel;
                if (item is ItemShippingOrderGroupSubItemViewModel viewModel)
                {
                    // Checks whether any other sub-item shares this row's TempGroupId; if none
                    // does, the group would be empty.
                    if (!Items.Where(x => x is ItemShippingOrderGroupSubItemViewModel subItem && subItem.TempGroupId ==
                        viewModel.TempGroupId && !ReferenceEquals(subItem, viewModel)).Any())
                    {
                        // First throws if either the header or the footer of the group is missing
                        // from Items.
                        var subItemsToRemove = new List<ItemShippingOrderItemViewModel>
                        {
                            Items.First(x => x is ItemShippingOrderGroupItemViewModel itemVM && itemVM.TempGroupId == viewModel.TempGroupId),
                            Items.First(x => x is ItemShippingOrderGroupFooterItemViewModel footerVM && footerVM.TempGroupId == viewModel.TempGroupId)
                        };
                        Items.RemoveRange(subItemsToRemove);
                        Items.Remove(SelectedModel);
                    }
                    else
                    {
                        // Other sub-items remain, so only this row goes and the group's footer
                        // amount is refreshed through its header.
                        Items.Remove(SelectedModel);
                        (Items.FirstOrDefault(x => x is ItemShippingOrderGroupItemViewModel itemVM && itemVM.TempGroupId == viewModel.TempGroupId) as ItemShippingOrderGroupItemViewModel)?.UpdateFooterAmount();
                    }
                }
                else
                {
                    Items.Remove(SelectedModel);
                }
            }

            UpdateTotal();
        }

        /// <summary>
        /// The filter is passed through unchanged; the first page replaces the list and later pages
        /// append to it.
        /// </summary>
        private async Task<bool> SearchPaymentTermsByName(SearchFilterModel filter)
        {
            var paymentTerms = await _paymentTermService.Search(filter);
            if (filter.Skip == 0)
            {
                PaymentTerms = new ObservableRangeCollection<PaymentTermDto>(paymentTerms);
                RaisePropertyChanged(() => PaymentTerms);
            }
            else
            {
                PaymentTerms.AddRange(paymentTerms);
            }

            return paymentTerms.Any();
        }

        private async Task<bool> SearchCarriersByName(SearchFilterModel filter)
        {
            // Searches by the filter's name filter with an empty carrier type list.
            var carriers = await _carrierService.Search(filter.GetNameFilter(), new List<CarrierType>());
            if (filter.Skip == 0)
            {
                Carriers = new ObservableRangeCollection<CarrierDto>(carriers);
                RaisePropertyChanged(() => Carriers);
            }
            else
            {
                Carriers.AddRange(carriers);
            }

            return carriers.Any();
        }

        private async Task<bool> SearchSCACNumbersByName(SearchFilterModel filter)
        {
            // Looks up entries of the SCAC dictionary type using the search text and paging from
            // the filter.
            var scacNumbers = await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter
            {
                DictionaryType = DynamicDictionaryType.ScacNumber,
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });
            if (filter.Skip == 0)
            {
                SCACNumbers = new ObservableRangeCollection<DynamicDictionaryItemDto>(scacNumbers);
                RaisePropertyChanged(() => SCACNumbers);
            }
            else
            {
                SCACNumbers.AddRange(scacNumbers);
            }

            return scacNumbers.Any();
        }

        /// <summary>
        /// Printing, emailing and saving a report are allowed only while the view model has no
        /// errors.
        /// </summary>
        private bool CanPrint(BaseChildControl window)
        {
            return !HasErrors;
        }

        /// <summary>
        /// Checks the command manager, saves, builds the report parameters from the current Model
        /// and non-blank rows, prints, then closes the window.
        /// </summary>
        private async Task<bool> PrintReport(BaseChildControl window)
        {
            if (!string.IsNullOrEmpty(nameof(PrintReportCommand)) && !_commandExecutionManager.CheckCommandCanExecute(nameof(PrintReportCommand)))
            {
                return false;
            }

            await Save(window);
            var reportParam = GetReportParamModel();

            await _itemShippingPrintService.PrintReport(window, reportParam.Model, reportParam.Items);
            // Only printing closes the window; the email and save-report commands leave it open.
            _navigationExplorer.CloseWindow(window);
            return true;
        }

        private async Task<bool> EmailReport(BaseChildControl window)
        {
            if (!string.IsNullOrEmpty(nameof(EmailReportCommand)) && !_commandExecutionManager.CheckCommandCanExecute(nameof(EmailReportCommand)))
            {
                return false;
            }

            await Save(window);
            var reportParam = GetReportParamModel();

            await _itemShippingPrintService.EmailReport(reportParam);
            return true;
        }

        private async Task<bool> SaveReport(BaseChildControl window)
        {
            if (!string.IsNullOrEmpty(nameof(SaveReportCommand)) && !_commandExecutionManager.CheckCommandCanExecute(nameof(SaveReportCommand)))
            {
                return false;
            }

            await Save(window);
            var reportParam = GetReportParamModel();

            await _itemShippingPrintService.SaveReport(reportParam);
            return true;
        }

        private async Task<bool> QuickSaveReport(BaseChildControl window)
        {
            if (!string.IsNullOrEmpty(nameof(QuickSaveReportCommand)) && !_commandExecutionManager.CheckCommandCanExecute(nameof(QuickSaveReportCommand)))
            {
                return false;
            }

            await Save(window);
            // Same as SaveReport except that QuickSave is set on the report parameters.
            var reportParam = GetReportParamModel(true);

            await _itemShippingPrintService.SaveReport(reportParam);
            return true;
        }

        /// <summary>
        /// Uses the same non-blank rows that Save writes into Model.Items, in grid order.
        /// </summary>
        private ItemShippingReportParam GetReportParamModel(bool quickSave = false)
        {
            var items = Items.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();
            var model = new ItemShippingReportParam()
            {
                Model = Model,
                Items = items,

                QuickSave = quickSave,
            };

            return model;
        }

        #endregion

        /// <summary>
        /// Names of users who currently have this order open, filled by LoadViewingUsersCommand;
        /// the setter raises the change for the view.
        /// </summary>
        public IList<string> ViewingUserNames
        {
            get => _viewingUserNames;
            set
            {
                _viewingUserNames = value;
                RaisePropertyChanged(() => ViewingUserNames);
            }
        }

        /// <summary>
        /// The business object type under which user activity and viewers for this order are
        /// recorded and looked up.
        /// </summary>
        public BusinessObjectType BusinessObjectType => BusinessObjectType.ItemShippingOrder;

        public AsyncDelegateCommand<long> SendOpenCommand => GetAsyncCommand<AsyncDelegateCommand<long>, long>(() => SendOpenCommand, SendOpenAsync);

        public AsyncDelegateCommand<long> SendCloseCommand => GetAsyncCommand<AsyncDelegateCommand<long>, long>(() => SendCloseCommand, SendCloseAsync);

        /// <summary>
        /// Fetches, for the given order Id, the users viewing it and stores them in
        /// ViewingUserNames.
        /// </summary>
        public DelegateCommand LoadViewingUsersCommand => GetCommand<DelegateCommand, long>(() => LoadViewingUsersCommand, async id => ViewingUserNames = await _userOrderActivityService.GetUsersViewingOrder(BusinessObjectType, id));

        /// <summary>
        /// Records that the current user opened the order with this Id; SendCloseAsync removes the
        /// same record.
        /// </summary>
        private async Task<bool> SendOpenAsync(long id)
        {
            await _userOrderActivityService.SaveUserOrderActivity(BusinessObjectType, id);
            return true;
        }

        private async Task<bool> SendCloseAsync(long id)
        {
            await _userOrderActivityService.DeleteUserOrderActivity(BusinessObjectType, id);
            return true;
        }
    }
}
