/*
 * Holds the state and commands for the edit screen of a single bill, on top of the shared
 * order-with-custom-data base that manages the line items. The constructor receives its services
 * and child panels by injection, stores them in read-only fields and wires the panels back to this
 * instance. It registers the approve-bill response action, subscribes to the actions panel's Saved
 * list and the currency panel's CurrencyChanged list, points the allocation panel at the bill
 * service and marks the payment panel for bill payments. Copying a line keeps a detached copy in
 * _savedItem; pasting copies it again and inserts the result at the selected row's index, inside a
 * group when a group line or footer is selected, then renumbers rows and refreshes the total.
 * Insert-empty uses the same placement rules, and the grid commands are exposed as properties
 * built by the base's GetCommand helpers.
 */
using System.Windows;
using ZXing;
using OMS.ViewModels.Core.Helpers;
using OMS.Models.Shared.Customer;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.OrderAllocation;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.PaymentTerm;
using OMS.ViewModels.Orders.Currency;
using OMS.Remote.Services.Dictionaries;
using OMS.Domain.Mappers.Orders;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.Domain.Models.LandedCost;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.LandedCost.DetailedPanels;
using OMS.Models.Shared.Vendor;
using OMS.Reports;
using OMS.Reports.DataSources;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.Orders.VendorCredit;
using OMS.Reports.Client;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Managers.ResponseActions;
using OMS.Models.Schedule;
using OMS.ViewModels.Bill.Edit.Actions;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.Helpers;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.Remote.Services.Orders.ContainerLoadOrder;
using OMS.ViewModels.Bill.Helpers;
using OMS.Client.Data;
using OMS.Core.Base.Security;
using OMS.Helpers.Report;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.User;
using OMS.Server.ApiResponse.Shared;
using OMS.Server.ApiResponse.Shared.Models.Bill;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Invoice.Managers;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.Vendor.DetailedPanels;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.Core;
using OMS.Domain.Models;
using OMS.Models;
using OMS.Navigation;
using OMS.ViewModels.Core.Base.Enums;
using OMS.Models.Shared.Base;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Reports;
using Microsoft.Extensions.DependencyInjection;
using OMS.CashRegister.Services;
using OMS.Controls;
using OMS.ViewModels.Bill.Edit.Managers;
using OMS.ViewModels.Bill.Edit.ProfitAndLoss;
using OMS.ViewModels.Bill.Edit.CustomerSales;
using OMS.ViewModels.Core.Payments;
using OMS.Domain.Base;
using OMS.Remote.Services;
using OMS.Remote.Helpers;
using System.Windows.Controls;
using Label = OMS.Models.Shared.Dictionaries.Label.LabelDto;
using OMS.ViewModels.Bill.Edit.ActionsManager;
using OMS.ViewModels.DocumentTags;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.ViewModels.LandedCost.DetailedPanels;
using OMS.ViewModels.LandedCost.Managers;
using System.ComponentModel;
using System.Collections.ObjectModel;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Filter;
using OMS.Remote.Services.Orders.Bill;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Core.Providers;
using OMS.Core.Helpers;
using OMS.Controls.Helpers.HotKeys;
using OMS.Utils.Helpers;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Domain.Base.Interfaces;

namespace OMS.ViewModels.Bill.Edit;

public partial class BillViewModel : BaseOrderWithCustomDataViewModel<BillModel, BillItemModel, BillItemViewModel>
    , ISyncEntityViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<BillModel>, IPaymentBasedViewModel
{
    #region Services

    /// <summary>
    /// Each read-only service field below is assigned exactly once in the constructor from the
    /// parameter of the same role; transactionNavigationHelper is both stored here and passed to
    /// the base.
    /// </summary>
    private readonly NavigationExplorer _navigationExplorer;
    private readonly BillService _billService;
    private readonly LabelService _labelService;
    private readonly BillGeneralTagAssignHelper _billGeneralTagAssignHelper;
    private readonly LandedCostService _landedCostService;
    private readonly MessageDialog _messageDialog;
    private readonly VendorService _vendorService;
    private readonly ItemService _itemService;
    private readonly PaymentTermService _paymentTermService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly ResponseActionsProvider _responseActionsProvider;
    private readonly WarehouseService _warehouseService;
    private readonly BillPrintService _billPrintService;
    private readonly OrderCurrencyItemMapper _orderCurrencyItemMapper;
    private readonly ISendNotificationManager _sendNotificationManager;
    private readonly BillInitManager _billInitManager;
    private readonly AddressMapper _addressMapper;
    private readonly ReportsPrintService _reportsPrintService;
    private readonly PurchaseOrderService _purchaseOrderService;
    private readonly VendorCreditService _vendorCreditService;
    private readonly UserTaskService _userTaskService;
    private readonly DynamicDictionaryService _dynamicDictionaryService;
    private readonly HotKeysService _hotKeysService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly ContainerLoadOrderService _containerLoadOrderService;
    private readonly CommandExecutionManager _commandExecutionManager;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly SecurityManager _securityManager;
    private readonly ISuppressViewModelManager _suppressViewModelManager;
    private readonly InventoryLocationService _inventoryLocationService;
    private readonly ChartOfAccountService _chartOfAccountService;
    private readonly IInvoiceReportsManager _invoiceReportsManager;
    private readonly DocumentTagService _documentTagService;
    private readonly AttentionNeededReasonService _attentionNeededReasonService;
    private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
    private readonly DocumentTagAttentionController _tagAttentionController;
    private readonly LandedCostManager _landedCostManager;
    #endregion

    #region Properties

    #region Relations

    private List<BillJournalEntryItemViewModel> _billJournalEntryItemViewModels;

    private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;

    #endregion

    #region Common


    #endregion

    #endregion

    #region Fields

    #region Attention Needed Reason

    private ObservableRangeCollection<AttentionNeededReasonListItemDto> _attentionNeededReasonSuggestions;
    private AttentionNeededReasonListItemDto _selectedAttentionNeededReason;
    private bool _suppressAttentionNeededReasonAssign;

    #endregion

    #region Common

    private bool _isNew;
    private bool _isView;
    private bool _canDeleteItems;
    private bool _canDeleteExpence;
    private bool _canChangeItem;
    private bool _canChangeVendor;
    private long _itemsCount;
    private long _expensesCount;
    private bool _itemsRadioButtonIsChecked;
    private bool _expensesRadioButtonIsChecked;
    private string _searchQuery;
    private ICollectionView _orderItemsView;
    private ICollectionView _expensesView;
    private bool _isSorted;
    private ObservableRangeCollection<VendorListDto> _vendors;

    private List<BrandDto> _brands;
    private List<NameDescriptionDto> _categories;

    private bool _showProfitAndLossTab;
    private bool _showJournalEntryTab;
    private BillProfitAndLossViewModel _profitAndLoss;
    private BillCustomerSalesDetailedPanelViewModel _customerSalesPanel;
    private bool _infoTabHasErrors;
    private bool _itemsTabHasErrors;
    private bool _selectAll;
    private bool _canUseAsLandedCost;
    private bool _useCartons;
    private ObservableRangeCollection<DynamicDictionaryItemDto> _scacNumbers;
    private bool _isOpenTasksWebPopupOpen;
    private DynamicDictionaryInfoDto _scacNumberInfo;
    private EntitySyncStatus _syncStatus;
    private DateTime? _lastSyncDate;
    /// <summary>
    /// The edit screen starts on the order items tab until another tab is selected.
    /// </summary>
    private BillEditTabMenu _selectedTabMenu = BillEditTabMenu.OrderItems;
    private BillSplitManager _billSplitManager;

    #endregion

    #region TransactionPanel

    private TransactionPanelViewModel _transactionPanel;

    #endregion

    #region Relations

    private ObservableRangeCollection<BillExpenseViewModel> _expences;
    private BillExpenseViewModel _selectedExpence;

    #endregion

    #region Info

    private VendorListDto _savedVendor;

    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private ObservableRangeCollection<PaymentTermDto> _paymentTerms;
    private ObservableCollection<ICustomDictionaryOrderSelectorViewModel> _customDictionaries;
    private ObservableCollection<ICustomFieldOrderSelectorViewModel> _customFields;
    /// <summary>
    /// One-slot clipboard for line copy and paste, null until the first copy, which keeps paste
    /// disabled. CopyLineItem overwrites it on every copy, and PasteLineItem only reads it and
    /// works on a fresh copy each time, so one copied line can be pasted repeatedly.
    /// </summary>
    private BillItemModel _savedItem;
    private ObservableCollection<NameDescriptionDto> _dynamicDictionaryAreas;
    private ObservableCollection<NameDescriptionDto> _dynamicDictionaryClasses;

    #endregion

    #region Tag
    /// <summary>
    /// Created together with the view model, so this collection is non-null from the start, unlike
    /// the other collection fields here, which have no initializer.
    /// </summary>
    private ObservableRangeCollection<Label> _relatedGeneralTags = new ObservableRangeCollection<Label>();

    private ObservableRangeCollection<DocumentTagDto> _tagSuggestions;
    private DocumentTagDto _selectedTag;
    private bool _suppressTagAssign;
    #endregion

    #endregion

    #region Constructor

    /// <summary>
    /// Validation, view params, navigation, messenger, activity tracking, transaction navigation
    /// and row-number updating go to the base; everything else is stored in a field or attached as
    /// a child panel. navigationManager and the row-number helper have no local field here and
    /// reach this class only through the base.
    /// </summary>
    public BillViewModel(IValidationManager validationManager,
        PaymentTermService paymentTermService,
        ViewParams viewParams,
        BillService billService,
        MessageDialog messageDialog,
        NavigationExplorer navigationExplorer,
        NavigationManager navigationManager,
        VendorService vendorService,
        ItemService itemService,
        Messenger messenger,
        UserOrderActivityService userOrderActivityService,
        CompanySettingsProvider companySettingsProvider,
        ResponseActionsProvider responseActionsProvider,
        ApproveBillResponseAction approveBillResponseAction,
        OrderAllocationOrderPanelViewModel orderAllocationPanelViewModel,
        LandedCostInfoDetailedPanelViewModel landedCostInfoDetailedPanelViewModel,
        SourceOrderLandedCostLinkedDetailedPanelViewModel billLandedCostLinkedDetailedPanelViewModel,
        WarehouseService warehouseService,
        AttachFilesListViewModel attachFilesListViewModel,
        BillPrintService billPrintService,
        OrderCurrencyViewModel<BillModel> orderCurrencyViewModel,
        OrderCurrencyItemMapper orderCurrencyItemMapper,
        ISendNotificationManager sendNotificationManager,
        ITransactionNavigationHelper transactionNavigationHelper,
        BillInitManager billInitManager,
        ColumnSelectorViewModel columnSelector,
        IUpdateOrderItemRowNumberHelper updateOrderItemRowNumberHelper,
        AddressMapper addressMapper,
        ReportsPrintService reportsPrintService,
        PurchaseOrderService purchaseOrderService,
        VendorCreditService vendorCreditService,
        UserTaskService userTaskService,
        DynamicDictionaryService dynamicDictionaryService,
        HotKeysService hotKeysService,
        ContainerLoadOrderService containerLoadOrderService,
        CommandExecutionManager commandExecutionManager,
        BillActionsManagerPanelViewModel billActionsManagerPanelViewModel,
        IFormBuilderSettingsManager formBuilderSettingsManager,
        ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel,
        SecurityManager securityManager,
        LandedCostService landedCostService,
        ISuppressViewModelManager suppressViewModelManager,
        InventoryLocationService inventoryLocationService,
        ChartOfAccountService chartOfAccountService,
        IInvoiceReportsManager invoiceReportsManager,
        IPaymentPanelViewModel paymentPanel,
        DocumentTagService documentTagService,
        AttentionNeededReasonService attentionNeededReasonService,
        DocumentTagAttentionController tagAttentionController,
        BillSplitManager billSplitManager,
        LabelService labelService,
        BillGeneralTagAssignHelper billGeneralTagAssignHelper,
        WebPortalNavigationHelper webPortalNavigationHelper,
        LandedCostManager landedCostManager
        ) : base(validationManager, viewParams, navigationManager, messenger, userOrderActivityService, transactionNavigationHelper, updateOrderItemRowNumberHelper)
    {
        _billService = billService;
        _labelService = labelService;
        _billGeneralTagAssignHelper = billGeneralTagAssignHelper;
        _messageDialog = messageDialog;
        _vendorService = vendorService;
        _itemService = itemService;
        _paymentTermService = paymentTermService;
        _navigationExplorer = navigationExplorer;
        _companySettingsProvider = companySettingsProvider;
        _responseActionsProvider = responseActionsProvider;
        _warehouseService = warehouseService;
        _billInitManager = billInitManager;
        _addressMapper = addressMapper;
        _reportsPrintService = reportsPrintService;
        _purchaseOrderService = purchaseOrderService;
        _vendorCreditService = vendorCreditService;
        _userTaskService = userTaskService;
        _dynamicDictionaryService = dynamicDictionaryService;
        _billPrintService = billPrintService;
        _orderCurrencyItemMapper = orderCurrencyItemMapper;
        _sendNotificationManager = sendNotificationManager;
        _transactionNavigationHelper = transactionNavigationHelper;
        _securityManager = securityManager;

        // The injected approve action is registered with the shared response provider for
        // ApproveBillResponseModel, so responses of that type are handled by this bill's action.
        _responseActionsProvider.AddAction<ApproveBillResponseModel>(approveBillResponseAction);


        BillActionsManagerPanel = billActionsManagerPanelViewModel;
        // BillActionsManagerPanel_Saved is added to the panel's Saved handlers, so this view model
        // is called back whenever the actions panel saves.
        BillActionsManagerPanel.Saved.Add(BillActionsManagerPanel_Saved);

        ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;
        _hotKeysService = hotKeysService;
        _containerLoadOrderService = containerLoadOrderService;
        OrderAllocationPanelViewModel = orderAllocationPanelViewModel;
        // The allocation panel is given the bill service, so its operations run against bills
        // rather than another order type.
        OrderAllocationPanelViewModel.Service = billService;
        LandedCostInfoDetailedPanelViewModel = landedCostInfoDetailedPanelViewModel;
        BillLandedCostLinkedDetailedPanelViewModel = billLandedCostLinkedDetailedPanelViewModel;
        OrderCurrencyViewModel = orderCurrencyViewModel;
        // The currency panel is linked back to this view model as its parent, and its ApplyAmount
        // command is built over this class's ApplyAmount method.
        OrderCurrencyViewModel.ParentViewModel = this;
        OrderCurrencyViewModel.ApplyAmount =
            new(ApplyAmount, false);

        // Currency changes made in the currency panel are delivered to
        // OrderCurrencyViewModel_CurrencyChanged.
        OrderCurrencyViewModel.CurrencyChanged.Add(OrderCurrencyViewModel_CurrencyChanged);
        AttachFilesList = attachFilesListViewModel;
        ColumnSelector = columnSelector;
        _commandExecutionManager = commandExecutionManager;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _landedCostService = landedCostService;
        _suppressViewModelManager = suppressViewModelManager;
        _inventoryLocationService = inventoryLocationService;
        _chartOfAccountService = chartOfAccountService;
        _invoiceReportsManager = invoiceReportsManager;
        _documentTagService = documentTagService;
        _attentionNeededReasonService = attentionNeededReasonService;
        _webPortalNavigationHelper = webPortalNavigationHelper;
        _tagAttentionController = tagAttentionController;
        _landedCostManager = landedCostManager;

        PaymentPanel = paymentPanel;
        // The shared payment panel is switched to bill payments and given this view model as its
        // parent before anything else uses it.
        PaymentPanel.UserType = UserType.BillPayment;
        PaymentPanel.ParentViewModel = this;

        BillSplitManager = billSplitManager;

        // Adding payments starts disabled; nothing in the constructor turns it back on.
        CanAddPayment = false;
    }

    #endregion

    /// <summary>
    /// Copy takes an optional BillItemModel parameter; when the view passes none, CopyLineItem
    /// falls back to the selected row's model.
    /// </summary>
    public DelegateCommand CopyLineItemCommand =>
        GetCommand<DelegateCommand, BillItemModel>(() => CopyLineItemCommand, CopyLineItem, CanCopyLineItem);

    /// <summary>
    /// Paste is asynchronous because pasting a copied group header awaits InsertSavedItem.
    /// </summary>
    public SimpleAsyncDelegateCommand PasteLineItemCommand =>
        GetAsyncCommand(() => PasteLineItemCommand, PasteLineItem, CanPasteLineItem);

    /// <summary>
    /// Insert-empty takes no parameter; the new row is always placed relative to the selected row.
    /// </summary>
    public DelegateCommand InsertEmptyItemCommand =>
        GetCommand(() => InsertEmptyItemCommand, InsertEmptyItem, CanInsertEmptyItem);


    private bool CanCopyLineItem(BillItemModel? src)
    {
        // Copy needs edit rights and something to copy, and is refused on a group footer or a row
        // flagged IsEmptyItem. For example, with src null and nothing selected the second check
        // fails; with src given and nothing selected it passes, because null is not a footer and a
        // null IsEmptyItem is not true.
        return CanUpdate && (src != null || SelectedOrderItem != null) && SelectedOrderItem is not BillGroupFooterItemViewModel && SelectedOrderItem?.IsEmptyItem != true;
    }

    private bool CanPasteLineItem()
    {
        // Paste is blocked while the grid is sorted or before anything has been copied. A line's
        // insert position comes from the row's index in OrderItems.
        return !IsSorted && CanUpdate && _savedItem != null;
    }

    private bool CanInsertEmptyItem()
    {
        // Insert-empty needs a selected row as its anchor, because the new row goes in at that
        // row's index; a sorted grid blocks it for the same reason it blocks paste.
        return !IsSorted && SelectedOrderItem != null && CanUpdate;
    }

    private void CopyLineItem(BillItemModel? src)
    {
        // Falls back to the selected row when no model was passed; run through the command,
        // CanCopyLineItem ensures that at least one of the two is set.
        src ??= SelectedOrderItem.Model;

        var copy = src.Copy();

        // The Id is cleared so the copy carries no identity of the source line.
        copy.Id = null;

        // insert inside header item
        if (SelectedOrderItem is BillGroupSubItemViewModel)
        {
            // A line copied from inside a group loses its group links; PasteLineItem sets GroupId
            // again from the place where the line is pasted. Both branches test the selected row,
            // not src, even when src was passed in.
            copy.GroupId = null;
            copy.OrderedInGroup = null;
        }
        // insert new header item to root
        else if (SelectedOrderItem is BillGroupItemViewModel itemViewModel)
        {
            // A copied group header takes copies of all its child lines, each with Id and GroupId
            // cleared. A non-null ChildItems is what later sends the paste through InsertSavedItem
            // instead of the single-line branches.
            copy.ChildItems = itemViewModel.GroupItems.Select(x =>
            {
                var childItemModel = x.Model.Copy();
                childItemModel.Id = null;
                childItemModel.GroupId = null;
                return childItemModel;
            }).ToList();
        }

        // Replaces any earlier copy, so only the last copied line or group can be pasted.
        _savedItem = copy;

        // CanPasteLineItem reads _savedItem, so paste's availability is re-evaluated now that the
        // clipboard is filled.
        PasteLineItemCommand.RaiseCanExecuteChanged();
    }

    private async Task PasteLineItem()
    {
        // Guards direct calls; through the command, CanPasteLineItem already requires a saved
        // item.
        if (_savedItem is null)
        {
            return;
        }

        // ResetBillItemData and the IsSystem change below are applied to this copy, not to the
        // stored clipboard model.
        var itemModel = _savedItem.Copy();

        ResetBillItemData(itemModel);

        itemModel.IsSystem = null;

        // A copied group header is pasted with its children and footer, after the last filled line.
        if (itemModel.ChildItems != null)
        {
            // Returns early, so UpdateRowNumbers and UpdateTotal at the end of this method do not
            // run on the group-header path.
            await InsertSavedItem();
            return;
        }

        // insert inside group
        if (SelectedOrderItem is BillGroupSubItemViewModel groupSubItemViewModel)
        {
            // The pasted line goes in at the selected row's index, which places it above that row.
            // For example, with the selected line at index 5, the new line takes index 5 and the
            // selected line moves to 6.
            var index = OrderItems.IndexOf(SelectedOrderItem);
            var headerItem = groupSubItemViewModel.HeaderItem;

            var item = InitOrderGroupSubItem();
            item.Map(itemModel);
            item.IsEmptyItem = false;
            // The new child is linked both ways: it points to the header and is added to the
            // header's GroupItems. Its GroupId comes from the selected sibling line.
            item.HeaderItem = headerItem;
            item.GroupId = groupSubItemViewModel.GroupId;
            // In a collapsed group the pasted line starts hidden like its siblings.
            item.IsHidden = headerItem.IsItemsHidden;

            headerItem.GroupItems.Add(item);

            OrderItems.Insert(index, item);
            SelectedOrderItem = item;
        }
        // insert inside group starting from footer
        else if (SelectedOrderItem is BillGroupFooterItemViewModel groupFooterItemViewModel)
        {
            // Inserting at a footer's index makes the line the last child of that group, directly
            // above the footer.
            var index = OrderItems.IndexOf(SelectedOrderItem);
            var headerItem = groupFooterItemViewModel.HeaderItem;

            var item = InitOrderGroupSubItem();
            item.Map(itemModel);
            item.IsEmptyItem = false;
            item.HeaderItem = headerItem;
            // The footer branch takes GroupId from the header model's Id, where the sibling branch
            // above copies it from the selected line.
            item.GroupId = headerItem.Model.Id;
            item.IsHidden = headerItem.IsItemsHidden;
            headerItem.GroupItems.Add(item);

            OrderItems.Insert(index, item);
            SelectedOrderItem = item;
        }
        // add a new item
        else if (SelectedOrderItem is not null)
        {
            // Outside any group the line becomes an ordinary row created by
            // AddNewEmptyOrderItem(false) and filled by Map. The row's index is looked up after
            // the new row is created.
            var item = AddNewEmptyOrderItem(false);
            item.Map(itemModel);
            // IsEmptyItem is cleared because the row now carries pasted data; a row flagged this
            // way could not be copied again.
            item.IsEmptyItem = false;
            var index = OrderItems.IndexOf(SelectedOrderItem);
            OrderItems.Insert(index, item);

            SelectedOrderItem = item;
        }

        // Row numbers are recomputed after every insert because later rows shift down by one, and
        // the total takes in the pasted line. This still runs when nothing was selected and nothing
        // was inserted.
        UpdateRowNumbers();
        UpdateTotal();
    }

    /// <summary>
    /// Places a blank row with the same rules as PasteLineItem, but maps no data into it and has no
    /// separate path for group headers.
    /// </summary>
    private void InsertEmptyItem()
    {
        // insert inside group
        if (SelectedOrderItem is BillGroupSubItemViewModel groupSubItemViewModel)
        {
            var index = OrderItems.IndexOf(SelectedOrderItem);
            var headerItem = groupSubItemViewModel.HeaderItem;
            var model = headerItem.Model;

            var item = InitOrderGroupSubItem();
            item.HeaderItem = headerItem;
            // In both group branches GroupId comes from the header model's Id.
            item.GroupId = model.Id;
            item.IsHidden = headerItem.IsItemsHidden;
            headerItem.GroupItems.Add(item);

            // Inserting at the selected sub-item's index puts the blank line above it, within the
            // same group.
            OrderItems.Insert(index, item);

            SelectedOrderItem = item;
        }
        // insert inside group starting from footer
        else if (SelectedOrderItem is BillGroupFooterItemViewModel groupFooterItemViewModel)
        {
            var index = OrderItems.IndexOf(SelectedOrderItem);
            var headerItem = groupFooterItemViewModel.HeaderItem;
            var model = headerItem.Model;

            var item = InitOrderGroupSubItem();
            item.HeaderItem = headerItem;
            item.GroupId = model.Id;
            item.IsHidden = headerItem.IsItemsHidden;
            headerItem.GroupItems.Add(item);

            // Inserting at the footer's index makes the blank line the group's last child.
            OrderItems.Insert(index, item);

            SelectedOrderItem = item;
        }
        else
        {
            // The selected row must be present in OrderItems: IndexOf returns -1 otherwise, and
            // Insert rejects a negative index.
            var item = AddNewEmptyOrderItem(false);
            var index = OrderItems.IndexOf(SelectedOrderItem);
            OrderItems.Insert(index, item);

            SelectedOrderItem = item;
        }

        // Only row numbers are refreshed here; unlike paste, the total is not recomputed for a
        // blank row.
        UpdateRowNumbers();
    }

    /// <summary>
    /// Sorting takes a SortModel from the view, and ClearSortingCommand is its counterpart. While
    /// IsSorted is true, paste and insert-empty stay disabled.
    /// </summary>
    public DelegateCommand SortCommand => GetCommand<DelegateCommand, SortModel>(() => SortCommand, SortItems);

    /// <summary>
    /// Attention-needed is set and removed one line at a time, and the target line's view model is
    /// passed in as the command parameter.
    /// </summary>
    public AsyncDelegateCommand<BillItemViewModel> MarkItemAttentionNeededCommand =>
        GetAsyncCommand<AsyncDelegateCommand<BillItemViewModel>, BillItemViewModel>(() => MarkItemAttentionNeededCommand, MarkItemAttentionNeeded);

    public AsyncDelegateCommand<BillItemViewModel> RemoveItemAttentionNeededCommand =>
        GetAsyncCommand<AsyncDelegateCommand<BillItemViewModel>, BillItemViewModel>(() => RemoveItemAttentionNeededCommand, RemoveItemAttentionNeeded);

    public DelegateCommand ClearSortingCommand => GetCommand(() => ClearSortingCommand, ClearSorting);

    /// <summary>
    /// Deleting order items and deleting expenses are separate commands, each with its own
    /// can-execute check, CanDelete and CanDeleteExpenses.
    /// </summary>
    public DelegateCommand DeleteOrderItemsCommand =>
        GetCommand(() => DeleteOrderItemsCommand, DeleteOrderItems, CanDelete);

    public DelegateCommand DeleteExpencesCommand =>
        GetCommand(() => DeleteExpencesCommand, DeleteExpenses, CanDeleteExpenses);

    /// <summary>
    /// Cost history is opened for the line passed as the command parameter.
    /// </summary>
    public DelegateCommand ViewVendorCostHistoryCommand =>
        GetCommand<DelegateCommand, BillItemViewModel>(() => ViewVendorCostHistoryCommand, ViewItemPriceHistory);

    /// <summary>
    /// Vendor lookup is an async search driven by a SearchFilterModel from the view, in the same
    /// way as the SCAC number lookup below it.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchSCACNumbersByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchSCACNumbersByNameCommand, SearchSCACNumbersByName);

    public DelegateCommand EditSCACNumberCommand =>
        GetCommand(() => EditSCACNumberCommand, EditSCACNumber);

    /// <summary>
    /// Saving the bill number on its own is enabled only while CanSaveBillNumber allows it.
    /// </summary>
    public DelegateCommand SaveBillNumberCommand =>
        GetCommand(() => SaveBillNumberCommand, SaveBillNumber, CanSaveBillNumber);

    /// <summary>
    /// Adding a vendor receives a string parameter from the view.
    /// </summary>
    public DelegateCommand AddNewVendorCommand =>
        GetCommand<DelegateCommand, string>(() => AddNewVendorCommand, AddNewVendor);

    public DelegateCommand OpenVendorEditCommand => GetCommand(() => OpenVendorEditCommand, OpenVendorEdit);
}
