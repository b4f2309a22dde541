/*
 * Drives the detail panel for one profit-and-loss line of a sale order. InitData receives the
 * selected line and skips it when it is null or its item is of Cost type. Otherwise it loads
 * approved vendor quote costs, channel commission fees and linked bill expenses through the
 * quoting and sale order item services. Cost figures are copied into the Model-backed properties,
 * and each collection is replaced as a whole so its setter raises one change notification. Without
 * a usable line the panel is cleared instead. The commands pass an id and business object type to
 * the transaction navigation helper, or open cost history through the navigation explorer.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.ViewModels;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.SaleOrders.Cost;
using OMS.ECommerce.Models.EcpRemoteApi.Orders.Commission;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Item.VendorItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.SaleOrder;
using OMS.Utils;
using OMS.Quoting.Services;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Orders.Interfaces;
using OMS.ViewModels.SaleOrder.Edit.Cost.DetailedPanel.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.Shared.Common.Models;
using OMS.Domain.Models;
using OMS.Navigation;

namespace OMS.ViewModels.SaleOrder.Edit.Cost.DetailedPanel;

/// <summary>
/// Cost amounts, the actual cost documents and the actual cost visibility flag live on Model; the
/// other panel collections live in fields of this class.
/// </summary>
public class SaleOrderCostItemsDetailedPanelViewModel : DetailedPanelViewModel<SaleOrderItemCostDetailsModel>
{
    /// <summary>
    /// Holds one entry per distinct GroupIndex of the commission details, in ascending GroupIndex
    /// order; it is rebuilt as a whole by InitializeChannelFeesGroups.
    /// </summary>
    private ObservableCollection<SaleOrderCostItemsDetailedPanelViewModelChannelFeesGroup> _channelFeesGroup;

    /// <summary>
    /// Backs TotalCommissionFee, the sum of every commission detail Value across all groups.
    /// </summary>
    private decimal? _total;
    private readonly QuotingService _quotingService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    private readonly NavigationExplorer _navigationExplorer;
    private ObservableRangeCollection<ItemPriceHistoryDto> _priceHistory;
    private ObservableRangeCollection<SaleOrderProfitAndLossItemModel> _otherExpenses;
    private ObservableCollection<ItemPriceHistoryListItemModel> _otherPriceHistory;
    private ObservableCollection<ItemPriceHistoryDto> _currentPriceHistory;
    /// <summary>
    /// Holds the parent panel inside a WeakReferenceEx wrapper; it is read and written only through
    /// ParentViewModel.
    /// </summary>
    private WeakReferenceEx<IProfitAndLossViewModel> _parentViewModel;
    private ObservableRangeCollection<ActualCostDocumentModel> _billExpenses;
    private bool _noOtherPriceHistory;
    private SaleOrderCostItemsDetailedPanelTabMenu _selectedTabMenu;
    private ObservableRangeCollection<ApprovedCostDto> _approvedVendorQuotesHistory;
    private readonly SaleOrderItemService _saleOrderItemService;

    private ObservableCollection<LandedCostLinkedToOrderItemDocumentModel> _otherCosts;

    public ObservableCollection<SaleOrderCostItemsDetailedPanelViewModelChannelFeesGroup> ChannelFeesGroup
    {
        get { return _channelFeesGroup; }
        private set
        {
            _channelFeesGroup = value;

            RaisePropertyChanged(() => ChannelFeesGroup);
        }
    }

    public decimal? TotalCommissionFee
    {
        get { return _total; }
        private set
        {
            _total = value;
            RaisePropertyChanged(() => TotalCommissionFee);
        }
    }

    /// <summary>
    /// Splits commission details into groups by GroupIndex, with groups in ascending key order and
    /// each group's lines sorted by OrderIndex. For example, details with GroupIndex 2, 1, 1 and
    /// OrderIndex 0, 5, 3 give two groups. The first holds the GroupIndex 1 lines in OrderIndex
    /// order 3 then 5, and the second holds the single GroupIndex 2 line. The list must not be
    /// null, since GroupBy throws on a null source; an empty list yields no groups.
    /// </summary>
    private void InitializeChannelFeesGroups(IList<CommissionDetailItem> list)
    {
        var groupList = new List<SaleOrderCostItemsDetailedPanelViewModelChannelFeesGroup>();

        var group = list.GroupBy(x => x.GroupIndex);
        foreach (var feeGroup in group.OrderBy(x => x.Key))
        {
            // Each group view model is resolved from the dependency container, which supplies its
            // NavigationManager, Messenger and ViewParams.
            var groupViewModel =
                DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderCostItemsDetailedPanelViewModelChannelFeesGroup>();

            var feeGroupList = feeGroup.OrderBy(x => x.OrderIndex).ToList();
            
            groupViewModel.ChannelFees = new ObservableCollection<CommissionDetailItem>(feeGroupList);
            groupList.Add(groupViewModel);
        }

        // The total covers all lines regardless of group: values 5, 3 and 4 give 12, and an empty
        // list gives 0.
        var total = list.Sum(x => x.Value);
        TotalCommissionFee = total;

        // The finished list is wrapped in a new collection, so the setter raises one notification
        // rather than one per group.
        ChannelFeesGroup = new ObservableCollection<SaleOrderCostItemsDetailedPanelViewModelChannelFeesGroup>(groupList);

    }

    /// <summary>
    /// Model starts as an empty SaleOrderItemCostDetailsModel, so LastCost, AvgCost and the other
    /// Model-backed properties can be read before InitData runs.
    /// </summary>
    public SaleOrderCostItemsDetailedPanelViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        Messenger messenger,
        NavigationManager navigationManager,
        ITransactionNavigationHelper transactionNavigationHelper,
        QuotingService quotingService,
        SaleOrderItemService saleOrderItemService,
        NavigationExplorer navigationExplorer)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
        _quotingService = quotingService;
        _navigationExplorer = navigationExplorer;

        _saleOrderItemService = saleOrderItemService;

        Model = new SaleOrderItemCostDetailsModel();
    }

    /// <summary>
    /// Set by InitData; it is null when no line was passed or the line's item is of Cost type, and
    /// ClearDataInternal resets it to null.
    /// </summary>
    protected IProfitAndLossItemModel SelectedModel { get; set; }

    #region [ Properties ]

    /// <summary>
    /// LastCost, AvgCost, ActualCost and OtherExpensesCost write straight through to Model and
    /// notify only their own name.
    /// </summary>
    public decimal LastCost
    {
        get { return Model.LastCost; }
        private set
        {
            Model.LastCost = value;

            RaisePropertyChanged(() => LastCost);
        }
    }

    public decimal AvgCost
    {
        get { return Model.AvgCost; }
        private set
        {
            Model.AvgCost = value;

            RaisePropertyChanged(() => AvgCost);
        }
    }

    public decimal ActualCost
    {
        get { return Model.ActualCost; }
        private set
        {
            Model.ActualCost = value;

            RaisePropertyChanged(() => ActualCost);
        }
    }

    public decimal OtherExpensesCost
    {
        get { return Model.OtherExpensesCost; }
        private set
        {
            Model.OtherExpensesCost = value;

            RaisePropertyChanged(() => OtherExpensesCost);
        }
    }

    /// <summary>
    /// Computed on each read as ActualCost plus OtherExpensesCost, e.g. 80 + 15 = 95. Neither
    /// part's setter notifies it, so InitData raises TotalCost itself after setting both parts.
    /// </summary>
    public decimal TotalCost
    {
        get { return ActualCost + OtherExpensesCost; }
    }

    public bool CanShowActualCost
    {
        get => Model.CanShowActualCost;
        private set
        {
            Model.CanShowActualCost = value;

            RaisePropertyChanged(() => CanShowActualCost);
        }
    }

    public IList<ActualCostDocumentModel> ActualCostDocuments
    {
        get => Model.ActualCostDocuments;
        // HasActualCostDocuments is derived from this list, so its notification is raised here as
        // well.
        private set
        {
            Model.ActualCostDocuments = value;

            RaisePropertyChanged(() => ActualCostDocuments);
            RaisePropertyChanged(() => HasActualCostDocuments);
        }
    }

    /// <summary>
    /// True only for a non-null, non-empty list; the empty list assigned by ClearDataInternal makes
    /// it false.
    /// </summary>
    public bool HasActualCostDocuments => ActualCostDocuments != null && ActualCostDocuments.Count > 0;

    public ObservableRangeCollection<ItemPriceHistoryDto> PriceHistory
    {
        get => _priceHistory;
        private set
        {
            _priceHistory = value;

            RaisePropertyChanged(() => PriceHistory);
        }
    }

    public ObservableCollection<ItemPriceHistoryListItemModel> OtherPriceHistory
    {
        get => _otherPriceHistory;
        private set
        {
            _otherPriceHistory = value;
            RaisePropertyChanged(() => OtherPriceHistory);
            RaisePropertyChanged(() => CurrentPriceHistory);
        }
    }

    public ObservableCollection<ItemPriceHistoryDto> CurrentPriceHistory
    {
        get { return _currentPriceHistory; }
    }

    public ObservableRangeCollection<SaleOrderProfitAndLossItemModel> OtherExpenses
    {
        get => _otherExpenses;
        private set
        {
            _otherExpenses = value;

            RaisePropertyChanged(() => OtherExpenses);
        }
    }

    public ObservableRangeCollection<ActualCostDocumentModel> BillExpenses
    {
        get => _billExpenses;
        private set
        {
            _billExpenses = value;

            RaisePropertyChanged(() => BillExpenses);
        }
    }

    /// <summary>
    /// InitData sets this from the count of the OtherPriceHistory collection currently assigned;
    /// InitData does not reload that collection.
    /// </summary>
    public bool NoOtherPriceHistory
    {
        get { return _noOtherPriceHistory; }
        private set
        {
            _noOtherPriceHistory = value;

            RaisePropertyChanged(() => NoOtherPriceHistory);
        }
    }

    /// <summary>
    /// Besides OtherCosts and ParentViewModel, this is the only panel property with a public
    /// setter.
    /// </summary>
    public SaleOrderCostItemsDetailedPanelTabMenu SelectedTabMenu
    {
        get => _selectedTabMenu;
        set
        {
            _selectedTabMenu = value;
            RaisePropertyChanged(() => SelectedTabMenu);
        }
    }

    /// <summary>
    /// ItemName and ItemId read SelectedModel with null propagation, so both are null while no line
    /// is selected; InitData raises their notifications explicitly after changing SelectedModel.
    /// </summary>
    public string ItemName => SelectedModel?.Item?.Name;

    public long? ItemId => SelectedModel?.Item?.Id;

    public ObservableRangeCollection<ApprovedCostDto> ApprovedVendorQuotesHistory
    {
        get => _approvedVendorQuotesHistory;

        private set
        {
            _approvedVendorQuotesHistory = value;
            RaisePropertyChanged(() => ApprovedVendorQuotesHistory);
        }
    }
    #endregion

    #region [ Base Implementation ]

    /// <summary>
    /// Clears panel data first, then drops the parent link, then lets the base class finish its
    /// teardown.
    /// </summary>
    protected override void DestroyInternal()
    {
        ClearData();

        ParentViewModel = null;

        base.DestroyInternal();
    }

    protected override async Task InitData(object param)
    {
        // The parameter must be an IProfitAndLossItemModel or null; any other type makes the cast
        // throw.
        var profitAndLossItemModel = (IProfitAndLossItemModel)param;
        // Keeps the line unless it is null or its item type is Cost. A line whose Item is null is
        // kept here, but the item id check below then sends it to ClearData.
        SelectedModel = profitAndLossItemModel == null
                        || profitAndLossItemModel.Item?.Type != ItemType.Cost ? profitAndLossItemModel : null;

        RaisePropertyChanged(() => ItemName);
        RaisePropertyChanged(() => ItemId);

        // The busy state is raised before the remote loads and released at the end of the method,
        // and the save command's availability is re-evaluated because SelectedModel has just
        // changed.
        Wait(true);
        SaveCommand.RaiseCanExecuteChanged();

        if (SelectedModel?.Item?.Id != null)
        {
            // Two different ids are used. The line Id goes to the vendor quote and bill expense
            // loads, and SaleOrderItemId goes to the commission detail load; both default to 0
            // when missing.
            var orderItemId = SelectedModel.Id.GetValueOrDefault(0);

            var saleOrderItemId = SelectedModel.SaleOrderItemId.GetValueOrDefault(0);

            // A missing landed cost list is treated as empty.
            var otherCosts = SelectedModel.LandedCostLinkedToOrderItemDocument ?? new List<LandedCostLinkedToOrderItemDocumentModel>();

            // The quote load and the commission load run one after the other, each awaited before
            // the next starts.
            var approvedQuotesCostHistory = await _quotingService.LoadApprovedCostVendorQuoteBySaleOrderItem(orderItemId);

            // Load channel-fee
            var channelFeeList = await _saleOrderItemService.GetCommissionDetails(saleOrderItemId);

			// Map is called on each landed cost document before it is placed in OtherCosts.
			foreach (var payment in otherCosts) payment.Map();

            if (otherCosts.Any())
            {
                OtherCosts = new ObservableCollection<LandedCostLinkedToOrderItemDocumentModel>(otherCosts);
            }
            else
            {
                OtherCosts = new ObservableCollection<LandedCostLinkedToOrderItemDocumentModel>();
            }

            ApprovedVendorQuotesHistory = new ObservableRangeCollection<ApprovedCostDto>(approvedQuotesCostHistory);

            InitializeChannelFeesGroups(channelFeeList);

            NoOtherPriceHistory = OtherPriceHistory.Count == 0;

            // Average and last cost come from the item's AdditionalInfo, while actual cost and
            // linked expense come from the line itself; a null ActualCost becomes 0.
            AvgCost = SelectedModel.Item.AdditionalInfo.AvgCost;
            LastCost = SelectedModel.Item.AdditionalInfo.ItemCost;
            ActualCost = SelectedModel.ActualCost.GetValueOrDefault(); ;
            OtherExpensesCost = SelectedModel.LinkExpense;

            RaisePropertyChanged(() => TotalCost);

            ActualCostDocuments = SelectedModel.ActualCostDocuments;

            // Other expenses are copied only when the line reports HasOtherExpenses; otherwise an
            // empty collection replaces any previous one.
            if (SelectedModel.HasOtherExpenses)
                OtherExpenses = new ObservableRangeCollection<SaleOrderProfitAndLossItemModel>(
                    SelectedModel.OtherExpenses);   
            else
                OtherExpenses = new ObservableRangeCollection<SaleOrderProfitAndLossItemModel>();

			// Bill expenses are requested for a one-element id list holding this line's Id.
			var billExpenses = await _saleOrderItemService.LoadSaleOrderItemLinkedBillExpenses(new List<long>
			{
				orderItemId
			});

            BillExpenses = new ObservableRangeCollection<ActualCostDocumentModel>(billExpenses);
            
            RaisePropertyChanged(() => OtherExpenses);

            // Actual cost visibility follows the parent panel; with no parent, CanShowActualCost
            // keeps its current value.
            if (ParentViewModel != null)
            {
                CanShowActualCost = ParentViewModel.CanShowActualCost;

                RaisePropertyChanged(() => HasActualCostDocuments);
            }
        }        
        else
        {
            // Without an item id there is nothing to show, so the panel data is reset.
            ClearData();
        }

        Wait(false);
    }

    /// <summary>
    /// Replaces each collection with a new empty instance rather than emptying the old one, so
    /// bound views receive a change notification for the new instance.
    /// </summary>
    protected override void ClearDataInternal()
    {
        SelectedModel = null;

        PriceHistory = new ObservableRangeCollection<ItemPriceHistoryDto>();
        OtherPriceHistory = new ObservableRangeCollection<ItemPriceHistoryListItemModel>();
        OtherExpenses = new ObservableRangeCollection<SaleOrderProfitAndLossItemModel>();
        ApprovedVendorQuotesHistory = new ObservableRangeCollection<ApprovedCostDto>();

        AvgCost = 0;
        LastCost = 0;
        ActualCost = 0;
        ActualCostDocuments = new List<ActualCostDocumentModel>();
        CanShowActualCost = false;
        RaisePropertyChanged(() => HasActualCostDocuments);
    }
    #endregion

    #region [ Navigation ]

    /// <summary>
    /// Commands are obtained through GetCommand, keyed by the property expression. The handlers
    /// below return without navigating when their argument or id is missing.
    /// </summary>
    public DelegateCommand OpenListCostHistoryCommand
    {
        get { return GetCommand(() => OpenListCostHistoryCommand, OpenListCostHistory); }
    }

    public DelegateCommand OpenRelatedDocumentCommand
    {
        get { return GetCommand<DelegateCommand, INameModel>(() => OpenRelatedDocumentCommand, OpenRelatedDocument); }
    }
    #endregion

    /// <summary>
    /// The cost history screen gets its input through the shared ViewParams under the key
    /// InputModel, which is written before ShowListCostHistory is called. Nothing opens without an
    /// item id.
    /// </summary>
    private void OpenListCostHistory()
    {
        if (ItemId.HasValue == false) return;

        ViewParams["InputModel"] = new ItemListCostHistoryInputModel
        {
            ItemId = ItemId.Value,
            ItemName = ItemName
        };
        
        _navigationExplorer.ShowListCostHistory();
    }
    
    /// <summary>
    /// Opens whichever transaction the name model identifies, using its BusinessObjectType and Id.
    /// </summary>
    private void OpenRelatedDocument(INameModel model)
    {
        if (model == null) return;

        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
    }

    /// <summary>
    /// Reads go through the wrapper's Target and return null when no wrapper was ever assigned.
    /// Each assignment, including null, creates a new wrapper.
    /// </summary>
    public IProfitAndLossViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<IProfitAndLossViewModel>(value);
    }

    public DelegateCommand OpenBillCommand
    {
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
    
    /// <summary>
    /// Opens the selected line's item and does nothing while there is no item id.
    /// </summary>
    public DelegateCommand OpenItemCommand
    {
        get
        {
            return GetCommand(() => OpenItemCommand, () =>
            {
                if (ItemId.HasValue == false) return;

                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Item, ItemId.Value);
            });
        }
    }
    
    public DelegateCommand OpenActualCostDocumentCommand
    {
        get { return GetCommand<DelegateCommand, ActualCostDocumentModel>(() => OpenActualCostDocumentCommand, OpenActualCostDocument); }
    }
    
    /// <summary>
    /// OpenBill, OpenPo and OpenVendorQuote differ only in the business object type sent with the
    /// id.
    /// </summary>
    private void OpenBill(long? billId)
    {
        if (billId.HasValue == false) return;

        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Bill, billId.Value);
    }
    
    private void OpenPo(long? poId)
    {
        if (poId.HasValue == false) return;

        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, poId.Value);
    }
    
    private void OpenVendorQuote(long? vendorQuoteId)
    {
        if (vendorQuoteId.HasValue == false) return;

        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.VendorQuote, vendorQuoteId.Value);
    }

    /// <summary>
    /// Uses the document's own OrderType and OrderId, so this one command opens actual cost
    /// documents of any order type.
    /// </summary>
    private void OpenActualCostDocument(ActualCostDocumentModel model)
    {
        if(model == null) return;

        _transactionNavigationHelper.OpenTransaction(model.OrderType, model.OrderId);
    }

    /// <summary>
    /// Filled by InitData from the line's landed cost documents after each one is mapped.
    /// </summary>
    public ObservableCollection<LandedCostLinkedToOrderItemDocumentModel> OtherCosts
    {
        get => _otherCosts;
        set
        {
            _otherCosts = value;

            RaisePropertyChanged(() => OtherCosts);
        }
    }

    public DelegateCommand OpenOrderCommand
    {
        get { return GetCommand<DelegateCommand, LandedCostLinkedToOrderItemDocumentModel>(() => OpenOrderCommand, OpenOrder); }
    }

    public DelegateCommand OpenSourceOrderCommand
    {
        get { return GetCommand<DelegateCommand, LandedCostLinkedToOrderItemDocumentModel>(() => OpenSourceOrderCommand, OpenSourceOrder); }
    }

    /// <summary>
    /// OpenOrder follows the From order fields of a landed cost link and OpenSourceOrder follows
    /// the Source order fields, so one row can open two different transactions.
    /// </summary>
    private void OpenOrder(LandedCostLinkedToOrderItemDocumentModel model)
    {
        if (model == null) return;

        _transactionNavigationHelper.OpenTransaction(model.FromOrderType, model.FromOrderId);
    }

    private void OpenSourceOrder(LandedCostLinkedToOrderItemDocumentModel model)
    {
        if (model == null) return;

        _transactionNavigationHelper.OpenTransaction(model.SourceOrderType, model.SourceOrderId);
    }
}
