using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers;
using OMS.Domain.Mappers.Orders;
using OMS.Core.Providers;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.VendorCredit;
using OMS.Helpers;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.LandedCost;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.VendorCredit;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Storage;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.LandedCost.DetailedPanels;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.Orders.Currency;
using OMS.ViewModels.VendorCredit.Edit.Managers;

namespace OMS.ViewModels.VendorCredit.Edit;

using Dictionary = OMS.Resources.Dictionary;

public partial class VendorCreditViewModel
{
    public VendorCreditViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        UserOrderActivityService userOrderActivityService,
        ITransactionNavigationHelper transactionNavigationHelper,
        IUpdateOrderItemRowNumberHelper updateOrderItemRowNumberHelper,
        VendorCreditInitManager vendorCreditInitManager,
        NavigationExplorer navigationExplorer,
        MessageDialog messageDialog,
        VendorService vendorService,
        VendorCreditService vendorCreditService,
        VendorCreditPrintService vendorCreditPrintService,
        WarehouseService warehouseService,
        ZoneService zoneService,
        InventoryLocationService inventoryLocationService,
        OrderCurrencyItemMapper orderCurrencyItemMapper,
        AddressMapper addressMapper,
        CompanySettingsProvider companySettingsProvider,
        VendorRoutingZonePrefill vendorRoutingZonePrefill,
        LabelService labelService,
        LandedCostService landedCostService,
        IFormBuilderSettingsManager formBuilderSettingsManager,
        SecurityManager securityManager,
        Remote.Services.ChartOfAccount.ChartOfAccountService chartOfAccountService,
        AddressManager addressManager,
        DocumentTagService documentTagService,
        AttentionNeededReasonService attentionNeededReasonService,
        DocumentTagAttentionController tagAttentionController,
        UserTaskService userTaskService,
        WebPortalNavigationHelper webPortalNavigationHelper,
        ColumnSelectorViewModel columnSelector,
        AttachFilesListViewModel attachFilesListViewModel,
        OrderCurrencyViewModel<VendorCreditModel> orderCurrencyViewModel,
        SourceOrderLandedCostLinkedDetailedPanelViewModel sourceOrderLandedCostLinkedDetailedPanelViewModel,
        ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel,
        TransactionPanelViewModel transactionPanel)
        : base(validationManager, viewParams, navigationManager, messenger, userOrderActivityService,
            transactionNavigationHelper, updateOrderItemRowNumberHelper)
    {
        _vendorCreditInitManager = vendorCreditInitManager;
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _vendorService = vendorService;
        _vendorCreditService = vendorCreditService;
        _vendorCreditPrintService = vendorCreditPrintService;
        _warehouseService = warehouseService;
        _zoneService = zoneService;
        _inventoryLocationService = inventoryLocationService;
        _orderCurrencyItemMapper = orderCurrencyItemMapper;
        _addressMapper = addressMapper;
        _transactionNavigationHelper = transactionNavigationHelper;
        _companySettingsProvider = companySettingsProvider;
        _vendorRoutingZonePrefill = vendorRoutingZonePrefill;
        _labelService = labelService;
        _landandedCostService = landedCostService;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _securityManager = securityManager;
        _chartOfAccountService = chartOfAccountService;
        _addressManager = addressManager;
        _documentTagService = documentTagService;
        _attentionNeededReasonService = attentionNeededReasonService;
        _tagAttentionController = tagAttentionController;

        ColumnSelector = columnSelector;
        AttachFilesList = attachFilesListViewModel;
        OrderCurrencyViewModel = orderCurrencyViewModel;
        // The currency view model needs the parent to read and update this credit's amounts.
        OrderCurrencyViewModel.ParentViewModel = this;
        OrderCurrencyViewModel.ApplyAmount = new(ApplyAmount, false);
        SourceOrderLandedCostLinkedDetailedPanelViewModel = sourceOrderLandedCostLinkedDetailedPanelViewModel;
        ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;
        TransactionPanel = transactionPanel;
        TransactionPanel.ParentViewModel = this;

        _expences = new ObservableRangeCollection<VendorCreditExpenseViewModel>();
        _brands = new();
        _categories = new();
        _labels = new ObservableRangeCollection<OMS.Models.Shared.Dictionaries.Label.LabelDto>();
        _chartOfAccounts = new ObservableRangeCollection<OMS.Models.Shared.ChartOfAccount.ChartOfAccountShortInfoDto>();

        UserTasks = new DocumentUserTasksViewModel(userTaskService, webPortalNavigationHelper, navigationExplorer, viewParams);
        UserTasks.Initialize(() => Model, OMS.Models.Shared.Enums.UserTask.UserTaskEntityType.VendorCredits);
        // Removed again in DestroyInternal.
        UserTasks.PropertyChanged += OnUserTasksPropertyChanged;

        TagAttention = new DocumentTagAttentionViewModel(documentTagService, attentionNeededReasonService, tagAttentionController, navigationExplorer, viewParams);
        TagAttention.Initialize(() => Model, BusinessObjectType.VendorCredit,
            () => _tagAttentionController.NotifyModelChanged(EventMessageTypes.USER_SAVED_VENDORCREDIT_MODEL, Model), Wait);
    }

    /// <summary>
    /// The column picker and the base setup run first; the credit itself is then loaded into the
    /// side panels and the grid.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        var result = await base.InitializeInternal();
        return await VendorCreditInit() && result;
    }

    /// <summary>
    /// Reloads the credit from the server (or rebuilds the new one) into freshly cleared rows.
    /// </summary>
    private async Task RefreshInternal()
    {
        Wait(true);
        try
        {
            OrderItems.Clear();
            Expences.Clear();

            await _vendorCreditInitManager.Init(this, Model?.Id ?? Id);

            TagAttention.PopulateInlineAssignmentSelections();
            CheckAddNewEmptyOrderItem();
            UpdateTotal();
            Changed = false;
        }
        finally
        {
            Wait(false);
        }
    }

    /// <summary>
    /// The attachments panel is bound to this credit and the currency panel is prepared before the
    /// credit is loaded.
    /// </summary>
    private async Task InitializeDetailPanels()
    {
        AttachFilesList.StorageSourceType = StorageSourceType.VendorCredit;
        AttachFilesList.SourceId = Id;
        await AttachFilesList.Initialize();
        await OrderCurrencyViewModel.Initialize();
    }

    /// <summary>
    /// The report parameters for this credit: the model with its saved line order, in the credit's
    /// own currency unless printCurrency is set.
    /// </summary>
    private BaseOrderReportParam<VendorCreditModel, VendorCreditItemModel> GetReportParamModel(bool printCurrency = false, bool quickSave = false)
    {
        var notEmptyItems = OrderItems.Where(x => !x.IsEmptyItem && !(x is VendorCreditGroupFooterItemViewModel)).ToList();

        return new BaseOrderReportParam<VendorCreditModel, VendorCreditItemModel>
        {
            Model = Model,
            Items = GetItemsForSave(notEmptyItems),
            PrintCurrency = printCurrency,
            QuickSave = quickSave
        };
    }

    /// <summary>
    /// A report needs a vendor and at least one line; otherwise the user is told why nothing is
    /// printed.
    /// </summary>
    private Task<bool> CanPrintOrders()
    {
        if (SelectedVendor == null)
        {
            _messageDialog.Show(Dictionary.VendorFieldIsRequired, MessageType.Warning);
            return Task.FromResult(false);
        }

        if (OrderItems.All(x => x.IsEmptyItem) && Expences.All(x => x.IsEmptyItem))
        {
            _messageDialog.Show(Dictionary.m_atleastOneItemMustBeAddedErrorMessage, MessageType.Info);
            return Task.FromResult(false);
        }

        return Task.FromResult(true);
    }

    /// <summary>
    /// Saves the credit as a draft and reloads it; with closeWindow the window closes afterwards.
    /// </summary>
    private async Task<bool> SaveDraft(BaseChildControl window, bool closeWindow)
    {
        if (!CanSaveDraft(window))
        {
            return false;
        }

        await SaveDraftInternal();
        await RefreshInternal();

        if (closeWindow)
        {
            _navigationExplorer.CloseWindow(window);
        }

        return true;
    }

    /// <summary>
    /// Opens the payments screen for this credit, where the bills it is applied to are listed.
    /// </summary>
    private void EditLinkedTransactions()
    {
        if (Model?.Id is null)
        {
            return;
        }

        ViewParams["InputParameter"] = new BillBulkPaymentInputModel
        {
            VendorId = SelectedVendor?.Id,
            PaymentType = BusinessObjectType.VendorCredit,
            PaymentId = Model.Id
        };
        _navigationExplorer.ShowBillBulkPayments();
    }

    /// <summary>
    /// Clears the reason on the local line that matches the entity, so the grid reflects the
    /// removal before the screen is reloaded.
    /// </summary>
    private void ClearLocalAttentionNeeded(long? entityId, BusinessObjectType itemType)
    {
        if (entityId == null)
        {
            return;
        }

        if (itemType == BusinessObjectType.VendorCreditExpense)
        {
            var expense = Expences.FirstOrDefault(x => x.Model?.Id == entityId);
            if (expense != null)
            {
                expense.Model.AttentionNeededReason = null;
                expense.RaisePropertiesChanged();
            }

            return;
        }

        var line = OrderItems.FirstOrDefault(x => x.Model?.Id == entityId);
        if (line != null)
        {
            line.Model.AttentionNeededReason = null;
            line.RaisePropertiesChanged();
        }
    }

    /// <summary>
    /// Applies the entries the attention dialog removed: a whole-document entry clears the header
    /// reason, a line entry clears the matching item or expense line.
    /// </summary>
    private void ApplyRemovedAttentionEntries(IList<AttentionNeededEntryModel> removed)
    {
        foreach (var entry in removed)
        {
            if (entry.IsWholeBill)
            {
                Model.AttentionNeededReasonId = null;
                Model.AttentionNeededReasonName = null;
                Model.AttentionNeededReasonDescription = null;
                TagAttention.ClearHeaderAttention();
            }
            else
            {
                ClearLocalAttentionNeeded(entry.EntityId, entry.EntityType);
            }
        }

        RaiseAttentionEntriesCountChanged();
        _tagAttentionController.NotifyModelChanged(EventMessageTypes.USER_SAVED_VENDORCREDIT_MODEL, Model);
    }

    /// <summary>
    /// The linked landed cost panel returns the links that are left; a shorter list means a link
    /// was removed.
    /// </summary>
    private void SourceOrderLandedCostLinkedDetailedPanelViewModel_Saved(object? sender, EventArgs e)
    {
        if (ViewParams.HasValue<IList<LandedCostOrderLinkedDocumentModel>>("OutputParameter"))
        {
            var result = ViewParams.Get<IList<LandedCostOrderLinkedDocumentModel>>("OutputParameter");

            if (Model.LandedOrderLinkedToDocuments?.Count > result.Count)
            {
                HasUnlinkedLandedCost = true;
            }

            Model.LandedOrderLinkedToDocuments = result;
            RaisePropertyChanged(() => LandedOrderLinkedToDocuments);
        }
    }

    /// <summary>
    /// On the first save of a new credit the tag dialog is offered, so the credit can be tagged
    /// right away.
    /// </summary>
    private async Task ShowAssignTagDialogOnFirstSave(bool isNewOrder)
    {
        if (!isNewOrder || Model?.Id is null || TagAttention.HasTag)
        {
            return;
        }

        ViewParams["Id"] = null;
        ViewParams["InputParameter"] = BusinessObjectType.VendorCredit;
        var tagsResult = _navigationExplorer.ShowDocumentTagEditDialog();
        if (tagsResult.Result is true && tagsResult.GetOutputResult<OMS.Models.Shared.Dictionaries.DocumentTag.DocumentTagDto>() is { } tag)
        {
            TagAttention.SelectedTag = tag;
        }

        await Task.CompletedTask;
    }

    /// <summary>
    /// Asks whether the landed cost of this credit should be distributed now; Yes opens the landed
    /// cost screen for it, No closes the window.
    /// </summary>
    private void AskToOpenLandedCost(BaseChildControl window, string message)
    {
        if (_messageDialog.Show(message, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
        {
            ViewParams["InputParameter"] = new LandedCostInputParameter
            {
                SourceOrders = new List<NameDto>
                {
                    new NameDto { Id = Model.Id, Name = Number, BusinessObjectType = BusinessObjectType.VendorCredit }
                }
            };
            _navigationExplorer.ShowLandedCost();
            return;
        }

        _navigationExplorer.CloseWindow(window);
    }
}
