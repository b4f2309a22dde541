/*
 * Lists open purchase orders for the item receipt tab and turns a selection of them into a new
 * receipt, a direct (drop-ship) receipt or a return. A search copies a given filter into the
 * inherited Filter and reloads through the base list. InitializeInternal reads company settings
 * that set the ViewAll default and whether receiving with an invoice is allowed. CreateItemReceipt
 * runs the selection through confirmations, a same-vendor rule and a draft lookup, then stores
 * ItemReceiptNavigationData in ViewParams and navigates to the detailed receipt view. The parent
 * tab owns a customer quick view panel, which this list hides and shows in turn with its own
 * purchase order panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base;
using OMS.Core.Base.Security;
using OMS.ViewModels.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.ItemReceipt;
using OMS.Navigation;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.PurchaseOrder.QuickView;

namespace OMS.ViewModels.ItemReceipt.OpenPoList;

public class OpenPOListViewModel : ListViewModel<OpenPurchaseOrderListItemModel, OpenPurchaseOrderFilter, OpenPurchaseOrderListItemViewModel>
{
    private readonly NavigationExplorer _explorer;
    private readonly MessageDialog _messageDialog;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly ItemReceiptService _itemReceiptService;
    private readonly SecurityManager _securityManager;
    private readonly ISendNotificationManager _sendNotificationManager;
    private readonly CommandExecutionManager _commandExecutionManager;
    /// <summary>
    /// Vendor pushed to every row by UpdateCanSelect whenever it is set; Search clears it before
    /// reloading.
    /// </summary>
    private long? _vendorId;
    /// <summary>
    /// Held through WeakReferenceEx, so Parent can return null; every use of Parent here checks for
    /// null first.
    /// </summary>
    private WeakReferenceEx<ItemReceiptTabListViewModel>? _parentViewModel;

    public OpenPOListViewModel(
        ViewParams viewParams,
        PurchaseOrderService service,
        NavigationExplorer explorer,
        MessageDialog messageDialog,
        Messenger messenger,
        ColumnSelectorViewModel columnSelector,
        NavigationManager navigationManager,
        ITransactionNavigationHelper transactionNavigationHelper,
        CompanySettingsProvider settingsProvider,
        ItemReceiptService itemReceiptService,
        PurchaseOrderQuickViewPanelViewModel purchaseOrderQuickViewPanel,
        SecurityManager securityManager,
        ISendNotificationManager sendNotificationManager,
        CommandExecutionManager commandExecutionManager) : base(viewParams, service, navigationManager, messenger)
    {
        _explorer = explorer;
        _messageDialog = messageDialog;
        _transactionNavigationHelper = transactionNavigationHelper;
        ColumnSelector = columnSelector;
        _companySettingsProvider = settingsProvider;
        _itemReceiptService = itemReceiptService;
        _securityManager = securityManager;
        _sendNotificationManager = sendNotificationManager;
        _commandExecutionManager = commandExecutionManager;

        PurchaseOrderQuickViewPanel = purchaseOrderQuickViewPanel;
    }

    /// <summary>
    /// Passes force false, so clicking while the panel is already open does nothing;
    /// OnSelectedModelChanged is what refreshes an open panel.
    /// </summary>
    public DelegateCommand ShowPurchaseOrderQuickViewCommand =>
        GetCommand(() => ShowPurchaseOrderQuickViewCommand, (long? model) => ShowPurchaseOrderQuickView(model, false));

    public SimpleAsyncDelegateCommand CreateReceiptCommand =>
        GetAsyncCommand(() => CreateReceiptCommand, CreateReceipt, CanCreateReceipt);
    
    /// <summary>
    /// Shares CanCreateReceipt with CreateReceiptCommand, so both are gated by the execution check
    /// registered under CreateReceiptCommand's name.
    /// </summary>
    public SimpleAsyncDelegateCommand CreateDirectReceiptCommand =>
        GetAsyncCommand(() => CreateDirectReceiptCommand, CreateDirectReceipt, CanCreateReceipt);
    
    public SimpleAsyncDelegateCommand ReturnItemsCommand =>
        GetAsyncCommand(() => ReturnItemsCommand, ReturnItems);

    public DelegateCommand OpenLinkedDocumentCommand =>
        GetCommand(() => OpenLinkedDocumentCommand, OpenLinkedDocument);

    public DelegateCommand ShowCustomerQuickViewCommand =>
        GetCommand(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView);


    public PurchaseOrderQuickViewPanelViewModel PurchaseOrderQuickViewPanel { get; set; }
    
    public ItemReceiptTabListViewModel? Parent
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ItemReceiptTabListViewModel>(value);
    }
    
    /// <summary>
    /// Read from company settings in InitializeInternal (false when settings are missing) and
    /// forwarded unchanged in the navigation data of each new receipt.
    /// </summary>
    public bool CanReceiveWithInvoiceFromPurchaseOrder { get; set; }

    private OpenPurchaseOrderFilterPanelViewModel _filterPanel;

    /// <summary>
    /// The filter panel of the list, over the list's filter.
    /// </summary>
    public OpenPurchaseOrderFilterPanelViewModel FilterPanel => _filterPanel ??= new OpenPurchaseOrderFilterPanelViewModel(Filter, DependencyLocatorBase.DependencyContainer.Resolve<OMS.Remote.Services.Dictionaries.WarehouseService>());

    public long? VendorId
    {
        get => _vendorId;
        set
        {
            _vendorId = value;
            UpdateCanSelect();
        }
    }

    public override string NoItemsMessage => OMS.Resources.Dictionary.l_purchaseOrdersNotFound;

    /// <summary>
    /// Routes the busy state to the parent tab's loading flag; does nothing if there is no parent
    /// or it is no longer available.
    /// </summary>
    public override void Wait(bool state)
    {
        if (Parent != null)
        {
            Parent.IsDataLoading = state;
        }
    }

    public async Task Search(OpenPurchaseOrderFilter filter)
    {
        // Copies field by field into the existing Filter instead of replacing it, so the filter
        // panel, which holds that same instance, stays bound.
        Filter.VendorId = filter.VendorId;
        Filter.PurchaseOrderId = filter.PurchaseOrderId;
        Filter.ViewAll = filter.ViewAll;
        Filter.WarehouseId = filter.WarehouseId;
        Filter.BrandIds = filter.BrandIds;
        Filter.CategoryIds = filter.CategoryIds;
        Filter.ItemId = filter.ItemId;
        Filter.VendorPoNumber = filter.VendorPoNumber;
        Filter.CreatedBy = filter.CreatedBy;
        Filter.PODateFrom = filter.PODateFrom;
        Filter.PODateTo = filter.PODateTo;
        Filter.ExpectedDateFrom = filter.ExpectedDateFrom;
        Filter.ExpectedDateTo = filter.ExpectedDateTo;
        Filter.ViewVendorAcknowledgement = filter.ViewVendorAcknowledgement;
        Filter.ShowOnlyOrdersWithNotChangedPrice = filter.ShowOnlyOrdersWithNotChangedPrice;
        RaisePropertiesChanged();
            
        // Reset saved value because user is overriding filter results
        VendorId = null;

        await Search(true);
    }

    /// <summary>
    /// Each column is resolved from the container and mapped as visible by default, with an
    /// optional predicate such as a role check; Brand and Category depend on the parent tab's
    /// settings, so they hide when there is no parent.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        List<ColumnSelectorItemViewModel> initList = [];

        void AddColumn(string name, Func<bool>? isVisible = null)
        {
            var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map(name, true, isVisible);
            initList.Add(column);
        }

        AddColumn("PO #");
        AddColumn("SLT #", () => _securityManager.CurrentUser.Roles.Contains(UserRoles.SLT));
        AddColumn("PO Date");
        AddColumn("Expect Date");
        AddColumn("Vendor");
        AddColumn("Vendor PO #");
        AddColumn("Amount", () => _securityManager?.CurrentUser?.Roles?.Contains(UserRoles.ViewPrices) ?? false);
        AddColumn("Po Status");
        AddColumn("Receipt Status");
        AddColumn("Customer", () => _securityManager.CurrentUser.Roles.Contains(UserRoles.ShowCustomerOnReceivingTab));
        AddColumn("Sales Order #", () => _securityManager.CurrentUser.Roles.Contains(UserRoles.ShowSONumberOnReceivingTab));
        AddColumn("Brand", ShowBrandColumn);
        AddColumn("Category", ShowCategoryColumn);
        AddColumn("Created By");
        
        return await ColumnSelector.Init(initList, "Open Purchase Orders", true);
    }

    protected override async Task<bool> InitializeInternal()
    {
        // Navigation parameters seed the filter first; the ViewAll setting below then overwrites
        // any ViewAll value they carried.
        ViewParams.TryAddValuesTo(Filter);
        // Subscription is removed again in DestroyInternal; both must stay paired.
        SelectedModelChanged.Add(OnSelectedModelChanged);

        await FilterPanel.Init();

        var settings = await _companySettingsProvider.GetCompanySettingsAsync();
        Filter.ViewAll = settings?.ItemReceiptSettings?.AllowUserToChangeAllOption ?? false;
        RaisePropertiesChanged();

        CanReceiveWithInvoiceFromPurchaseOrder = settings?.ItemReceiptSettings?.CanReceiveWithInvoiceFromPurchaseOrder ?? false;

        return true;
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        SelectedModelChanged.Remove(OnSelectedModelChanged);

        if (PurchaseOrderQuickViewPanel is not null)
        {
            PurchaseOrderQuickViewPanel.Destroy();
            // Nulling the panel after Destroy keeps the same instance from being destroyed twice.
            PurchaseOrderQuickViewPanel = null;
        }
    }

    protected override void ShowEditDialog()
    {
        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder);
    }

    protected override IEnumerable<OpenPurchaseOrderListItemViewModel> MapSearchResultToItems(IEnumerable<OpenPurchaseOrderListItemModel> items)
    {
        // Each row gets this list as its owner; ToList builds the rows once instead of on every
        // enumeration.
        return items.Select(item => new OpenPurchaseOrderListItemViewModel(item, this)).ToList();
    }

    protected override void EditModel()
    {
        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, SelectedModel!.Id);
    }

    protected override Task NewModel()
    {
        // Clears any navigation data left in the shared ViewParams, such as the
        // ItemReceiptNavigationData from CreateItemReceipt, before the base class opens a new
        // model.
        ViewParams["InputParameter"] = null;
        return base.NewModel();
    }

    private async Task CreateReceipt()
    {
        await CreateItemReceipt(ItemReceiptType.Regular);
    }

    private async Task CreateDirectReceipt()
    {
        await CreateItemReceipt(ItemReceiptType.Regular, dropShipMode: true);
    }

    private async Task ReturnItems()
    {
        await CreateItemReceipt(ItemReceiptType.Return);
    }

    private bool CanCreateReceipt()
    {
        // All is true on an empty sequence, so with no checked row and no focused row the receipt
        // commands are disabled, as they are when every selected order is Closed.
        if (GetSelectedItems().All(x => x.PoStatus == PurchaseOrderStatus.Closed))
        {
            return false;
        }

        if (!string.IsNullOrEmpty(nameof(CreateReceiptCommand)) && !_commandExecutionManager.CheckCommandCanExecute(nameof(CreateReceiptCommand)))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Steps run in order and any of them can stop the flow: empty selection, SLT and prepaid
    /// confirmations, the same-vendor rule, then the draft check; only when all pass is the
    /// navigation data built.
    /// </summary>
    private async Task CreateItemReceipt(ItemReceiptType type, bool dropShipMode = false)
    {
        var selectedOrders = GetSelectedItems();
        if (selectedOrders.Count == 0)
        {
            return;
        }
        
        // Orders without an Id are left out; the second argument is -1 for returns and 1 for other
        // receipt types.
        var itemReceiptPositions = await _itemReceiptService.GetItemReceiptItemCounters(
            selectedOrders.Where(po => po.Id.HasValue).Select(po => po.Id!.Value), type == ItemReceiptType.Return ? -1 : 1);

        if (itemReceiptPositions.Any(x => x.SLTCount > 0) && OMS.Resources.Dictionary.m_SLTProductNotAvailableContinue.AskForConfirmation() != ConfirmationResult.Yes)
        {
            return;
        }

        if (selectedOrders.Any(x => x.PaidAmount > 0) && OMS.Resources.Dictionary.m_PrepaidOrderWarning.AskForConfirmation() != ConfirmationResult.Yes)
        {
            return;
        }

        // The selection is non-empty here; GetSelectedItems falls back to SelectedModel, so an
        // empty result, which returns early above, only happens when no row is checked and none is focused.
        var firstVendorId = selectedOrders.First().VendorId;

        // Example: vendors 5, 5, 7 give a first vendor of 5; the order with 7 differs, so a
        // warning is shown and no receipt is opened.
        if (selectedOrders.Select(x => x.VendorId).Any(x => x != firstVendorId))
        {
            _sendNotificationManager.Warning(OMS.Resources.Dictionary.m_purchaseOrdersWithDifferentVendors);
            return;
        }

        // Only the first selected order is matched against drafts; when it has no Id, no draft is
        // found.
        var draftReceiptId = (await _itemReceiptService.GetDrafts())
            .FirstOrDefault(x =>
            {
                if (selectedOrders[0].Id.HasValue) return x.PurchaseOrderId == selectedOrders[0].Id.Value;
                return false;
            })?.ItemReceiptId;

        if (draftReceiptId.HasValue)
        {
            // Yes opens the draft by its id, as the transfer order opens its draft receipt.
            if (OMS.Resources.Dictionary.m_DraftItemReceiptExists.AskForConfirmation() == ConfirmationResult.Yes)
            {
                ViewParams["Id"] = draftReceiptId;
                _explorer.ShowItemReceipt();
            }

            return;
        }

        // Reached only when no draft was found, so the receipt is always built from the selected
        // orders with a null Id filtered out.
        ViewParams["InputParameter"] = new ItemReceiptNavigationData
        {
            PurchaseOrdersId = selectedOrders.Where(po => po.Id != null).Select(po => po.Id!.Value).ToList(),
            VendorId = firstVendorId,
            OpenedBy = "OpenPOList",
            DropShipMode = dropShipMode,
            ItemReceiptType = type,
            DraftItemReceiptId = draftReceiptId,
            CanReceiveWithInvoiceFromPurchaseOrder = CanReceiveWithInvoiceFromPurchaseOrder,
        };

        // The whole ViewParams is passed as a dictionary, carrying InputParameter to the view
        // whose ViewType is the detailed item receipt.
        await NavigationManager.Navigate(NameRegions.Content,
            o => o[ViewModelConstants.ViewType] == ViewModelConstants.ItemReceiptDetailedViewModel, ViewParams.ToDictionary());
    }

    private void UpdateCanSelect()
    {
        foreach (var item in Items)
        {
            // Each row gets the current vendor, null after a new search.
            item.UpdateCanSelect(VendorId);
        }
    }

    private bool ShowBrandColumn()
    {
        return Parent?.UseBrands == true;
    }

    private bool ShowCategoryColumn()
    {
        return Parent?.UseCategories == true;
    }

    private void OpenLinkedDocument(INameModel model)
    {
        if (model?.Id is null) return;
        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
    }

    private IList<OpenPurchaseOrderListItemViewModel> GetSelectedItems()
    {
        // Example: three checked rows return those three; with none checked and a focused row,
        // that one row is returned; with neither, the list is empty.
        var result = Items.Where(x => x.Selected).ToList();

        if (result.Count == 0 && SelectedModel != null)
        {
            result.Add(SelectedModel);
        }

        return result;
    }

    private void ShowPurchaseOrderQuickView(long? id, bool force)
    {
        // Read as no id, or the panel is already open and the call is not forced.
        if (!id.HasValue || !force && PurchaseOrderQuickViewPanel.IsVisiblePanel) return;

        if (_securityManager?.CurrentUser?.Roles?.Contains(UserRoles.ViewPurchaseOrders) == true)
        {
            PurchaseOrderQuickViewPanel.Show(id.Value);

            if (Parent?.TransferOrderList != null)
            {
                // Hides the parent's customer panel so that only one quick view panel is open at a
                // time.
                Parent.TransferOrderList.CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
            }
        }
        else
        {
            // Users without the ViewPurchaseOrders role get an error notification instead of the
            // panel.
            _sendNotificationManager.Error(OMS.Resources.Dictionary.m_AccessDenied);
        }
    }

    private void ShowCustomerQuickView(INameModel? model)
    {
        if (Parent is null || model?.Id is null) return;
        Parent.TransferOrderList.CustomerQuickViewDetailedPanel.Show(model.Id.Value);
        // Mirrors ShowPurchaseOrderQuickView: opening the customer panel closes the purchase order
        // panel.
        PurchaseOrderQuickViewPanel.IsVisiblePanel = false;
    }

    private void OnSelectedModelChanged(object? sender, EventArgs e)
    {
        // Follows the selection only while the panel is open, forcing a reload for the newly
        // focused order; a focus with no Id leaves the panel as it was.
        if (PurchaseOrderQuickViewPanel.IsVisiblePanel)
        {
            ShowPurchaseOrderQuickView(SelectedModel?.Id, force: true);
        }
    }
}
