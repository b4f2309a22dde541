using Microsoft.VisualStudio.Threading;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Models.Shared.Item.SellingItem;
using MireDex.Client.Commands;
using OMS.Domain.Models.CustomerCredit;
using OMS.Models.Shared.CustomerCredit;
using OMS.Models.Shared.CustomerCredit.InvoiceReturn;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.Shared.Common;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.CustomerCredit.Edit.AddFromInvoice.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;

namespace OMS.ViewModels.CustomerCredit.Edit.AddFromInvoice;

/// <summary>
/// Nested detailed panel used to search and stage shipped-but-not-credited invoice items into the
/// customer credit return shell.
/// </summary>
public partial class AddFromInvoiceDetailedPanelViewModel : DetailedPanelViewModel<AddFromInvoiceDetailedPanelInputModel>
{
    private readonly CustomerCreditService _customerCreditService;
    private readonly IInvoiceReturnRestrictionHelper _invoiceReturnRestrictionHelper;
    private readonly ItemService _itemService;

    /// <summary>
    /// Held weakly so this panel does not keep the parent credit editor alive; ParentViewModel
    /// returns null once the parent is collected.
    /// </summary>
    private WeakReferenceEx<BaseViewModel> _parentViewModel;
    private long? _customerCreditId;
    private long? _customerId;
    private CustomerCreditItemViewModel _linkTarget;
    private long? _preselectInvoiceItemId;
    private bool _showItemsStep;
    private string _invoiceSearchQuery;
    private string _errorMessage;
    private ObservableRangeCollection<InvoiceReturnCandidateItemViewModel> _invoices;
    private InvoiceReturnCandidateItemViewModel _selectedInvoice;
    private ObservableRangeCollection<ReturnableInvoiceItemViewModel> _items;

    /// <summary>
    /// Initializes the nested import panel with services required to search invoices, load
    /// returnable items, and stage selections back into the parent credit view model.
    /// </summary>
    public AddFromInvoiceDetailedPanelViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        CustomerCreditService customerCreditService,
        IInvoiceReturnRestrictionHelper invoiceReturnRestrictionHelper,
        ItemService itemService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _customerCreditService = customerCreditService;
        _invoiceReturnRestrictionHelper = invoiceReturnRestrictionHelper;
        _itemService = itemService;
    }

    /// <summary>
    /// Gets async command used to search the customer's invoices by the current search query.
    /// </summary>
    public SimpleAsyncDelegateCommand SearchInvoicesCommand
    {
        get
        {
            return GetAsyncCommand<SimpleAsyncDelegateCommand>(() => SearchInvoicesCommand, SearchInvoices);
        }
    }

    /// <summary>
    /// Gets command that loads the returnable lines of a selectable invoice picked in the list.
    /// </summary>
    public AsyncDelegateCommand<InvoiceReturnCandidateItemViewModel> SelectInvoiceCommand =>
        GetAsyncCommand(() => SelectInvoiceCommand, SelectInvoiceFromSearch, x => x != null && x.IsSelectable);

    /// <summary>
    /// Gets command that returns the panel from the selected-items step to the invoice list step.
    /// </summary>
    public DelegateCommand BackToInvoiceListCommand
    {
        get
        {
            return GetCommand<DelegateCommand>(() => BackToInvoiceListCommand, BackToInvoiceList);
        }
    }

    /// <summary>
    /// Gets or sets the parent detailed-panel view model used to access the current credit state and
    /// close the overlay after staged selections are applied.
    /// </summary>
    public BaseViewModel ParentViewModel
    {
        get
        {
            return _parentViewModel?.Target;
        }
        set
        {
            _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
        }
    }

    /// <summary>
    /// Gets whether the invoice-item step is visible. The first step shows invoice headers and the
    /// second step shows returnable lines for the selected invoice.
    /// </summary>
    public bool ShowItemsStep
    {
        get
        {
            return _showItemsStep;
        }
        private set
        {
            RaiseAndSetIfChanged(ref _showItemsStep, value, () => ShowItemsStep);
            // HasUnsavedSelections is computed from Items, so it is re-raised whenever the step
            // changes.
            RaisePropertyChanged(() => HasUnsavedSelections);
        }
    }

    /// <summary>
    /// Gets the user-entered invoice search text shown in the first step.
    /// </summary>
    public string InvoiceSearchQuery
    {
        get
        {
            return _invoiceSearchQuery;
        }
        set
        {
            RaiseAndSetIfChanged(ref _invoiceSearchQuery, value, () => InvoiceSearchQuery);
        }
    }

    /// <summary>
    /// Gets the inline panel error shown locally instead of a modal warning popup for non-blocking
    /// import issues.
    /// </summary>
    public string ErrorMessage
    {
        get
        {
            return _errorMessage;
        }
        set
        {
            RaiseAndSetIfChanged(ref _errorMessage, value, () => ErrorMessage);
            // HasErrorMessage is derived from ErrorMessage and has no setter of its own, so it
            // must be re-raised here.
            RaisePropertyChanged(() => HasErrorMessage);
        }
    }

    /// <summary>
    /// Gets whether the panel currently has an import error to display inline.
    /// </summary>
    public bool HasErrorMessage
    {
        get
        {
            return !string.IsNullOrEmpty(ErrorMessage);
        }
    }

    /// <summary>
    /// Gets whether the panel was opened from a "Link to credit" target row.
    /// </summary>
    public bool HasLinkTarget
    {
        get
        {
            return _linkTarget != null;
        }
    }

    /// <summary>
    /// Gets the label of the Save button, which differs in link mode.
    /// </summary>
    public string SaveButtonLabel
    {
        get
        {
            if (!HasLinkTarget)
            {
                return Resources.Dictionary.l_addSelectedItems;
            }
            return Resources.Dictionary.l_linkToThisInvoice;
        }
    }

    /// <summary>
    /// Gets whether the link-mode context can show invoice information. This stays false until
    /// the user has actually chosen an invoice, so the cue does not appear while still choosing.
    /// </summary>
    public bool HasLinkTargetContextMessage
    {
        get
        {
            // Both conditions are needed: while the user is still choosing, SelectedInvoice is
            // null and the cue stays hidden even in link mode.
            return HasLinkTarget && SelectedInvoice != null;
        }
    }

    /// <summary>
    /// Gets the name of the credit item being linked. Used to build the in-panel link-mode cue.
    /// </summary>
    public string LinkTargetItemName
    {
        get
        {
            return _linkTarget?.SelectedItem?.Name;
        }
    }

    /// <summary>
    /// Gets the quantity of the credit item being linked. Used to build the in-panel link-mode cue.
    /// </summary>
    public decimal? LinkTargetQty
    {
        get
        {
            return _linkTarget?.Qty;
        }
    }

    /// <summary>
    /// Gets the number of the selected invoice shown in the link-mode cue.
    /// </summary>
    public string LinkTargetInvoiceNumber
    {
        get
        {
            return SelectedInvoice?.Number;
        }
    }

    /// <summary>
    /// Gets the loaded invoice candidates shown in the first step of the panel.
    /// </summary>
    public ObservableRangeCollection<InvoiceReturnCandidateItemViewModel> Invoices
    {
        get
        {
            return _invoices;
        }
        private set
        {
            RaiseAndSetIfChanged(ref _invoices, value, () => Invoices);
        }
    }

    /// <summary>
    /// Gets the currently selected invoice whose shipped-but-not-credited items are loaded into the
    /// second step of the panel.
    /// </summary>
    public InvoiceReturnCandidateItemViewModel SelectedInvoice
    {
        get
        {
            return _selectedInvoice;
        }
        set
        {
            // Comparing first stops a binding echo of the current value from loading the same
            // invoice again.
            if (_selectedInvoice == value)
            {
                return;
            }
            // A selectable invoice goes through the command, which loads its items and sets the
            // backing field itself; anything else, including null, is only stored and shown
            // without loading.
            if (value != null && value.IsSelectable)
            {
                SelectInvoiceCommand.Execute(value);
            }
            else
            {
                RaiseAndSetIfChanged(ref _selectedInvoice, value, () => SelectedInvoice);
            }
        }
    }

    /// <summary>
    /// Gets the loaded returnable invoice-item rows shown in the second step of the panel.
    /// </summary>
    public ObservableRangeCollection<ReturnableInvoiceItemViewModel> Items
    {
        get
        {
            return _items;
        }
        private set
        {
            RaiseAndSetIfChanged(ref _items, value, () => Items);
        }
    }

    /// <summary>
    /// Gets whether the currently loaded invoice item list contains unsaved staged selections.
    /// </summary>
    public bool HasUnsavedSelections
    {
        get
        {
            return Items != null && Items.Any(x => x.Selected);
        }
    }

    /// <summary>
    /// Sets (or clears) the credit item this import panel is being opened to link.
    /// </summary>
    public void SetLinkTarget(CustomerCreditItemViewModel target)
    {
        // Setting the same target again raises nothing.
        if (_linkTarget == target)
        {
            return;
        }

        // Every property that reads _linkTarget is re-raised here; add any new one to this list.
        _linkTarget = target;
        RaisePropertyChanged(() => HasLinkTarget);
        RaisePropertyChanged(() => SaveButtonLabel);
        RaisePropertyChanged(() => HasLinkTargetContextMessage);
        RaisePropertyChanged(() => LinkTargetItemName);
        RaisePropertyChanged(() => LinkTargetQty);
    }

    /// <summary>
    /// Opens the import panel directly on the items step for a specific invoice — the same
    /// loaded list you'd get by searching that invoice, but with the widget's own invoice
    /// search/lookup step bypassed.
    /// </summary>
    public async Task<bool> ShowForInvoiceAsync(long? customerCreditId, long? customerId, long invoiceId,
        string invoiceNumber, long? preselectInvoiceItemId = null)
    {
        _customerCreditId = customerCreditId;
        _customerId = customerId;
        _preselectInvoiceItemId = preselectInvoiceItemId;
        // The state is reset before searching so that a failed lookup never leaves items or a
        // selection from an earlier invoice on screen.
        ShowItemsStep = false;
        ErrorMessage = null;
        InvoiceSearchQuery = invoiceNumber;
        Invoices = new ObservableRangeCollection<InvoiceReturnCandidateItemViewModel>();
        Items = new ObservableRangeCollection<ReturnableInvoiceItemViewModel>();
        SelectedInvoice = null;
        IsVisiblePanel = true;

        // SearchInvoices applies the selection restrictions, so the IsSelectable check below sees
        // the helper's decision for this invoice.
        await SearchInvoices();

        var invoice = Invoices.FirstOrDefault(x => x.InvoiceId == invoiceId);

        // Not found means the search, filtered by invoiceNumber or by the link target's invoice
        // number, did not return this invoiceId.
        if (invoice == null)
        {
            ErrorMessage = Resources.Dictionary.v_invoiceCannotBeReturnedAgainst;
            return false;
        }

        if (!invoice.IsSelectable)
        {
            ErrorMessage = invoice.DisabledReason;
            return false;
        }

        // Calls SelectInvoice directly rather than SelectInvoiceFromSearch so that
        // _preselectInvoiceItemId is kept for the preselection step.
        return await SelectInvoice(invoice);
    }

    /// <summary>
    /// async void, as required by the override; an exception thrown by SearchInvoices is not
    /// observed by the caller.
    /// </summary>
    protected override async void InitData(AddFromInvoiceDetailedPanelInputModel param)
    {
        _customerCreditId = param.CustomerCreditId;
        _customerId = param.CustomerId;
        // A preselection only applies when the panel is opened through ShowForInvoiceAsync.
        _preselectInvoiceItemId = null;
        ShowItemsStep = false;
        ErrorMessage = null;
        InvoiceSearchQuery = param.InitialSearchTerm;
        Invoices = new ObservableRangeCollection<InvoiceReturnCandidateItemViewModel>();
        Items = new ObservableRangeCollection<ReturnableInvoiceItemViewModel>();
        SelectedInvoice = null;
        await SearchInvoices();
    }

    protected override void ClearDataInternal()
    {
        Invoices?.Clear();
        Items?.Clear();
        SelectedInvoice = null;
        ShowItemsStep = false;
        ErrorMessage = null;
    }

    protected override bool CanSave()
    {
        // Saving is possible only on the items step, with at least one selected row, and only when
        // every selected row has a valid quantity.
        if (!ShowItemsStep)
        {
            return false;
        }

        var selectedItems = Items?.Where(x => x.Selected).ToList();
        if (selectedItems != null && selectedItems.Count > 0 && selectedItems.All(x => x.IsValidQty))
        {
            return base.CanSave();
        }

        return false;
    }

    /// <summary>
    /// Searches invoices for the current CC customer and maps them into local candidate row
    /// view models used by the first step.
    /// Link mode (HasLinkTarget) searches by the target row's invoice number instead of the
    /// typed search text.
    /// </summary>
    private async Task SearchInvoices()
    {
        // In link mode a non-empty invoice number on the target row takes priority over the typed
        // text; if it is empty, the typed text is used.
        var invoiceTerm = HasLinkTarget && !string.IsNullOrEmpty(_linkTarget?.SourceInvoiceNumber)
            ? _linkTarget.SourceInvoiceNumber
            : InvoiceSearchQuery;

        var result = await _customerCreditService.SearchInvoicesForReturn(new SearchInvoicesForReturnCommandModel
        {
            CustomerCreditId = _customerCreditId,
            CustomerId = _customerId,
            SearchTerm = invoiceTerm
        });

        // A null result or a null list gives an empty collection, so Invoices is never null after
        // a search.
        Invoices = new ObservableRangeCollection<InvoiceReturnCandidateItemViewModel>(result?.Invoices?.Select(x => new InvoiceReturnCandidateItemViewModel
        {
            Model = x
        }) ?? System.Linq.Enumerable.Empty<InvoiceReturnCandidateItemViewModel>());

        ApplySelectionRestrictions();
        Messenger.Send(EventMessageTypes.SearchComplete);
    }

    private void ApplySelectionRestrictions()
    {
        foreach (var invoice in Invoices)
        {
            var decision = _invoiceReturnRestrictionHelper.Decide(invoice.Model);
            invoice.IsSelectable = decision.IsSelectable;
            invoice.DisabledReason = decision.DisabledReason;
        }

        // Selectability can change without the command's parameter changing, so CanExecute must be
        // raised again.
        SelectInvoiceCommand.RaiseCanExecuteChanged();
    }

    private Task<bool> SelectInvoiceFromSearch(InvoiceReturnCandidateItemViewModel invoice)
    {
        // A pick made from the search list clears any preselected line left from a direct open.
        _preselectInvoiceItemId = null;

        return SelectInvoice(invoice);
    }

    private async Task<bool> SelectInvoice(InvoiceReturnCandidateItemViewModel invoice)
    {
        if (invoice == null || !invoice.IsSelectable)
        {
            // For a null invoice this clears ErrorMessage instead of setting it.
            ErrorMessage = invoice?.DisabledReason;
            return false;
        }

        var result = await _customerCreditService.LoadReturnableInvoiceItems(new LoadReturnableInvoiceItemsCommandModel
        {
            CustomerCreditId = _customerCreditId,
            CustomerId = _customerId,
            InvoiceId = invoice.InvoiceId
        });

        ReturnableInvoiceItemViewModel linkTargetSelection = null;
        ErrorMessage = null;
        // This must run before mapping, because it rewrites the DTO quantities that the row view
        // models wrap.
        MergeStagedCreditLines(result.Items);
        var mapped = result.Items.Select(x => new ReturnableInvoiceItemViewModel
        {
            Model = x,
            ParentViewModel = this
        });

        Items = new ObservableRangeCollection<ReturnableInvoiceItemViewModel>(mapped);

        // An explicit preselected invoice item takes priority; otherwise, in link mode, the first
        // line carrying the target's item is chosen.
        if (_preselectInvoiceItemId is long preselectInvoiceItemId)
        {
            linkTargetSelection = Items.FirstOrDefault(x => !x.IsGroupHeader && x.InvoiceItemId == preselectInvoiceItemId);
        }
        else if (HasLinkTarget && _linkTarget.SelectedItem?.Id is long targetItemId)
        {
            linkTargetSelection = Items.FirstOrDefault(x => !x.IsGroupHeader && x.ItemId == targetItemId);
        }

        // The backing field is written directly because the SelectedInvoice setter would execute
        // SelectInvoiceCommand again.
        _selectedInvoice = invoice;
        RaisePropertyChanged(() => SelectedInvoice);
        // Set after Items is replaced so that HasUnsavedSelections, raised by this setter,
        // reflects the new list.
        ShowItemsStep = true;

        if (linkTargetSelection != null)
        {
            // The row is marked Selected before its quantity is set.
            linkTargetSelection.Selected = true;
            linkTargetSelection.ReturnQty = ClampLinkTargetQty(linkTargetSelection);
        }

        return true;
    }

    private void MergeStagedCreditLines(IList<ReturnableInvoiceItemDto> items)
    {
        var customerCreditViewModel = ParentViewModel as CustomerCreditViewModel;
        if (customerCreditViewModel?.OrderItems == null || items == null)
        {
            return;
        }

        foreach (var dto in items)
        {
            ApplyStagedQty(dto, customerCreditViewModel);
            if (dto.ChildItems != null)
            {
                foreach (var child in dto.ChildItems)
                {
                    ApplyStagedQty(child, customerCreditViewModel);
                }
            }
        }
    }

    private void ApplyStagedQty(ReturnableInvoiceItemDto dto, CustomerCreditViewModel customerCreditViewModel)
    {
        // Sums the quantities of this invoice line that are already staged on the open credit
        // (non-empty rows only), so the server figures count unsaved edits too.
        var stagedQty = customerCreditViewModel.OrderItems
            .Where(x => !x.IsEmptyItem && x.Model?.InvoiceItemId == dto.InvoiceItemId)
            .Sum(x => x.Qty ?? decimal.Zero);

        if (stagedQty == dto.CurrentCreditQty)
        {
            return;
        }

        // Example: shipped 10, previously returned 6 of which 2 are on this credit, staged now 5:
        // other credits hold 4, so available is 10 - 4 - 5 = 1.
        var returnedQtyFromOtherCredits = dto.PreviouslyReturnedQty - dto.CurrentCreditQty;
        dto.CurrentCreditQty = stagedQty;
        dto.AvailableQty = dto.ShippedQty - returnedQtyFromOtherCredits - stagedQty;
        // This only ever disables a line; a line the server marked unselectable is not re-enabled
        // here.
        if (dto.AvailableQty <= decimal.Zero && dto.Selectable)
        {
            dto.Selectable = false;
            dto.NotSelectableReason = Resources.Dictionary.l_alreadyAddedToThisCredit;
        }
    }

    /// <summary>
    /// Selects, with its clamped return quantity, the line the panel was opened for: the
    /// preselected invoice line or, in link mode, the first line of the target's item.
    /// </summary>
    public void PreselectLineForTarget()
    {
        ReturnableInvoiceItemViewModel row = null;
        if (_preselectInvoiceItemId is long preselectInvoiceItemId)
        {
            row = Items?.FirstOrDefault(x => !x.IsGroupHeader && x.InvoiceItemId == preselectInvoiceItemId);
        }
        else if (HasLinkTarget && _linkTarget.SelectedItem?.Id is long targetItemId)
        {
            row = Items?.FirstOrDefault(x => !x.IsGroupHeader && x.ItemId == targetItemId);
        }

        if (row == null || row.Selected)
        {
            return;
        }

        row.Selected = true;
        row.ReturnQty = ClampLinkTargetQty(row);
    }

    private decimal ClampLinkTargetQty(ReturnableInvoiceItemViewModel item)
    {
        if (item is null)
        {
            return decimal.One;
        }

        // Example: available 3, requested 5 gives 3; available 3, requested 0 gives min(3, 1) = 1.
        return Math.Min(
            item.AvailableQty,
            item.RequestedReturnQty is decimal fallbackQty && fallbackQty > decimal.Zero ? fallbackQty : decimal.One);
    }

    private void BackToInvoiceList()
    {
        ShowItemsStep = false;
        ErrorMessage = null;
    }

    /// <summary>
    /// Sends selected invoice-item rows back to the shell as staged credit rows, or links the
    /// selected row to the link target.
    /// </summary>
    protected override async Task Save()
    {
        // Checks the weak-reference wrapper, not its target, so a collected parent gets past this
        // check.
        if (_parentViewModel == null)
        {
            return;
        }

        var selectedRows = Items?.Where(x => x.Selected).ToList();
        if (selectedRows == null || selectedRows.Count == 0)
        {
            // With nothing selected, Save only closes the panel and reports success.
            ClosePanel();
            Messenger.Send(EventMessageTypes.SuccessfullySaved);
            return;
        }

        // Link mode: the one pick that was staged is the one we're linking.
        var linkTargetSelection = HasLinkTarget
            ? selectedRows.FirstOrDefault(x => !x.IsGroupHeader && x.ItemId == _linkTarget.SelectedItem.Id)
            : null;

        // In link mode, if no selected row carries the target's item, the code falls through to
        // the normal staging path.
        if (linkTargetSelection != null)
        {
            var linked = await LinkTargetItem(_linkTarget, linkTargetSelection);
            // If the link fails, the panel stays open and the parent is left unchanged.
            if (!linked)
            {
                return;
            }

            if (ParentViewModel is CustomerCreditViewModel customerCreditViewModel)
            {
                // The linked target row stays on the credit with its link; only the link target is
                // released after a successful link.
                customerCreditViewModel.ClearSalesHistoryLinkTarget();
            }

            ClosePanel();
            Messenger.Send(EventMessageTypes.SuccessfullySaved);
            Messenger.Send(EventMessageTypes.RepurchasePolicyEvaluationNeeded);
            return;
        }

        var result = await _customerCreditService.AddItemsFromInvoice(new AddInvoiceItemsToCustomerCreditCommandModel
        {
            CustomerCreditId = _customerCreditId,
            CustomerId = _customerId,
            InvoiceId = SelectedInvoice?.InvoiceId ?? 0,
            Selections = selectedRows.Select(x => new InvoiceItemReturnSelectionModel
            {
                InvoiceItemId = x.InvoiceItemId,
                Qty = x.ReturnQty ?? decimal.Zero
            }).ToList()
        });

        if (result?.Items == null)
        {
            return;
        }

        // Flattens each result with its children, parents first.
        var stagedReturnItems = result.Items.SelectMany(x =>
            new[] { x }.Concat(x.ChildItems ?? new List<InvoiceReturnItemToAddDto>())).ToList();
        // The selling items of every staged row are loaded in one call, for the credit and its
        // customer.
        var itemIds = stagedReturnItems.Where(x => x.ItemId.HasValue).Select(x => x.ItemId.Value).Distinct().ToList();
        var items = itemIds.Count > 0
            ? await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
            {
                Ids = itemIds,
                UomType = UnitOfMeasureBusinessObjectType.CustomerCredit,
                CustomerId = _customerId
            })
            : new List<SellingItemModel>();

        // Row insertion is not awaited, so the panel closes and success is sent before the rows
        // appear in the parent.
        OnInvoiceReturnRowsAdded(result.Items, items).Forget();
        ClosePanel();
        Messenger.Send(EventMessageTypes.SuccessfullySaved);
        Messenger.Send(EventMessageTypes.RepurchasePolicyEvaluationNeeded);
    }

    /// <summary>
    /// Adds the staged invoice lines to the parent credit and completes its return flow.
    /// </summary>
    private async Task OnInvoiceReturnRowsAdded(IList<InvoiceReturnItemToAddDto> items, IList<SellingItemModel> sellingItems)
    {
        if (ParentViewModel is not CustomerCreditViewModel customerCreditViewModel)
        {
            return;
        }

        var added = await customerCreditViewModel.AddFromInvoice(items, sellingItems);
        customerCreditViewModel.CompleteInvoiceReturnFlow(added.FirstOrDefault(), Resources.Dictionary.l_savedSuccessfully);
    }

    /// <summary>
    /// Applies a link-mode pick: link the existing target line to its invoice line, then move
    /// the invoice line's Credit to the target item.
    /// </summary>
    private async Task<bool> LinkTargetItem(CustomerCreditItemViewModel targetItem, ReturnableInvoiceItemViewModel selection)
    {
        // A single unit of the selected line is requested as a new item, used only to learn the
        // resolved item and its prefilled quantity and price.
        var uomResult = await _customerCreditService.AddItemsFromInvoice(new AddInvoiceItemsToCustomerCreditCommandModel
        {
            CustomerCreditId = _customerCreditId,
            CustomerId = _customerId,
            InvoiceId = SelectedInvoice?.InvoiceId ?? 0,
            Selections = new List<InvoiceItemReturnSelectionModel>
            {
                new InvoiceItemReturnSelectionModel
                {
                    InvoiceItemId = selection.InvoiceItemId,
                    Qty = decimal.One
                }
            }
        });

        var linkedDto = uomResult?.Items?
            .SelectMany(x => new[] { x }.Concat(x.ChildItems ?? new List<InvoiceReturnItemToAddDto>()))
            .FirstOrDefault(x => x.ItemId.HasValue);

        // Without a resolved item nothing is linked, and the caller keeps the panel open.
        if (linkedDto == null)
        {
            return false;
        }

        var item = (await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
        {
            Ids = new List<long> { linkedDto.ItemId.Value },
            UomType = UnitOfMeasureBusinessObjectType.CustomerCredit,
            CustomerId = _customerId
        }))?.FirstOrDefault();

        var linkResult = await _customerCreditService.LinkInvoiceItemToCustomerCreditItem(new LinkInvoiceItemToCustomerCreditItemCommandModel
        {
            CustomerCreditItemId = _linkTarget.Model.Id.GetValueOrDefault(),
            InvoiceItemId = selection.InvoiceItemId,
            Qty = linkedDto.Qty
        });

        // The server names the invoice line it linked; without it the row keeps the selection's.
        targetItem.ApplyLinkedInvoiceItemId(linkResult?.UpdatedItem?.InvoiceItemId ?? selection.InvoiceItemId);
        targetItem.ApplyLinkedCreditInvoiceItemRefs(linkResult?.UpdatedItem?.SourceInvoiceId ?? linkedDto.SourceInvoiceId,
            linkResult?.UpdatedItem?.SourceInvoiceNumber ?? linkedDto.SourceInvoiceNumber);

        if (item is SellingItemModel)
        {
            await targetItem.ShowSelectedSellingItemCostWarning(item);
        }

        var reassigned = linkedDto.Qty;
        var alreadyOnTarget = targetItem.Qty.GetValueOrDefault(decimal.Zero);

        // The target's quantity becomes its own quantity plus the reassigned credit, for example 2
        // + 3 = 5; the invoice line's rate comes with it.
        await targetItem.ApplyRehomedInvoiceLineCredit(
            item,
            alreadyOnTarget + reassigned,
            linkedDto.Rate);

        return true;
    }
}
