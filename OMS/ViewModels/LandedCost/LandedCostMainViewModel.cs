/*
 * Backs the landed cost screen, where a cost on one source order item is spread across selected
 * target order items. When the view opens or refreshes, the input parameter in ViewParams is split
 * into lists of bill, vendor credit, sale order and invoice ids, and then the source part and the
 * target part are loaded in that order behind a busy indicator. ApplySplitMode records the checked
 * source item, its amount and the chosen split mode, then applies the split to the target rows.
 * ValidateAppliedToAllocateAmount compares the selected targets' total against that recorded
 * amount. AttachEvents subscribes handlers to the Saved event of each detailed panel.
 */
using System.Collections;
using System.Linq.Expressions;
using System.Windows.Documents;
using DevExpress.Data.Extensions;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.LandedCost;
using OMS.Remote.Services.Orders.Bill;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.ViewModels.Bill.List.DetailedPanels;
using OMS.ViewModels.ContainerLoadTracking.DetailedPanels;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Invoice.DetailedPanels;
using OMS.ViewModels.LandedCost.AddFromItem;
using OMS.ViewModels.LandedCost.AddToItem.Base;
using OMS.ViewModels.LandedCost.DetailedPanels.AddBill;
using OMS.ViewModels.LandedCost.DetailedPanels.Invoice;
using OMS.ViewModels.LandedCost.DetailedPanels.SaleOrder;
using OMS.ViewModels.LandedCost.DetailedPanels.VendorCredit;
using OMS.ViewModels.LandedCost.Managers;
using OMS.ViewModels.ProductionRequest.DetailedPanel;
using OMS.ViewModels.PurchaseOrder.List.DetailedPanels;
using OMS.ViewModels.SaleOrder.DetailedPanels;
using OMS.ViewModels.ShipOrders.DetailedPanels;
using OMS.ViewModels.WorkOrder.DetailedPanels;

namespace OMS.ViewModels.LandedCost
{
    #region Using

    

    #endregion Using

    public partial class LandedCostMainViewModel : BaseViewModel
    {
        /// <summary>
        /// Last empty object PO count
        /// </summary>
        public const int EmptyItemsCount = 40;
        #region Fields

        #region General Fields
        /// <summary>
        /// Last LandedCostInputParameter read from ViewParams. It keeps its previous value when a
        /// refresh finds no "InputParameter" key.
        /// </summary>
        private OMS.Models.Shared.LandedCost.LandedCostInputParameter _inputModel;
        /// <summary>
        /// The services, helpers and managers below are set once in the constructor and are
        /// readonly after that.
        /// </summary>
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly MessageDialog _messageDialog;
        private readonly BillService _billService;
        private readonly OMS.Core.Providers.CompanySettingsProvider _companySettingsProvider;
        private readonly Remote.Services.Item.ItemService _itemService;
        private readonly Remote.Services.Orders.PurchaseOrder.PurchaseOrderItemService _purchaseOrderItemService;
        private readonly Remote.Services.Orders.ShipOrder.ShipOrderItemService _shipOrderItemService;
        private readonly OMS.Remote.Services.Production.ProductionRequestService _productionRequestService;
        private readonly OMS.Remote.Services.Orders.SaleOrder.SaleOrderItemService _saleOrderItemService;
        private readonly OMS.Remote.Services.Invoice.InvoiceItemService _invoiceItemService;
        private readonly OMS.Remote.Services.LandedCostService _landedCostService;
        private readonly OMS.Remote.Services.Orders.WorkOrder.WorkOrderService _workOrderService;
        private readonly LandedCostManager _landedCostManager;
        private readonly ISendNotificationManager _sendNotificationManager;

        /// <summary>
        /// Snapshot of the source item model, taken in ApplySplitMode.
        /// ValidateAppliedToAllocateAmount treats null as "nothing applied yet".
        /// </summary>
        private OMS.Domain.Models.LandedCost.LandedCostAddFromOrderItemModel _appliedFromOrderItem;
        /// <summary>
        /// Amount taken from the checked source item when the split was applied. It is compared,
        /// after rounding, with the sum of the selected targets' landed costs.
        /// </summary>
        private decimal _appliedToAllocateAmount;

        /// <summary>
        /// Null until ApplySplitMode copies SelectedSplitModeType into it. Changing the selection
        /// afterwards does not alter this value until the split is applied again.
        /// </summary>
        private LandedCostSplitModeType? _appliedSplitModeType;
        private LandedCostSplitModeType _selectedSplitModeType;
        private IList<LandedCostSplitModeType> _splitModeTypes;

        /// <summary>
        /// Result flags of ValidateAppliedToAllocateAmount. Their property setters raise no change
        /// notification, so bindings are not refreshed when these are written.
        /// </summary>
        private bool _landedCostAllocatedValidToAllItems;
        private bool _appliedItemLinkedToHimSelf;
        private bool _canApplyCbm;
        private bool _canApplyToNonInventoryAndServiceItems;
        private ColumnSelectorViewModel _columnSelector;

        private ObservableRangeCollection<LandedCostAddFromOrderItemViewModel> _addLandedCostFromItems;
        private LandedCostAddFromOrderItemViewModel _selectedAddLandedCostFromItem;

        /// <summary>
        /// Source row that ApplySplitMode reads its model and AmountToAllocate from.
        /// </summary>
        private LandedCostAddFromOrderItemViewModel _checkedFromOrderItem;

        private bool _hasMemo;

        private ColumnSelectorViewModel _columnSelectorForItems;
        private ObservableRangeCollection<LandedCostAddToOrderItemBaseViewModel> _landedCostOrderItems;
        private LandedCostAddToOrderItemBaseViewModel _selectedLandedCostOrderItem;
        /// <summary>
        /// Backing value of SelectAllLandedCostOrderItems. CheckSelectAll writes it directly and
        /// raises the notification itself instead of going through the property setter.
        /// </summary>
        private bool _selectAllLandedCostOrderItems;

        private bool _hasDiscountRate;

        #endregion

        #endregion Fields

        #region Properties

        #region CommandProperties

        /// <summary>
        /// Apply Split Mode
        /// </summary>
        public MireDex.Client.Commands.DelegateCommand ApplySplitModeCommand =>
            GetCommand(() => ApplySplitModeCommand, ApplySplitMode, CanApplySplitMode);

        /// <summary>
        /// Save Landed Cost
        /// </summary>
        public MireDex.Client.Commands.DelegateCommand SaveLandedCostCommand =>
            GetCommand(() => SaveLandedCostCommand, SaveLandedCost, CanSaveLandedCost);

        /// <summary>
        /// Save Landed Cost And Continue
        /// </summary>
        public MireDex.Client.Commands.DelegateCommand SaveLandedCostAndContinueCommand =>
            GetCommand(() => SaveLandedCostAndContinueCommand, SaveLandedCostAndContinue, CanSaveLandedCost);

        /// <summary>
        /// Open Item
        /// </summary>
        public MireDex.Client.Commands.DelegateCommand OpenItemCommand =>
            GetCommand(() => OpenItemCommand, OpenItem);


        #endregion CommandProperties

        /// <summary>
        /// Applied FromOrderItem
        /// </summary>
        public Domain.Models.LandedCost.LandedCostAddFromOrderItemModel AppliedFromOrderItem
        {
            get => this._appliedFromOrderItem;
            set => this._appliedFromOrderItem = value;
        }

        /// <summary>
        /// Applied To Allocate Amount
        /// </summary>
        public decimal AppliedToAllocateAmount
        {
            get => this._appliedToAllocateAmount;
            set => this._appliedToAllocateAmount = value;
        }

        /// <summary>
        /// Applied Split Mode
        /// </summary>
        public LandedCostSplitModeType? AppliedSplitModeType
        {
            get => this._appliedSplitModeType;
            set => this._appliedSplitModeType = value;
        }

        /// <summary>
        /// Selected Split Mode
        /// </summary>
        public LandedCostSplitModeType SelectedSplitModeType { get => this._selectedSplitModeType; set { this._selectedSplitModeType = value; RaisePropertyChanged(() => SelectedSplitModeType); } }
        
        /// <summary>
        /// Split Mode Types
        /// </summary>
        public IList<LandedCostSplitModeType> SplitModeTypes { get => this._splitModeTypes; set { this._splitModeTypes = value; RaisePropertyChanged(() => SplitModeTypes); } }

        /// <summary>
        /// Landed Cost Allocated To All Added Items 
        /// </summary>
        public bool LandedCostAllocatedValidToAllItems
        {
            get => this._landedCostAllocatedValidToAllItems;
            set => this._landedCostAllocatedValidToAllItems = value;
        }

        /// <summary>
        /// Applied Item Linked To Himself
        /// </summary>
        public bool AppliedItemLinkedToHimSelf
        {
            get => this._appliedItemLinkedToHimSelf;
            set => this._appliedItemLinkedToHimSelf = value;
        }


        /// <summary>
        /// List Input Order
        /// </summary>
        protected IList<long> InputBillIds { get; set; }

        /// <summary>
        /// Ids of vendor credit source orders from the input parameter. This is null when the
        /// parameter's SourceOrders is null.
        /// </summary>
        protected IList<long> InputCreditIds { get; set; }

        /// <summary>
        /// Ids of sale order source orders from the input parameter, null when SourceOrders is
        /// null.
        /// </summary>
        protected IList<long> InputSaleOrderIds { get; set; }

        /// <summary>
        /// Ids of invoice source orders from the input parameter, null when SourceOrders is null.
        /// </summary>
        protected IList<long> InputInvoiceIds { get; set; }

        /// <summary>
        /// Can Apply Cbm
        /// </summary>
        public bool CanApplyCbm { get => _canApplyCbm; set { _canApplyCbm = value; RaisePropertyChanged(() => CanApplyCbm); } }

        /// <summary>
        /// Can Apply ToNon Inventory And Service Items
        /// </summary>
        public bool CanApplyToNonInventoryAndServiceItems { get => _canApplyToNonInventoryAndServiceItems; set { _canApplyToNonInventoryAndServiceItems = value; RaisePropertyChanged(() => CanApplyToNonInventoryAndServiceItems); } }

        #endregion Properties

        #region Contructor
        /// <summary>
        /// Only stores the injected panels, services and two column selectors, which are kept in
        /// separate fields. No data is loaded here; loading happens in RefreshDataInternal.
        /// </summary>
        public LandedCostMainViewModel(NavigationManager navigationManager, Utils.Helpers.Messenger.Messenger messenger, MireDex.Client.Utils.ViewParams viewParams, LandedCostAddBillDetailedPanelViewModel landedCostAddBillDetailedPanelViewModel, LandedCostAddSaleOrderDetailedPanelViewModel landedCostAddSaleDetailedPanelViewModel, LandedCostAddInvoiceDetailedPanelViewModel landedCostAddInvoiceDetailedPanelViewModel, PurchaseOrderItemsListDetailedPanelViewModel purchaseOrderItemsListDetailedPanelViewModel, ContainerLoadOrderItemsListDetailedPanelViewModel containerLoadOrderItemsListDetailedPanelViewModel, BillItemsListDetailedPanelViewModel billItemsListDetailedPanelViewModel, ShipOrderItemsListDetailedPanelViewModel shipOrderItemsListDetailedPanelViewModel, LandedCostAddVendorCreditDetailedPanelViewModel landedCostAddVendorCreditDetailedPanelViewModel, SaleOrderItemsListDetailedPanelViewModel saleOrderItemsListDetailedPanelViewModel, InvoiceItemsListDetailedPanelViewModel invoiceItemsListDetailedPanelViewModel, ITransactionNavigationHelper transactionNavigationHelper, BillService billService, OMS.Core.Providers.CompanySettingsProvider companySettingsProvider, OMS.Remote.Services.Item.ItemService itemService, ColumnSelectorViewModel columnSelector, ColumnSelectorViewModel columnSelectorForItems, ProductionRequestsListDetailedPanelViewModel productionRequestsListDetailedPanelViewModel, Remote.Services.Orders.PurchaseOrder.PurchaseOrderItemService purchaseOrderItemService, Remote.Services.Orders.ShipOrder.ShipOrderItemService shipOrderItemService, Remote.Services.Production.ProductionRequestService productionRequestService, ISendNotificationManager sendNotificationManager, OMS.Remote.Services.Orders.SaleOrder.SaleOrderItemService saleOrderItemService, Remote.Services.Invoice.InvoiceItemService invoiceItemService, OMS.Remote.Services.LandedCostService landedCostService, MessageDialog messageDialog, WorkOrdersListDetailedPanelViewModel workOrdersListDetailedPanelViewModel, OMS.Remote.Services.Orders.WorkOrder.WorkOrderService workOrderService, LandedCostManager landedCostManager)
            : base(navigationManager, messenger, viewParams)
        {
            this.LandedCostAddBillDetailedPanelViewModel = landedCostAddBillDetailedPanelViewModel;
            this.LandedCostAddVendorCreditDetailedPanelViewModel = landedCostAddVendorCreditDetailedPanelViewModel;
            this.LandedCostAddSaleDetailedPanelViewModel = landedCostAddSaleDetailedPanelViewModel;
            this.LandedCostAddInvoiceDetailedPanelViewModel = landedCostAddInvoiceDetailedPanelViewModel;
            this.PurchaseOrderItemsListDetailedPanelViewModel = purchaseOrderItemsListDetailedPanelViewModel;
            this.BillItemsListDetailedPanelViewModel = billItemsListDetailedPanelViewModel;
            this.ContainerLoadOrderItemsListDetailedPanelViewModel = containerLoadOrderItemsListDetailedPanelViewModel;
            this.ShipOrderItemsListDetailedPanelViewModel = shipOrderItemsListDetailedPanelViewModel;
            this.ProductionRequestsListDetailedPanelViewModel = productionRequestsListDetailedPanelViewModel;
            this.SaleOrderItemsListDetailedPanelViewModel = saleOrderItemsListDetailedPanelViewModel;
            this.InvoiceItemsListDetailedPanelViewModel = invoiceItemsListDetailedPanelViewModel;
            this.WorkOrdersListDetailedPanelViewModel = workOrdersListDetailedPanelViewModel;
            _purchaseOrderItemService = purchaseOrderItemService;
            _shipOrderItemService = shipOrderItemService;
            _productionRequestService = productionRequestService;
            _sendNotificationManager = sendNotificationManager;
            _saleOrderItemService = saleOrderItemService;
            _invoiceItemService = invoiceItemService;
            _landedCostService = landedCostService;
            _workOrderService = workOrderService;
            _landedCostManager = landedCostManager;
            _transactionNavigationHelper = transactionNavigationHelper;
            _billService = billService;
            _companySettingsProvider = companySettingsProvider;
            _itemService = itemService;
            _columnSelector = columnSelector;
            _columnSelectorForItems = columnSelectorForItems;
            _messageDialog = messageDialog;
        }

        #endregion Contructor

        #region Public Method
        /// <summary>
        /// Validate Applied To Allocate Amount
        /// </summary>
        public void ValidateAppliedToAllocateAmount()
        {
            // With no source applied there is nothing to check, so the state counts as valid and
            // not self-linked.
            if (AppliedFromOrderItem == null)
            {
                LandedCostAllocatedValidToAllItems = true;
                AppliedItemLinkedToHimSelf = false;
                return;
            }

            // Only rows that are both Selected and have a LandedCost value count. Unselected rows
            // and rows with an empty cost are ignored for both the self-link check and the sum.
            var selectedItems = LandedCostOrderItems
                .Where(x => x.Selected && x.LandedCost.HasValue)
                .ToList();

            // True when a selected target row is the very item the cost comes from, which means
            // both the order item id and the object type match.
            AppliedItemLinkedToHimSelf = selectedItems.Any(x =>
                x.Model.OrderItemId == AppliedFromOrderItem.OrderItemId &&
                x.Model.OrderItemType == AppliedFromOrderItem.ObjectType);

            // The null fallback never applies here, because the filter above already dropped rows
            // without a value.
            decimal allocatedAmount = selectedItems.Sum(x => x.LandedCost ?? 0);

            // Both sides are rounded the same way before comparing. For example, targets of 33.33,
            // 33.33 and 33.34 sum to 100.00 and match an amount of 100, while 50 and 40 give 90
            // and fail. An empty selection sums to 0, so it is valid only when the amount also
            // rounds to 0.
            LandedCostAllocatedValidToAllItems = allocatedAmount.RoundTotal(MidpointRounding.AwayFromZero) == AppliedToAllocateAmount.RoundTotal(MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// GetHashId(ViewParams viewParams)
        /// </summary>
        public override object GetHashId(MireDex.Client.Utils.ViewParams viewParams)
        {
            // Returns the same value regardless of the view params, so every instance reports an
            // equal hash id. The parameterless overload below does the same.
            return string.Empty;
        }

        /// <summary>
        /// GetHashId
        /// </summary>
        public override object GetHashId()
        {
            return string.Empty;
        }
        /// <summary>
        /// CheckSelectAll
        /// </summary>
        public void CheckSelectAll()
        {
            // Placeholder rows (IsEmptyItem) are excluded. All returns true on an empty sequence,
            // so a grid holding only placeholders shows select-all as checked.
            _selectAllLandedCostOrderItems = LandedCostOrderItems
                .Where(x => !x.IsEmptyItem)
                .All(x => x.Selected);
            RaisePropertyChanged(() => SelectAllLandedCostOrderItems);
        }

        /// <summary>
        /// Apply Split Mode
        /// </summary>
        public void ApplySplitMode()
        {
            // CheckedFromOrderItem must be set before this runs, because its Model and
            // AmountToAllocate are read without a null check.
            AppliedFromOrderItem = CheckedFromOrderItem.Model;

            // A missing amount to allocate becomes 0.
            AppliedToAllocateAmount = CheckedFromOrderItem.AmountToAllocate.GetValueOrDefault();

            // These three snapshots are written before the target check, so they are updated even
            // when the method returns early because no targets are selected.
            AppliedSplitModeType = SelectedSplitModeType;

            var selectedAddToItems = GetSelectedAddToItemsByMode();

            // A null or empty target set ends the apply without a warning and without changing any
            // target row.
            if (selectedAddToItems == null || selectedAddToItems.Count == 0)
            {
                return;
            }

            // The warning comes before the split is applied to the same list of targets.
            WarnAboutItemsWithoutCode(selectedAddToItems);

            ApplySplitToItems(selectedAddToItems);
        }
        #endregion Public Method

        /// <summary>
        /// RefreshViewParamsInternal
        /// </summary>
        protected override Task RefreshViewParamsInternal()
        {
            // Re-reads the input parameter synchronously and returns an already completed task.
            InitViewParamsInternal();

            return Task.CompletedTask;
        }

        /// <summary>
        /// InitViewParamsInternal
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            // Without the "InputParameter" key, _inputModel and the four id lists keep whatever
            // they held before.
            if (ViewParams.HasValue<LandedCostInputParameter>("InputParameter"))
            {
                var inputParameter = ViewParams.Get<LandedCostInputParameter>("InputParameter");

                _inputModel = inputParameter;

                // Because of the null-conditional, all four lists are null, not empty, when
                // SourceOrders is null. Entries without an Id are skipped. For example, sources
                // Bill 5, VendorCredit 7 and a Bill with no id give InputBillIds [5] and
                // InputCreditIds [7], with empty sale order and invoice lists.
                InputBillIds = _inputModel.SourceOrders?
                    .Where(x => x.Id.HasValue && x.BusinessObjectType == BusinessObjectType.Bill)
                    .Select(x => x.Id.Value)
                    .ToList();

                InputCreditIds = _inputModel.SourceOrders?
                    .Where(x => x.Id.HasValue && x.BusinessObjectType == BusinessObjectType.VendorCredit)
                    .Select(x => x.Id.Value)
                    .ToList();

                InputSaleOrderIds = _inputModel.SourceOrders?
                    .Where(x => x.Id.HasValue && x.BusinessObjectType == BusinessObjectType.SaleOrder)
                    .Select(x => x.Id.Value)
                    .ToList();

                InputInvoiceIds = _inputModel.SourceOrders?
                    .Where(x => x.Id.HasValue && x.BusinessObjectType == BusinessObjectType.Invoice)
                    .Select(x => x.Id.Value)
                    .ToList();

            }
        }

        /// <summary>
        /// RefreshDataInternal
        /// </summary>
        protected override async Task RefreshDataInternal(bool extertalRefresh = false)
        {
            // A normal refresh and an external refresh take different paths. Only the external
            // path re-reads the view params first.
            if (!extertalRefresh)
            {
                // The busy indicator is turned on before both loads and off only after the second
                // load completes.
                Wait(true);
                // Sequential awaits: the target part starts loading only after the source part has
                // finished.
                await RefreshSourcePart();
                await RefreshTargetPart();
                Wait(false);
            }
            else
            {
                // Re-reads the input parameter so that an external refresh uses the current source
                // order ids before reloading.
                InitViewParamsInternal();

                Wait(true);
                // The external path calls the internal variants directly with both flags set to
                // true, again loading the source part before the target part.
                await RefreshSourcePartInternal(true, true);
                await RefreshTargetPartInternal(true, true);
                Wait(false);
            }
        }

        /// <summary>
        /// Attach Events
        /// </summary>
        protected override void AttachEvents()
        {
            // Base subscriptions are attached before this class's own handlers.
            base.AttachEvents();

            // Each detailed panel's Saved event gets its own handler. The bill, vendor credit,
            // sale order and invoice panels come first, then the item list panels.
            this.LandedCostAddBillDetailedPanelViewModel.Saved.Add(LandedCostAddBillDetailedPanelViewModel_Saved);

            this.LandedCostAddVendorCreditDetailedPanelViewModel.Saved.Add(LandedCostAddVendorCreditDetailedPanelViewModel_Saved);

            this.LandedCostAddSaleDetailedPanelViewModel.Saved.Add(
                LandedCostAddSaleDetailedPanelViewModel_Saved);

            this.LandedCostAddInvoiceDetailedPanelViewModel.Saved.Add(
                LandedCostAddInvoiceDetailedPanelViewModel_Saved);

            this.PurchaseOrderItemsListDetailedPanelViewModel.Saved.Add(
                PurchaseOrderItemsListDetailedPanelViewModel_Saved);

            this.ShipOrderItemsListDetailedPanelViewModel.Saved.Add(ShipOrderItemsListDetailedPanelViewModelOnSaved);

            this.ProductionRequestsListDetailedPanelViewModel.Saved.Add(ProductionRequestsListDetailedPanelViewModelOnSaved);

            this.BillItemsListDetailedPanelViewModel.Saved.Add(BillItemsListDetailedPanelViewModel_Saved);

            this.SaleOrderItemsListDetailedPanelViewModel.Saved.Add(SaleOrderItemsListDetailedPanelViewModel_Saved);

            this.InvoiceItemsListDetailedPanelViewModel.Saved.Add(InvoiceItemsListDetailedPanelViewModel_Saved);

            this.WorkOrdersListDetailedPanelViewModel.Saved.Add(WorkOrdersListDetailedPanelViewModel_Saved);

            this.ContainerLoadOrderItemsListDetailedPanelViewModel.Saved.Add(ContainerLoadOrderItemsListDetailedPanelViewModel_Saved);
        }
    }
}
