/*
 * Backs the customer credit editor: commands bound by the view route to private handlers, and
 * services and child panels are wired once in the constructor. The credit's lines sit in
 * OrderItems as plain rows or as groups, each group being a header, its sub-items and an optional
 * footer. The two removal paths must keep these groups consistent. Both end with the same
 * follow-up calls and set IsChanged, so any removal leaves row numbers, units and totals
 * recomputed and the credit marked modified. Several panels get this view model as
 * ParentViewModel, and the task and tag panels read Model through a delegate rather than holding a
 * copy.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Enums.Credit;
using OMS.Domain.Mappers.Orders;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.Filter;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Commission.DetailedPanels;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CustomerCredit.DetailedPanels;
using OMS.ViewModels.CustomerCredit.Edit.AddFromInvoice;
using OMS.ViewModels.CustomerCredit.Edit.AddFromInvoice.Helpers;
using OMS.ViewModels.CustomerCredit.Edit.Managers;
using OMS.ViewModels.CustomerCredit.Edit.Panels;
using OMS.ViewModels.CustomerCredit.Edit.Panels.CreateVendorCreditPanel;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Orders.Currency;
using OMS.ViewModels.SaleOrder.Edit.CustomerLastSold;
using OMS.ViewModels.TransactionPanel;
using NameDto = OMS.Models.Shared.Base.NameDto;

namespace OMS.ViewModels.CustomerCredit.Edit;

public partial class CustomerCreditViewModel :
    BaseOrderWithCustomDataViewModel<OMS.Domain.Models.CustomerCredit.CustomerCreditModel,
        CustomerCreditItemModel, CustomerCreditItemViewModel>,
    IDiscountableOrderModel, ISyncEntityViewModel, IIdModel, IHandleEscOrder,
    IAskAndQuickSaveViewModel<OMS.Domain.Models.CustomerCredit.CustomerCreditModel>
{
    /// <summary>
    /// These collaborators are readonly, so only the constructor can assign them. Each one is taken
    /// from an injected argument.
    /// </summary>
    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly WarehouseService _warehouseService;
    private readonly CustomerService _customerService;
    private readonly CustomerCreditService _customerCreditService;
    private readonly OMS.Core.Managers.SyncEntityManager _syncEntityManager;
    private readonly TaxItemService _taxItemService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly UnitOfMeasureManager _unitOfMeasureManager;
    private readonly IDiscountManager _discountManager;
    private readonly OrderCurrencyItemMapper _orderCurrencyItemMapper;
    private readonly TaxCodeService _taxCodeService;
    private readonly CustomerCreditPrintService _customerCreditPrintService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly ISuppressViewModelManager _suppressViewModelManager;
    private readonly CustomerCreditInitManager _customerCreditInitManager;
    private readonly AddressMapper _addressMapper;
    private readonly SalesRepresentativeService _salesRepresentativeService;
    private readonly CarrierService _carrierService;
    private readonly ZoneService _zoneService;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly SecurityManager _securityManager;
    private readonly DynamicDictionaryService _dynamicDictionaryService;
    private readonly AddressManager _addressManager;
    private readonly InventoryLocationService _inventoryLocationService;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly CommandExecutionManager _commandExecutionManager;
    /// <summary>
    /// This is the only collaborator the view model creates itself, so each editor instance gets
    /// its own debouncer.
    /// </summary>
    private readonly Debouncer _debouncer;
    private readonly CostSourceSelectionViewModel _costSourceSelectionViewModel;
    private readonly ISendNotificationManager _sendNotificationManager;

    /// <summary>
    /// Used in two places: TagAttention receives it, and the callback passed to
    /// TagAttention.Initialize notifies it about model changes.
    /// </summary>
    private readonly DocumentTagAttentionController _tagAttentionController;
    /// <summary>
    /// Built in the constructor from injected services rather than injected whole. The counts and
    /// commands below read through to it.
    /// </summary>
    public DocumentUserTasksViewModel UserTasks { get; }

    /// <summary>
    /// Read from UserTasks on every access, so these values are never stored here.
    /// </summary>
    public int OpenUserTasksCount => UserTasks.OpenUserTasksCount;
    public int CompletedUserTasksCount => UserTasks.CompletedUserTasksCount;

    public DocumentTagAttentionViewModel TagAttention { get; }

    /// <summary>
    /// These forward to the instances owned by UserTasks, so enabling and execution follow that
    /// panel's rules.
    /// </summary>
    public SimpleAsyncDelegateCommand OpenTasksListCommand => UserTasks.OpenTasksListCommand;
    public SimpleAsyncDelegateCommand CompletedTasksListCommand => UserTasks.CompletedTasksListCommand;
    public DelegateCommand AddNewUserTaskCommand => UserTasks.AddNewUserTaskCommand;

    /// <summary>
    /// The grid row arrives as the command parameter, so the same command serves every line.
    /// </summary>
    public AsyncDelegateCommand<CustomerCreditItemViewModel> MarkItemAttentionNeededCommand =>
        GetAsyncCommand(() => MarkItemAttentionNeededCommand, (CustomerCreditItemViewModel item) => MarkItemAttentionNeeded(item));

    public AsyncDelegateCommand<CustomerCreditItemViewModel> RemoveItemAttentionNeededCommand =>
        GetAsyncCommand(() => RemoveItemAttentionNeededCommand, (CustomerCreditItemViewModel item) => RemoveItemAttentionNeeded(item));

    /// <summary>
    /// Like the attention commands, this receives the interacted row as its parameter rather than
    /// reading SelectedOrderItem.
    /// </summary>
    public DelegateCommand OrderItemGridRowInteractionCommand =>
        GetCommand(() => OrderItemGridRowInteractionCommand, (CustomerCreditItemViewModel item) => NotifyOrderItemGridRowInteraction(item));

    public SimpleAsyncDelegateCommand OpenAttentionNeededDialogCommand =>
        GetAsyncCommand(() => OpenAttentionNeededDialogCommand, OpenAttentionNeededDialog);

    /// <summary>
    /// One for a document-level attention reason plus one per flagged line. For example, a reason
    /// set and two flagged rows give 3. With OrderItems null, only the reason counts, giving 0 or
    /// 1.
    /// </summary>
    public int AttentionEntriesCount =>
        (TagAttention.HasAttentionNeededReason ? 1 : 0) + (OrderItems?.Count(x => x.HasAttentionNeeded) ?? 0);
    
    /// <summary>
    /// Enabled only while a customer is selected, because last-sold history is per customer.
    /// </summary>
    public MireDex.Client.Commands.DelegateCommand ShowLastCustomerSoldCommand 
        => GetCommand(() => ShowLastCustomerSoldCommand,
            () => ShowLastCustomerSold(), new Func<bool>(() => SelectedCustomer != null));

    /// <summary>
    /// CanShowAddFromInvoice also gates ReturnItemsFromSalesHistoryCommand, so both entry points
    /// for adding returned lines are enabled together.
    /// </summary>
    public DelegateCommand ShowAddFromInvoiceCommand => GetCommand(() => ShowAddFromInvoiceCommand,
        () => ShowAddFromInvoice(), CanShowAddFromInvoice);

    public DelegateCommand LinkDescriptionToCustomerCommand => GetCommand(() => LinkDescriptionToCustomerCommand,
        () => LinkDescriptionToCustomer(), CanLinkToCustomer);

    /// <summary>
    /// Takes no parameter; DeleteOrderItems acts on SelectedOrderItem.
    /// </summary>
    public DelegateCommand DeleteOrderItemsCommand => GetCommand(() => DeleteOrderItemsCommand,
        () => DeleteOrderItems(), CanDeleteOrderItem);

    /// <summary>
    /// Receives the hosting window, which DeleteOrder can use for the close or confirm flow.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> DeleteOrderCommand
        => GetAsyncCommand(() => DeleteOrderCommand, DeleteOrder);

    /// <summary>
    /// Applying and removing the restocking fee have separate can-execute checks, so the view can
    /// offer whichever applies.
    /// </summary>
    public DelegateCommand ApplyingRestockingFeeCommand => GetCommand(() => ApplyingRestockingFeeCommand,
        () => ApplyingRestockingFee(), CanApplyingRestockingFee);

    public DelegateCommand RemoveRestockingFeeCommand => GetCommand(() => RemoveRestockingFeeCommand,
        () => RemoveRestockingFee(), CanRemoveRestockingFee);

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(
        () => SearchCustomersByNameCommand, (SearchFilterModel searchFilter) => SearchCustomersByName(searchFilter));

    /// <summary>
    /// The command parameter is the name typed into the customer search box, handed on to
    /// AddNewCustomer.
    /// </summary>
    public DelegateCommand AddNewCustomerCommand => GetCommand(() => AddNewCustomerCommand,
        (string customerName) => AddNewCustomer(customerName));

    public DelegateCommand ShowCustomerQuickViewCommand =>
        GetCommand(() => ShowCustomerQuickViewCommand, () => ShowCustomerQuickView());

    /// <summary>
    /// Enabling is decided by CanOpenCustomerTransactions each time the command is evaluated.
    /// </summary>
    public DelegateCommand OpenCustomerTransactionsCommand => GetCommand(() => OpenCustomerTransactionsCommand,
        () => OpenCustomerTransactions(), () => CanOpenCustomerTransactions());

    public AsyncDelegateCommand<SearchFilterModel> SearchTaxItemsByNameCommand => GetAsyncCommand(
        () => SearchTaxItemsByNameCommand, (SearchFilterModel searchFilter) => SearchTaxItemsByName(searchFilter));

    public DelegateCommand ApplyDiscountToOrderCommand => GetCommand(() => ApplyDiscountToOrderCommand,
        () => ApplyDiscountToOrder());

    public DelegateCommand SelectAllCommand => GetCommand(() => SelectAllCommand,
        () => SelectAll());

    public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesCommand => GetAsyncCommand(
        () => SearchWarehousesCommand, (SearchFilterModel searchFilter) => SearchWarehouses(searchFilter));

    public AsyncDelegateCommand<SearchFilterModel> SearchZonesCommand => GetAsyncCommand(
        () => SearchZonesCommand, (SearchFilterModel searchFilter) => SearchZones(searchFilter));

    public AsyncDelegateCommand<SearchFilterModel> SearchAllocationWarehousesCommand => GetAsyncCommand(
        () => SearchAllocationWarehousesCommand, (SearchFilterModel searchFilter) => SearchAllocationWarehouses(searchFilter));

    public DelegateCommand ShowCurrencyCommand => GetCommand(() => ShowCurrencyCommand,
        () => ShowCurrency());

    /// <summary>
    /// Clears the item filter text. It runs synchronously and needs no service call.
    /// </summary>
    public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand,
        () => SearchQuery = null);

    public AsyncDelegateCommand<SearchFilterModel> SearchRepByNameCommand => GetAsyncCommand(
        () => SearchRepByNameCommand, (SearchFilterModel searchFilter) => SearchRepByName(searchFilter));

    public AsyncDelegateCommand<SearchFilterModel> SearchCarriersByNameCommand => GetAsyncCommand(
        () => SearchCarriersByNameCommand, (SearchFilterModel searchFilter) => SearchCarriersByName(searchFilter));

    public DelegateCommand ViewItemPriceHistoryCommand => GetCommand(() => ViewItemPriceHistoryCommand,
        (CustomerCreditItemViewModel item) => ViewItemPriceHistory(item));

    public DelegateCommand ViewInvoiceItemCommand => GetCommand(() => ViewInvoiceItemCommand,
        () => ViewInvoiceItemHistory(), CanViewInvoiceItemHistory);

    public DelegateCommand ReturnItemsFromSalesHistoryCommand => GetCommand(
        () => ReturnItemsFromSalesHistoryCommand, () => ReturnItemsFromSalesHistory(), CanShowAddFromInvoice);

    /// <summary>
    /// Both the handler and its can-execute check receive the hosting window.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> QuickSaveCommand => GetAsyncCommand(() => QuickSaveCommand,
        (BaseChildControl t) => QuickSave(t), (BaseChildControl t) => CanQuickSave(t));

    public SimpleAsyncDelegateCommand CreateVendorCreditCommand => GetAsyncCommand(() => CreateVendorCreditCommand,
        () => CreateVendorCredit(), () => CanCreateVendorCredit());

    /// <summary>
    /// The item id is nullable, so rows with no item can still invoke the command.
    /// </summary>
    public DelegateCommand OpenItemQuickViewCommand => GetCommand(() => OpenItemQuickViewCommand,
        (long? itemId) => OpenItemQuickView(itemId));

    public SimpleAsyncDelegateCommand ShowCommissionsCommand => GetAsyncCommand(() => ShowCommissionsCommand,
        () => ShowCommissionsAsync(), CanShowCommissions);

    /// <summary>
    /// Enabled only while UseCases is true.
    /// </summary>
    public MireDex.Client.Commands.DelegateCommand BulkRoundUpCommand =>
        GetCommand(() => BulkRoundUpCommand, () => BulkRoundUp(), () => UseCases);

    public MireDex.Client.Commands.DelegateCommand ShowCostSourceSelectionCommand => GetCommand(
        () => ShowCostSourceSelectionCommand,
        (CustomerCreditItemViewModel item) => ShowCostSourceSelection(item));

    /// <summary>
    /// Settable, unlike most panels here, but the constructor fills it and registers it with the
    /// suppress manager.
    /// </summary>
    public CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel { get; set; }

    /// <summary>
    /// The constructor only wires collaborators and panels; the credit itself is loaded by
    /// Initialize through the credit init manager.
    /// </summary>
    public CustomerCreditViewModel(OMS.ViewModels.Core.Validation.IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        OMS.Utils.Helpers.Messenger.Messenger messenger,
        OMS.Remote.Services.User.UserOrderActivityService userOrderActivityService,
        ITransactionNavigationHelper transactionNavigationHelper,
        OMS.Utils.Helpers.IUpdateOrderItemRowNumberHelper updateOrderItemRowNumberHelper,
        NavigationExplorer navigationExplorer,
        MessageDialog messageDialog,
        WarehouseService warehouseService,
        CustomerService customerService,
        CustomerCreditService customerCreditService,
        TaxItemService taxItemService,
        CompanySettingsProvider companySettingsProvider,
        UnitOfMeasureManager unitOfMeasureManager,
        IDiscountManager discountManager,
        OrderCurrencyItemMapper orderCurrencyItemMapper,
        TaxCodeService taxCodeService,
        CustomerCreditPrintService customerCreditPrintService,
        ISuppressViewModelManager suppressViewModelManager,
        CustomerCreditInitManager customerCreditInitManager,
        AddressMapper addressMapper,
        SalesRepresentativeService salesRepresentativeService,
        CarrierService carrierService,
        ZoneService zoneService,
        IFormBuilderSettingsManager formBuilderSettingsManager,
        SecurityManager securityManager,
        DynamicDictionaryService dynamicDictionaryService,
        AddressManager addressManager,
        InventoryLocationService inventoryLocationService,
        BrandService brandService,
        CategoryService categoryService,
        CommandExecutionManager commandExecutionManager,
        ISendNotificationManager sendNotificationManager,
        DocumentTagAttentionController tagAttentionController,
        IInvoiceReturnRestrictionHelper invoiceReturnRestrictionHelper,
        CostSourceSelectionViewModel costSourceSelectionViewModel,
        OMS.Remote.Services.User.UserTaskService userTaskService,
        OMS.Core.Helpers.WebPortalNavigationHelper webPortalNavigationHelper,
        OMS.Remote.Services.Dictionaries.DocumentTagService documentTagService,
        OMS.Remote.Services.Dictionaries.AttentionNeededReasonService attentionNeededReasonService,
        OMS.ViewModels.Core.AttachFiles.AttachFilesListViewModel attachFilesListViewModel,
        OrderCurrencyViewModel<CustomerCreditModel> orderCurrencyViewModel,
        CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanel,
        ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanel,
        InvoiceItemHistoryDetailedPanelViewModel invoiceItemHistoryDetailedPanelViewModel,
        CustomerLastSoldDetailedPanelViewModel customerLastSoldDetailedPanelViewModel,
        AddFromInvoiceDetailedPanelViewModel addFromInvoiceDetailedPanelViewModel,
        CustomerCreditApplyViewModel creditApplyViewModel,
        CreateVendorCreditPanelViewModel createVendorCreditPanelViewModel,
        ItemVendorPriceHistoryDetailedViewModel priceHistoryDetailedPanelViewModel,
        SaleOrderCommissionsDetailedPanelViewModel saleOrderCommissionsDetailedPanel,
        OMS.ViewModels.CustomerCredit.JournalEntry.CustomerCreditJournalEntryViewModel customerCreditJournalEntry,
        TransactionPanelViewModel transactionPanel,
        OMS.ViewModels.Core.ColumnPicker.ColumnSelectorViewModel columnSelector,
        OMS.Core.Managers.SyncEntityManager syncEntityManager)
        : base(validationManager, viewParams, navigationManager, messenger, userOrderActivityService,
            transactionNavigationHelper, updateOrderItemRowNumberHelper)
    {
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _warehouseService = warehouseService;
        _customerService = customerService;
        _customerCreditService = customerCreditService;
        _syncEntityManager = syncEntityManager;
        _taxItemService = taxItemService;
        _companySettingsProvider = companySettingsProvider;
        _unitOfMeasureManager = unitOfMeasureManager;
        _discountManager = discountManager;
        _orderCurrencyItemMapper = orderCurrencyItemMapper;
        _taxCodeService = taxCodeService;
        _customerCreditPrintService = customerCreditPrintService;
        _transactionNavigationHelper = transactionNavigationHelper;
        _suppressViewModelManager = suppressViewModelManager;
        _customerCreditInitManager = customerCreditInitManager;
        _addressMapper = addressMapper;
        _salesRepresentativeService = salesRepresentativeService;
        _carrierService = carrierService;
        _zoneService = zoneService;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _securityManager = securityManager;
        _dynamicDictionaryService = dynamicDictionaryService;
        _addressManager = addressManager;
        _inventoryLocationService = inventoryLocationService;
        _brandService = brandService;
        _categoryService = categoryService;
        _commandExecutionManager = commandExecutionManager;
        _sendNotificationManager = sendNotificationManager;
        _tagAttentionController = tagAttentionController;
        _invoiceReturnRestrictionHelper = invoiceReturnRestrictionHelper;
        _costSourceSelectionViewModel = costSourceSelectionViewModel;
        // Every other field above is assigned from an argument. Only the debouncer is constructed
        // here.
        _debouncer = new Debouncer();

        // Only four panels are registered with the suppress manager: attach files, currency,
        // customer quick view and item quick view. The remaining panels are only assigned.
        _suppressViewModelManager.AddSuppressedViewModel(attachFilesListViewModel);
        AttachFilesList = attachFilesListViewModel;

        _suppressViewModelManager.AddSuppressedViewModel(orderCurrencyViewModel);
        OrderCurrencyViewModel = orderCurrencyViewModel;
        // The currency panel gets a back reference and a wrapper around this view model's
        // ApplyAmount handler, so it can call back into the credit.
        OrderCurrencyViewModel.ParentViewModel = this;
        OrderCurrencyViewModel.ApplyAmount = new(ApplyAmount, false);

        _suppressViewModelManager.AddSuppressedViewModel(customerQuickViewDetailedPanel);
        CustomerQuickViewDetailedPanel = customerQuickViewDetailedPanel;

        _suppressViewModelManager.AddSuppressedViewModel(itemQuickViewDetailedPanel);
        ItemQuickViewDetailedPanel = itemQuickViewDetailedPanel;

        InvoiceItemHistoryDetailedPanelViewModel = invoiceItemHistoryDetailedPanelViewModel;
        CustomerLastSoldDetailedPanelViewModel = customerLastSoldDetailedPanelViewModel;
        // Last-sold and add-from-invoice panels get this view model as parent, so they can reach
        // the credit they work on.
        CustomerLastSoldDetailedPanelViewModel.ParentViewModel = this;

        AddFromInvoiceDetailedPanelViewModel = addFromInvoiceDetailedPanelViewModel;
        AddFromInvoiceDetailedPanelViewModel.ParentViewModel = this;

        CreditApplyViewModel = creditApplyViewModel;
        CreditApplyViewModel.ParentViewModel = this;
        // CreditApplyViewModelOnSaved is subscribed to the apply panel's Saved list, so it runs
        // when that panel saves.
        CreditApplyViewModel.Saved.Add(CreditApplyViewModelOnSaved);

        CreateVendorCreditPanelViewModel = createVendorCreditPanelViewModel;
        PriceHistoryDetailedPanelViewModel = priceHistoryDetailedPanelViewModel;
        SaleOrderCommissionsDetailedPanel = saleOrderCommissionsDetailedPanel;

        CustomerCreditJournalEntry = customerCreditJournalEntry;
        CustomerCreditJournalEntry.ParentViewModel = this;

        TransactionPanel = transactionPanel;
        TransactionPanel.ParentViewModel = this;

        ColumnSelector = columnSelector;

        // Initialize gets a delegate rather than Model itself, so the panel reads whatever Model
        // holds when it runs. At construction Model is not yet loaded.
        UserTasks = new DocumentUserTasksViewModel(userTaskService, webPortalNavigationHelper, navigationExplorer, viewParams);
        UserTasks.Initialize(() => Model, OMS.Models.Shared.Enums.UserTask.UserTaskEntityType.Credits);
        // Removed again when the editor is destroyed.
        UserTasks.PropertyChanged += OnUserTasksPropertyChanged;

        // Besides the Model accessor and the credit business type, TagAttention gets two
        // callbacks. The first tells the controller with UpdateOrderModel and the current Model,
        // and the second is this view model's Wait.
        TagAttention = new DocumentTagAttentionViewModel(documentTagService, attentionNeededReasonService, tagAttentionController, navigationExplorer, viewParams);
        TagAttention.Initialize(() => Model, BusinessObjectType.CustomerCredit,
            () => _tagAttentionController.NotifyModelChanged(OMS.Utils.Helpers.Messenger.EventMessageTypes.UpdateOrderModel, Model), Wait);
    }

    /// <summary>
    /// Removes the selected line. A group header takes its children and footer with it; the only
    /// child of a group takes the whole group; one of several children leaves the group with its
    /// quantity and footer updated. Footers are never removed on their own.
    /// </summary>
    private void DeleteOrderItems()
    {
        // No selection means nothing to remove. A selected footer is ignored, since it only exists
        // as part of its group.
        var selected = SelectedOrderItem;
        if (selected == null || selected is CustomerCreditGroupFooterItemViewModel)
        {
            return;
        }

        if (selected is CustomerCreditGroupItemViewModel header)
        {
            // The header's children are copied to a new list and removed from OrderItems in one
            // call, then the footer and finally the header itself.
            OrderItems.RemoveRange(header.GroupItems.ToList());
            if (header.FooterItem != null)
            {
                OrderItems.Remove(header.FooterItem);
            }

            OrderItems.Remove(header);
        }
        else if (selected is CustomerCreditGroupSubItemViewModel subItem)
        {
            var parent = subItem.HeaderItem;
            // True when this sub-item is the group's only child, for example deleting A from group
            // [A]. The whole group goes and the header's GroupItems is left alone, since the
            // header is gone. Deleting A from [A, B] takes the else branch.
            if (parent.GroupItems.All(x => x == subItem))
            {
                OrderItems.Remove(parent);
                if (parent.FooterItem != null)
                {
                    OrderItems.Remove(parent.FooterItem);
                }
                OrderItems.Remove(subItem);
            }
            else
            {
                // The sub-item leaves both the grid and its header's GroupItems. The header then
                // recomputes its own and the footer's amounts.
                OrderItems.Remove(subItem);
                parent.GroupItems.Remove(subItem);
                parent.UpdateFooterAndHeaderAmount(false);
            }
        }
        else
        {
            // Ungrouped lines are removed directly.
            OrderItems.Remove(selected);
        }

        // Every removal path above reaches these calls. Row numbers are rebuilt after the list has
        // changed, and the total is recalculated last. IsChanged marks the credit as modified.
        CheckAddNewEmptyOrderItem();
        UpdateRowNumbers();
        UpdateUom();
        UpdateTotal();
        IsChanged = true;
    }

    /// <summary>
    /// Removes a line from the credit (its group rows with a group header) and updates the row
    /// numbers and totals.
    /// </summary>
    public Task RemoveOrderItem(CustomerCreditItemViewModel item)
    {
        // A null line, or one no longer in OrderItems, changes nothing and leaves IsChanged
        // untouched.
        if (item == null || !OrderItems.Contains(item))
        {
            return Task.CompletedTask;
        }

        // Unlike DeleteOrderItems, a footer passed here is removed alone. The only child of a
        // group leaves its header and footer in place. A sub-item with no header is removed as a
        // plain line.
        if (item is CustomerCreditGroupItemViewModel header)
        {
            OrderItems.RemoveRange(header.GroupItems.ToList());
            if (header.FooterItem != null)
            {
                OrderItems.Remove(header.FooterItem);
            }
        }
        else if (item is CustomerCreditGroupSubItemViewModel subItem && subItem.HeaderItem != null)
        {
            subItem.HeaderItem.GroupItems.Remove(subItem);
            subItem.HeaderItem.UpdateFooterAndHeaderAmount(false);
        }

        // Each accepted case ends by removing the line itself, after any group rows were handled
        // above.
        OrderItems.Remove(item);
        CheckAddNewEmptyOrderItem();
        UpdateRowNumbers();
        UpdateUom();
        UpdateTotal();
        IsChanged = true;
        // The work is synchronous, so an already completed task is returned.
        return Task.CompletedTask;
    }

    /// <summary>
    /// Saves the date, customer PO and carrier of a stored credit without the full save; the
    /// credit is marked unchanged once the server accepts it.
    /// </summary>
    private async Task<bool> QuickSave(BaseChildControl window)
    {
        // A credit never stored has no Id, so there is nothing to quick-save. False is returned
        // without contacting the server.
        if (Model?.Id == null)
        {
            return false;
        }

        // The whole model is sent, and the service decides which fields it persists.
        var saved = await _customerCreditService.QuickSave(Model);
        if (saved)
        {
            // IsChanged is cleared only on success. A failed save leaves it set, so the pending
            // edits still count as unsaved.
            IsChanged = false;
        }

        return saved;
    }

    /// <summary>
    /// Commissions exist only for a stored credit.
    /// </summary>
    private bool CanShowCommissions() => Model?.Id != null;

    /// <summary>
    /// Shows the credit's commission lines in the commissions panel.
    /// </summary>
    private async Task ShowCommissionsAsync()
    {
        // Model.Id.Value below relies on CanShowCommissions having held. With a null Id it would
        // throw InvalidOperationException. The panel's OrderId and OrderType are set and the same
        // values are passed in the model handed to ShowAsync.
        SaleOrderCommissionsDetailedPanel.OrderId = Model.Id;
        SaleOrderCommissionsDetailedPanel.OrderType = BusinessObjectType.CustomerCredit;
        await SaleOrderCommissionsDetailedPanel.ShowAsync(new OMS.ViewModels.Commission.DetailedPanels.Models.OrderCommissionsPanelModel
        {
            OrderId = Model.Id.Value,
            OrderType = BusinessObjectType.CustomerCredit
        });
    }

    /// <summary>
    /// Backing fields for the editor's bindable state. Values are set by property setters and
    /// handlers elsewhere in the class.
    /// </summary>
    private bool _infoTabHasErrors;
    private bool _itemsTabHasErrors;
    /// <summary>
    /// Sync status and last sync date back the ISyncEntityViewModel side of this view model.
    /// </summary>
    private EntitySyncStatus _syncStatus;

    private DateTime? _lastSyncDate;
    private string _searchQuery;

    private ICollectionView _orderItemsView;

    private bool _selectedAll;

    private bool _hasLinkedInvoiceItems;
    private bool _isCashRefund;

    private bool _isCreditRefund;

    private string _maskedCardNumbers;

    private bool _noRefund;

    private bool _isNew;
    
    private bool _showTax;
    private bool _isVisibleInfoPanel;
    private bool _isValidInfoPanel;

    private string _linkedInvoicesSummaryText;

    /// <summary>
    /// Assigned in the constructor like the collaborators above, though declared among the state
    /// fields.
    /// </summary>
    private readonly IInvoiceReturnRestrictionHelper _invoiceReturnRestrictionHelper;
    
    private CustomerCreditItemViewModel _explicitlySelectedOrderItem;
    /// <summary>
    /// Created at construction, so the field is never null before anything awaits or completes it.
    /// </summary>
    private TaskCompletionSource<bool> _saveTcs = new TaskCompletionSource<bool>();
    private ObservableRangeCollection<CustomerShortDto> _customers;

    private ObservableRangeCollection<SalesRepresentativeDto> _salesRepresentatives;
    private bool _isView;
    private bool _canApprove;
    private ObservableRangeCollection<TaxItemDto> _taxItems;
    private ReturnReason _returnReasonReason;
    private bool _canChangeCustomer;
    private bool _canChangeTax;
    private TransactionPanelViewModel _transactionPanel;
    private bool _canAddDiscount;
    private int _lineBatchDepth;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private ObservableRangeCollection<WarehouseDto> _allocationWarehouses;
    private bool _hasUom;
    private CompanySettingsDto _settings;
    private bool _createVendorCreditVisibility;
    private CustomerShortDto _savedCustomer;
    private CustomerCreditModel _initModel;
    private IList<CustomerCreditItemModel> _initItemModels;
    private List<CustomerCreditJournalEntryItemViewModel> _customerCreditJournalEntryItemViewModels;
    private ObservableRangeCollection<CarrierDto> _carriers;
    private ObservableRangeCollection<NameDto> _zones;

    private UnitOfMeasureDto _weightUnitOfMeasure;
    private ObservableCollection<BrandDto> _brands;
    private ObservableCollection<NameDescriptionDto> _categories;
    private List<SalesRepresentativeDto> _altSalesReps;
    
    /// <summary>
    /// Grid column name held as a compile-time constant, so code that looks up the return quantity
    /// column uses one spelling.
    /// </summary>
    private const string ReturnQtyColumnName = "GridReturnQtyColumn";

    /// <summary>
    /// The currently selected editor tab.
    /// </summary>
    private CustomerCreditEditTabMenu _selectedTabMenu;
    private CustomerCreditItemViewModel _salesHistoryLinkTarget;
}
