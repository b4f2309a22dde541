/*
 * Drives a detail panel showing an item's purchase price history from vendors and, in tab mode,
 * its sale price history to customers. InitData loads the item and its unit of measure set, works
 * out role-based visibility flags, then LoadDataAsync configures and initializes up to four child
 * list view models with the item, unit and vendor or customer filters. Each child list gets this
 * object as its ParentViewModel, so invoice quick-view requests can come back through
 * ShowInvoiceQuickView and go either to an outer parent or to direct transaction navigation.
 * Column selectors for the vendor and sale grids are built in InitializeInternal.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.DetailedPanels.Models;
using OMS.ViewModels.Item.Interfaces;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Item.SubpanelViewModels;

namespace OMS.ViewModels.Item.DetailedPanels
{
    public class ItemVendorPriceHistoryDetailedViewModel : DetailedPanelViewModel<VendorPriceHistoryPanelInputParams>, IItemSalesHistoryViewModel, IInvoiceDetailedPanelParent
    {
        #region Members

        /// <summary>
        /// Parent used for invoice quick view; null until a parent is assigned, in which case
        /// invoices open through transaction navigation instead.
        /// </summary>
        private WeakReferenceEx<IInvoiceDetailedPanelParent> _parentViewModel;
        private bool _isTabMode;
        private bool _showByCurrentVendor;
        private bool _hasCustomer;
        private ItemHistoryTab _selectedTab;
        /// <summary>
        /// Last input passed to InitData, kept even when it has no ItemId; OpenListCostHistory
        /// reads it.
        /// </summary>
        private VendorPriceHistoryPanelInputParams _inputModel;
        private ColumnSelectorViewModel _columnSelectorSaleHistory;
        private ColumnSelectorViewModel _columnSelectorVendorHistory;
        private IList<UnitOfMeasureSetMeasureDto> _measures;
        private UnitOfMeasureSetMeasureDto _selectedUom;

        private readonly SecurityManager _securityManager;
        /// <summary>
        /// Maps a business object type to the role needed to see vendor cost; the constructor adds
        /// one rule, PurchaseOrder to UiViewItemCost.
        /// </summary>
        private readonly IList<ViewItemCostPermissionRule> _viewItemCostPermissionRules;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly UnitOfMeasureService _unitOfMeasureService;
        private readonly ItemService _itemService;
        private bool _canViewVendorCost;
        private bool _canViewOtherCustomers;

        #endregion

        #region Constructors

        public ItemVendorPriceHistoryDetailedViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, ITransactionNavigationHelper transactionNavigationHelper
            , NavigationExplorer navigationExplorer, ColumnSelectorViewModel columnSelectorSaleHistory, ColumnSelectorViewModel columnSelectorVendorHistory
            , UnitOfMeasureService unitOfMeasureService, ItemService itemService, SecurityManager securityManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
            _navigationExplorer = navigationExplorer;
            // Initial defaults only; CheckPermissions resets ShowByCurrentVendor from the input's
            // VendorId on every load.
            ShowByCurrentVendor = true;
            SelectedTab = ItemHistoryTab.Purchase;
            _securityManager = securityManager;

            // Each list is resolved by its own call; the current and other lists in a pair are
            // told apart only by the filters LoadDataAsync sets on them.
            ItemVendorPriceHistoryOtherVendorList = DependencyLocatorBase.DependencyContainer.Resolve<ItemVendorPriceHistoryListViewModel>();
            ItemVendorPriceHistoryCurrentVendorList = DependencyLocatorBase.DependencyContainer.Resolve<ItemVendorPriceHistoryListViewModel>();

            SalePriceHistoryOtherCustomerList = DependencyLocatorBase.DependencyContainer.Resolve<SalePriceHistoryListViewModel>();
            SalePriceHistoryCurrentCustomerList = DependencyLocatorBase.DependencyContainer.Resolve<SalePriceHistoryListViewModel>();
            ColumnSelectorSaleHistory = columnSelectorSaleHistory;
            ColumnSelectorVendorHistory = columnSelectorVendorHistory;
            _unitOfMeasureService = unitOfMeasureService;
            _itemService = itemService;
            _viewItemCostPermissionRules = new List<ViewItemCostPermissionRule>
            {
                new ViewItemCostPermissionRule(BusinessObjectType.PurchaseOrder, UserRoles.UiViewItemCost)
            };
        }

        #endregion

        #region Properties

        #region Commands

        public DelegateCommand OpenBillCommand
        {
            // The generic argument makes the command carry a nullable id, which OpenBill ignores
            // when it is null; the lambda names the property that the command belongs to.
            get { return GetCommand<DelegateCommand, long?>(() => OpenBillCommand, OpenBill); }
        }

        public DelegateCommand OpenPoCommand
        {
            get { return GetCommand<DelegateCommand, long?>(() => OpenPoCommand, OpenPo); }
        }

        public DelegateCommand OpenVendorQuoteCommand
        {
            get { return GetCommand<DelegateCommand, long?>(() => OpenVendorQuoteCommand, OpenVendorQuote); }
        }

        public DelegateCommand OpenListCostHistoryCommand
        {
            // Parameterless command; OpenListCostHistory works from the stored input model instead
            // of a command argument.
            get { return GetCommand(() => OpenListCostHistoryCommand, OpenListCostHistory); }
        }

        #endregion

        public IInvoiceDetailedPanelParent ParentViewModel
        {
            get => _parentViewModel?.Target;
            // Each set wraps the new value in a fresh WeakReferenceEx, so assigning null gives a
            // getter result of null.
            set => _parentViewModel = new WeakReferenceEx<IInvoiceDetailedPanelParent>(value);
        }

        public bool IsTabMode
        {
            get => _isTabMode;
            set { _isTabMode = value; RaisePropertyChanged(() => IsTabMode); }
        }

        public bool CanViewVendorCost
        {
            get => _canViewVendorCost;
            set { _canViewVendorCost = value; RaisePropertyChanged(() => CanViewVendorCost); }
        }

        public ColumnSelectorViewModel ColumnSelectorSaleHistory
        {
            get => _columnSelectorSaleHistory;
            set { _columnSelectorSaleHistory = value; RaisePropertyChanged(() => ColumnSelectorSaleHistory); }
        }

        public ColumnSelectorViewModel ColumnSelectorVendorHistory
        {
            get => _columnSelectorVendorHistory;
            set { _columnSelectorVendorHistory = value; RaisePropertyChanged(() => ColumnSelectorVendorHistory); }
        }

        public SalePriceHistoryListViewModel SalePriceHistoryOtherCustomerList { get; set; }
        public SalePriceHistoryListViewModel SalePriceHistoryCurrentCustomerList { get; set; }

        public ItemVendorPriceHistoryListViewModel ItemVendorPriceHistoryCurrentVendorList { get; set; }
        public ItemVendorPriceHistoryListViewModel ItemVendorPriceHistoryOtherVendorList { get; set; }
        public ItemHistoryTab SelectedTab
        {
            get => _selectedTab;
            set { _selectedTab = value; RaisePropertyChanged(() => SelectedTab); }
        }

        public bool CanViewOtherCustomers
        {
            get => _canViewOtherCustomers;
            set { _canViewOtherCustomers = value; RaisePropertyChanged(() => CanViewOtherCustomers); }
        }
        public bool ShowByCurrentVendor
        {
            get => _showByCurrentVendor;
            set { _showByCurrentVendor = value; RaisePropertyChanged(() => ShowByCurrentVendor); }
        }

        public bool HasCustomer
        {
            get => _hasCustomer;
            set { _hasCustomer = value; RaisePropertyChanged(() => HasCustomer); }
        }
        public IList<UnitOfMeasureSetMeasureDto> Measures
        {
            get => _measures;
            set { _measures = value; RaisePropertyChanged(() => Measures); }
        }
        /// <summary>
        /// Read-only and backed by _selectedUom, so the code that changes that field must raise the
        /// change notification itself.
        /// </summary>
        public UnitOfMeasureSetMeasureDto SelectedUom => _selectedUom;
        /// <summary>
        /// Plain auto-property without notification; InitData and ClearDataInternal raise the
        /// change for it explicitly.
        /// </summary>
        public long? UomSetId { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Reloads the panel with new input by running the same path as the first load.
        /// </summary>
        public void Refresh(VendorPriceHistoryPanelInputParams input)
        {
            InitData(input);
        }

        /// <summary>
        /// Returns false for a missing id. With no parent, it opens the invoice through transaction
        /// navigation and returns true; otherwise it returns whatever the parent's own
        /// ShowInvoiceQuickView returns.
        /// </summary>
        public bool ShowInvoiceQuickView(long? invoiceId)
        {
            if (!invoiceId.HasValue)
            {
                return false;
            }

            if (ParentViewModel == null)
            {
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Invoice, invoiceId.Value);
                return true;
            }
            return ParentViewModel.ShowInvoiceQuickView(invoiceId);
        }

        #endregion

        #region Private methods

        protected override async Task InitData(object param)
        {
            // The cast throws if param is some other type; a null param gives a null model and the
            // ItemId check then throws. _inputModel is updated before the ItemId check.
            var paramModel = _inputModel = (VendorPriceHistoryPanelInputParams)param;
            if (!paramModel.ItemId.HasValue)
            {
                // Without an item id nothing is loaded and Model keeps its previous value.
                return;
            }
            Model = paramModel;

            var itemResult =
                await _itemService.LoadSingleSellingItemById(
                    new LoadSellingItemsByIdsModel { Ids = new List<long> { Model.ItemId.GetValueOrDefault(0) } });
            var item = itemResult;
            UomSetId = item.AdditionalInfo.UnitOfMeasureSetId;
            // Items without a unit of measure set skip loading measures, leaving Measures and
            // SelectedUom as they were.
            if (UomSetId != null)
            {
                var uomSetResult = await _unitOfMeasureService.LoadSetById(UomSetId.Value);
                // Keeps measures that are shared by the set (no ItemId) or belong to this item,
                // and drops those created by custom settings. For example, for item 5 a measure
                // with ItemId 7 is dropped, while ones with ItemId 5 or none are kept unless
                // CreatedByCustomSetting is true.
                Measures = uomSetResult.Measures.Where(x => ((!x.ItemId.HasValue || x.ItemId == item.Id) &&
                     !x.CreatedByCustomSetting)).ToList();

                // Null when the requested unit is not among the filtered measures.
                _selectedUom = Measures.FirstOrDefault(x => x.Id == Model.UnitOfMeasureId);
                RaisePropertyChanged(() => SelectedUom);
                RaisePropertyChanged(() => UomSetId);
            }
            // Runs after Model is assigned, because the customer-flow branch in CheckPermissions
            // reads Model rather than its argument.
            CheckPermissions(paramModel);
            await LoadDataAsync();
        }

        private void CheckPermissions(VendorPriceHistoryPanelInputParams model)
        {
            var currentUserRoles = _securityManager.CurrentUser?.Roles ?? new List<UserRoles>();
            // The other-customers flag depends only on the UiVendorCostRestriction role. A missing
            // current user is treated as having no roles.
            CanViewOtherCustomers = currentUserRoles.Contains(UserRoles.UiVendorCostRestriction);

            // The current-vendor list is shown only when the input names a vendor; this overrides
            // any value set earlier, including the one passed to ShowTabMode.
            if (!model.VendorId.HasValue)
            {
                ShowByCurrentVendor = false;
            }
            else
            {
                ShowByCurrentVendor = true;
            }

            // The rule is chosen in this order: an explicit business object type first, then the
            // customer flow, then the general ViewItemCost role.
            if (model.BusinessObjectType != null)
            {
                var permission = _viewItemCostPermissionRules.FirstOrDefault(x => x.BusinessObjectType == model.BusinessObjectType.Value);
                // When no rule matches the type, a value cast from -1 is looked up instead. For
                // example, PurchaseOrder requires UiViewItemCost, while an Invoice type has no
                // rule and falls back to that cast value.
                CanViewVendorCost = currentUserRoles.Contains(permission?.Role ?? (UserRoles)(-1));
            }
            else if (Model.IsCustomerFlow)
            {
                CanViewVendorCost = currentUserRoles.Contains(UserRoles.UiViewItemCost);
            }
            else
            {
                CanViewVendorCost = currentUserRoles.Contains(UserRoles.ViewItemCost);
            }
        }

        /// <summary>
        /// Model.ItemId.Value is safe throughout because InitData returns before this call when
        /// ItemId is missing.
        /// </summary>
        private async Task LoadDataAsync()
        {
            // Depends on the ShowByCurrentVendor value that CheckPermissions has just set.
            if (ShowByCurrentVendor)
            {
                ItemVendorPriceHistoryCurrentVendorList.ItemId = Model.ItemId.Value;
                ItemVendorPriceHistoryCurrentVendorList.VendorId = Model.VendorId;
                ItemVendorPriceHistoryCurrentVendorList.UnitOfMeasureId = Model.UnitOfMeasureId;
                ItemVendorPriceHistoryCurrentVendorList.ParentViewModel = this;
                await ItemVendorPriceHistoryCurrentVendorList.Initialize();
            }

            // The other-vendors list always loads. It excludes the current vendor, so each history
            // row appears in only one of the two vendor lists; with no VendorId the exclusion is
            // null.
            ItemVendorPriceHistoryOtherVendorList.ItemId = Model.ItemId.Value;
            ItemVendorPriceHistoryOtherVendorList.UnitOfMeasureId = Model.UnitOfMeasureId;
            ItemVendorPriceHistoryOtherVendorList.ExcludeVendorId = Model.VendorId;
            ItemVendorPriceHistoryOtherVendorList.ParentViewModel = this;
            await ItemVendorPriceHistoryOtherVendorList.Initialize();

            // Sale history loads only in tab mode, so panels that are not in tab mode make no
            // sale-history requests.
            if (IsTabMode)
            {
                SalePriceHistoryOtherCustomerList.ItemIds = new List<long> { Model.ItemId.Value };
                SalePriceHistoryOtherCustomerList.UnitOfMeasureId = Model.UnitOfMeasureId;
                // Same split as the vendor lists: the other-customers list excludes the current
                // customer, who gets a separate list below.
                SalePriceHistoryOtherCustomerList.ExcludeCustomerId = Model.CustomerId;
                SalePriceHistoryOtherCustomerList.ParentViewModel = this;
                await SalePriceHistoryOtherCustomerList.Initialize();

                if (Model.CustomerId.HasValue)
                {
                    // Only set to true here; ClearDataInternal is what resets it, so a later load
                    // without a customer keeps it true unless the data was cleared first.
                    HasCustomer = true;
                    SalePriceHistoryCurrentCustomerList.ItemIds = new List<long> { Model.ItemId.Value };
                    SalePriceHistoryCurrentCustomerList.CustomerId = Model.CustomerId;
                    SalePriceHistoryCurrentCustomerList.UnitOfMeasureId = Model.UnitOfMeasureId;
                    SalePriceHistoryCurrentCustomerList.ParentViewModel = this;
                    await SalePriceHistoryCurrentCustomerList.Initialize();
                }
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The base initialization runs before the column selectors are built. The boolean
            // results of the two Init calls are discarded, so this method always reports true once
            // they finish without throwing.
            await base.InitializeInternal();
            await InitColumnSelectorVendorHistory();
            await InitColumnSelectorSaleHistory();
            return true;
        }

        protected override void ClearDataInternal()
        {
            // All four lists are emptied, whether or not the last load used them.
            SalePriceHistoryCurrentCustomerList.Items.Clear();
            SalePriceHistoryOtherCustomerList.Items.Clear();
            ItemVendorPriceHistoryCurrentVendorList.Items.Clear();
            ItemVendorPriceHistoryOtherVendorList.Items.Clear();
            // Clears the filtered list in place; Measures is null if no unit of measure set has
            // ever been loaded.
            Measures?.Clear();
            HasCustomer = false;
            UomSetId = null;
            _selectedUom = null;
            // SelectedUom and UomSetId have no notifying setters, so the UI is told about the
            // reset explicitly.
            RaisePropertyChanged(() => UomSetId);
            RaisePropertyChanged(() => SelectedUom);
        }

        /// <summary>
        /// Bound to OpenBillCommand; a null id does nothing.
        /// </summary>
        private void OpenBill(long? billId)
        {
            if (!billId.HasValue)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Bill, billId.Value);
        }

        /// <summary>
        /// The tab flags are set before Show is called with the input. SelectedTab moves to the
        /// sale tab, while the constructor's default is the purchase tab.
        /// </summary>
        public void ShowTabMode(VendorPriceHistoryPanelInputParams input, bool showByCurrentVendor = true)
        {
            IsTabMode = true;
            SelectedTab = ItemHistoryTab.Sale;
            ShowByCurrentVendor = showByCurrentVendor;
            Show(input);
        }

        /// <summary>
        /// Bound to OpenPoCommand; a null id does nothing.
        /// </summary>
        private void OpenPo(long? poId)
        {
            if (!poId.HasValue)
            {
                return;
            }
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, poId.Value);
        }

        /// <summary>
        /// Bound to OpenVendorQuoteCommand; a null id does nothing.
        /// </summary>
        private void OpenVendorQuote(long? vendorQuoteId)
        {
            if (!vendorQuoteId.HasValue)
            {
                return;
            }
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.VendorQuote, vendorQuoteId.Value);
        }

        /// <summary>
        /// Uses the stored input instead of Model, so it still has the last input when InitData
        /// returned early.
        /// </summary>
        private void OpenListCostHistory()
        {
            if (_inputModel?.ItemId == null)
            {
                return;
            }
            // The input model is written into the shared ViewParams under the "InputModel" key
            // before navigation is called, so this step must stay ahead of ShowListCostHistory.
            ViewParams["InputModel"] = new ItemListCostHistoryInputModel()
            {
                ItemId = _inputModel.ItemId.Value,
                UniOfMeasureId = _inputModel.UnitOfMeasureId,
            };
            _navigationExplorer.ShowListCostHistory();
        }

        #region Columns

        /// <summary>
        /// Builds the sale-history grid columns in display order, resolving a new column item for
        /// each one; each is mapped with true, and the list is passed to the selector under the
        /// sale grid's key.
        /// </summary>
        private async Task<bool> InitColumnSelectorSaleHistory()
        {
            var columnsItems = new List<ColumnSelectorItemViewModel>();
            var columnItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();

            columnItem.Map("Date", true);
            columnsItems.Add(columnItem);

            columnItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItem.Map("Order #", true);
            columnsItems.Add(columnItem);

            columnItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItem.Map("Parent Customer", true);
            columnsItems.Add(columnItem);

            columnItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItem.Map("Customer", true);
            columnsItems.Add(columnItem);

            columnItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItem.Map("Qty", true);
            columnsItems.Add(columnItem);

            columnItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItem.Map("Rate", true);
            columnsItems.Add(columnItem);

            columnItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItem.Map("Discount", true);
            columnsItems.Add(columnItem);

            columnItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItem.Map("Total", true);
            columnsItems.Add(columnItem);

            return await ColumnSelectorSaleHistory.Init(columnsItems, "SalePriceHistoryPanelGrid");
        }

        /// <summary>
        /// Builds the vendor-history columns in the same way, ending with a List Cost column, and
        /// passes them under the vendor grid's key.
        /// </summary>
        private async Task<bool> InitColumnSelectorVendorHistory()
        {
            var columnsItems = new List<ColumnSelectorItemViewModel>();
            var columnItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();

            columnItem.Map("Date", true);
            columnsItems.Add(columnItem);

            columnItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItem.Map("Vendor", true);
            columnsItems.Add(columnItem);

            columnItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItem.Map("Order #", true);
            columnsItems.Add(columnItem);

            columnItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItem.Map("Qty", true);
            columnsItems.Add(columnItem);

            columnItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItem.Map("Rate", true);
            columnsItems.Add(columnItem);

            columnItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItem.Map("Total", true);
            columnsItems.Add(columnItem);

            columnItem = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            columnItem.Map("List Cost", true);
            columnsItems.Add(columnItem);

            return await ColumnSelectorVendorHistory.Init(columnsItems, "VendorPriceHistoryPanelGrid");
        }

        #endregion

        #endregion
    }
}
