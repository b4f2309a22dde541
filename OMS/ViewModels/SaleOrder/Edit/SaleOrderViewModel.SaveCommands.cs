/*
 * Defines the sale order editor's commands and two of its private handlers. Each command property
 * is built through GetCommand or GetAsyncCommand, which is passed the property's own expression,
 * the handler and, for most commands, a CanExecute check. Most save-type commands hand a concrete
 * save delegate and the calling control to one of _saleOrderSaveManager's validation wrappers.
 * Their CanExecute comes from the manager's matching check that runs without validation. Several
 * processing commands also go through RunProcessWithRelatedOrderCheck, which receives the whole
 * validated save as a delegate. VoidExpense turns checked expense lines into action requests for
 * the actions panel, and OpenChannelInfo opens the channel panel for a single line.
 */
using MireDex.Client.Commands;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.SaleOrders;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.SaleOrder.Base;
using OMS.Domain.Models.Item;
using OMS.Shared.Common.Enums.ActionsManager;

namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>, ISaleOrderViewModel
{
    public DelegateCommand OpenPrintConfigurationCommand => GetCommand(() => OpenPrintConfigurationCommand, OpenPrintConfiguration);

    /// <summary>
    /// The action comes from the linked-orders manager, but it runs inside the quote validation
    /// wrapper and uses the quote CanExecute check, so it is enabled exactly when quote saves are.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> CreateSaleOrderCommand => GetAsyncCommand(() => CreateSaleOrderCommand,
        x => _saleOrderSaveManager.SaveQuoteAfterValidation(_saleOrderCreateLinkedOrdersManager.CreateSaleOrder, x),
        _saleOrderSaveManager.CanSaveQuoteWithoutValidation);

    /// <summary>
    /// Both the handler and its CanExecute come from the linked-orders manager, and no save-manager
    /// validation wrapper is involved.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> CreateInvoiceCommand => GetAsyncCommand(() => CreateInvoiceCommand,
        _saleOrderCreateLinkedOrdersManager.CreateInvoice, _saleOrderCreateLinkedOrdersManager.CanCreateInvoice);

    public AsyncDelegateCommand<BaseChildControl> SaveQuoteCommand => GetAsyncCommand(() => SaveQuoteCommand,
        x => _saleOrderSaveManager.SaveQuoteAfterValidation(_saleOrderSaveManager.SaveQuote, x),
        _saleOrderSaveManager.CanSaveQuoteWithoutValidation);

    /// <summary>
    /// Ordinary save uses the save-and-close CanExecute check but runs Save directly, not
    /// through SaveAndCloseAfterValidation.
    /// </summary>
    public override AsyncDelegateCommand<BaseChildControl> SaveCommand => GetAsyncCommand(() => SaveCommand, x => Save(x),
        _saleOrderSaveManager.CanSaveAndCloseWithoutValidate);

    /// <summary>
    /// This is the only quote command here that passes an extra true argument to
    /// SaveQuoteAfterValidation.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> SaveRequestCommand => GetAsyncCommand(() => SaveRequestCommand,
        x => _saleOrderSaveManager.SaveQuoteAfterValidation(_saleOrderSaveManager.SaveRequest, x, true),
        _saleOrderSaveManager.CanSaveQuoteWithoutValidation);

    /// <summary>
    /// The validated save is passed as the lambda w to RunProcessWithRelatedOrderCheck together
    /// with the control x, so that method decides when the save is invoked.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> SaveReadyToProcessCommand => GetAsyncCommand(() => SaveReadyToProcessCommand,
        x => RunProcessWithRelatedOrderCheck(w => _saleOrderSaveManager.SaveQuoteAfterValidation(_saleOrderSaveManager.SaveReadyToProcess, w), x),
        _saleOrderSaveManager.CanSaveQuoteWithoutValidation);

    public AsyncDelegateCommand<BaseChildControl> SaveAsDraftCommand => GetAsyncCommand(() => SaveAsDraftCommand,
        x => _saleOrderSaveManager.SaveQuoteAfterValidation(_saleOrderSaveManager.SaveAsDraft, x),
        _saleOrderSaveManager.CanSaveQuoteWithoutValidation);

    public AsyncDelegateCommand<BaseChildControl> QuickSaveOrderCommand => GetAsyncCommand(() => QuickSaveOrderCommand,
        x => _saleOrderSaveManager.QuickSaveAfterValidation(x),
        _saleOrderSaveManager.CanQuickSaveWithoutValidation);

    /// <summary>
    /// This uses the draft manager's SaveOnHold under the quote wrapper and quote CanExecute.
    /// SaveOnHoldCommand below uses the save manager's SaveOnHold under the save-and-close wrapper
    /// instead.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> SaveDraftOnHoldCommand => GetAsyncCommand(() => SaveDraftOnHoldCommand,
        x => _saleOrderSaveManager.SaveQuoteAfterValidation(_saleOrderSaveDraftManager.SaveOnHold, x),
        _saleOrderSaveManager.CanSaveQuoteWithoutValidation);

    public AsyncDelegateCommand<BaseChildControl> SaveOnHoldCommand => GetAsyncCommand(() => SaveOnHoldCommand,
        x => _saleOrderSaveManager.SaveAndCloseAfterValidation(_saleOrderSaveManager.SaveOnHold, x),
        _saleOrderSaveManager.CanSaveAndCloseWithoutValidate);

    /// <summary>
    /// SaveAndClose and the two Process commands after it all go through
    /// RunProcessWithRelatedOrderCheck before save-and-close validation.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> SaveAndCloseCommand => GetAsyncCommand(() => SaveAndCloseCommand,
        x => RunProcessWithRelatedOrderCheck(w => _saleOrderSaveManager.SaveAndCloseAfterValidation(_saleOrderSaveManager.SaveAndClose, w), x),
        _saleOrderSaveManager.CanSaveAndCloseWithoutValidate);

    public AsyncDelegateCommand<BaseChildControl> SaveAndCloseAndCreatePickOrderCommand => GetAsyncCommand(() => SaveAndCloseAndCreatePickOrderCommand,
        x => RunProcessWithRelatedOrderCheck(w => _saleOrderSaveManager.SaveAndCloseAfterValidation(_saleOrderSaveManager.SaveAndCloseAndCreatePickOrder, w), x),
        _saleOrderSaveManager.CanSaveAndCloseWithoutValidate);

    public AsyncDelegateCommand<BaseChildControl> ProcessAndNotReserveCommand => GetAsyncCommand(() => ProcessAndNotReserveCommand,
        x => RunProcessWithRelatedOrderCheck(w => _saleOrderSaveManager.SaveAndCloseAfterValidation(_saleOrderSaveManager.ProcessAndNotReserve, w), x),
        _saleOrderSaveManager.CanSaveAndCloseWithoutValidate);

    public AsyncDelegateCommand<BaseChildControl> ProcessAndBackorderCommand => GetAsyncCommand(() => ProcessAndBackorderCommand,
        x => RunProcessWithRelatedOrderCheck(w => _saleOrderSaveManager.SaveAndCloseAfterValidation(_saleOrderSaveManager.ProcessAndBackorderCommand, w), x),
        _saleOrderSaveManager.CanSaveAndCloseWithoutValidate);

    /// <summary>
    /// SaveAndNotReserved, SaveAndBackOrder and SaveAndCreatePickOrder are this view model's own
    /// methods, not manager methods. Unlike the Process commands above, these three are not wrapped
    /// in the related-order check.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> SaveAndNotReservedCommand => GetAsyncCommand(() => SaveAndNotReservedCommand,
        x => _saleOrderSaveManager.SaveAndCloseAfterValidation(SaveAndNotReserved, x),
        _saleOrderSaveManager.CanSaveAndCloseWithoutValidate);

    public AsyncDelegateCommand<BaseChildControl> SaveAndBackOrderCommand => GetAsyncCommand(() => SaveAndBackOrderCommand,
        x => _saleOrderSaveManager.SaveAndCloseAfterValidation(SaveAndBackOrder, x),
        _saleOrderSaveManager.CanSaveAndCloseWithoutValidate);

    public AsyncDelegateCommand<BaseChildControl> SaveAndCreatePickOrderCommand => GetAsyncCommand(() => SaveAndCreatePickOrderCommand,
        x => _saleOrderSaveManager.SaveAndCloseAfterValidation(SaveAndCreatePickOrder, x),
        _saleOrderSaveManager.CanSaveAndCloseWithoutValidate);

    /// <summary>
    /// ShipAndInvoice is bound directly, with no validation wrapper, even though its CanExecute is
    /// the save-and-close check.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> ShipAndInvoiceCommand => GetAsyncCommand(() => ShipAndInvoiceCommand,
        ShipAndInvoice, _saleOrderSaveManager.CanSaveAndCloseWithoutValidate);

    /// <summary>
    /// No CanExecute check is supplied, so availability is not gated here.
    /// </summary>
    public SimpleAsyncDelegateCommand ReopenEstimateCommand => GetAsyncCommand(() => ReopenEstimateCommand, ReopenEstimate);

    /// <summary>
    /// Resetting the query to null clears the line filter through the SearchQuery setter.
    /// </summary>
    public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, () => SearchQuery = null);

    public DelegateCommand ClearExpenseFilterCommand => GetCommand(() => ClearExpenseFilterCommand, () => SearchExpenseQuery = null);

    public DelegateCommand ShowCurrencyCommand => GetCommand(() => ShowCurrencyCommand, ShowCurrency);

    public DelegateCommand DeleteExpenseCommand => GetCommand(() => DeleteExpenseCommand, DeleteExpense, CanDeleteExpense);

    public DelegateCommand VoidExpenseCommand => GetCommand(() => VoidExpenseCommand, VoidExpense, CanVoidExpense);

    public SimpleAsyncDelegateCommand ShowShipOrdersCommand => GetAsyncCommand(() => ShowShipOrdersCommand, () => ShowShipOrdersInternal());

    public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand => GetAsyncCommand(() => SearchUsersByNameCommand, SearchUsersByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchCarriersByNameCommand => GetAsyncCommand(() => SearchCarriersByNameCommand, SearchCarriersByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchShippingTypesCommand => GetAsyncCommand(() => SearchShippingTypesCommand, SearchShippingTypes);

    /// <summary>
    /// The generic overload types the command parameter as SaleOrderItemViewModel, so the bound
    /// line is passed straight to OpenChannelInfo.
    /// </summary>
    public DelegateCommand OpenChannelInfoCommand => GetCommand<DelegateCommand, SaleOrderItemViewModel>(() => OpenChannelInfoCommand, OpenChannelInfo);

    public DelegateCommand OpenNotesDialogCommand => GetCommand(() => OpenNotesDialogCommand, OpenNotesDialog);

    /// <summary>
    /// This re-raises NotesCount so that bindings read the count again after notes change.
    /// </summary>
    public DelegateCommand UpdateNotesCountCommand => GetCommand(() => UpdateNotesCountCommand, () => RaisePropertyChanged(nameof(NotesCount), false, true));

    /// <summary>
    /// Queues a void in the actions panel for each checked expense line that can be voided
    /// (the focused line when none is checked).
    /// </summary>
    private void VoidExpense()
    {
        // Placeholder empty rows are excluded even when they are checked.
        var selectedItems = Expenses.Where(x => !x.IsEmptyItem && x.Selected).ToList();

        // This falls back to the focused line only when nothing is checked. If SelectedExpense is
        // null, null == false evaluates to false, so nothing is added.
        if (selectedItems.Count == 0 && SelectedExpense?.IsEmptyItem == false)
            selectedItems.Add(SelectedExpense);

        var viewParamsList = new List<SaleOrderActionManagerInputModel>();
        // Lines that cannot be voided, or that have no Id yet, are skipped. For example, with
        // three checked lines of which one has no Id, two requests are built.
        foreach (var expense in selectedItems.Where(x => x.CanVoidItem && x.Model.Id.HasValue))
        {
            viewParamsList.Add(new SaleOrderActionManagerInputModel
            {
                SaleOrderId = Model.Id,
                SaleOrderStatus = SalesOrderStatus.Value,
                SaleOrderItemId = expense.Model.Id.Value,
                SaleOrderItemStatus = expense.Status,
                Action = ActionType.VoidOrderItem,
                ActionDisplayName = string.Format(Resources.Dictionary.t_voidSaleOrderItemActionManagerTitle, expense.SelectedItem?.Name),
            });
        }

        // The panel is shown with whatever list was built, including an empty one when no line
        // qualified.
        SaleOrderActionsManagerPanelViewModel.Show(viewParamsList);
    }

    /// <summary>
    /// Opens the channel panel on the line's item with the line's default description.
    /// </summary>
    private void OpenChannelInfo(SaleOrderItemViewModel model)
    {
        // A null parameter means there is no line to show, so the method returns without opening
        // the panel.
        if (model == null)
        {
            return;
        }

        // This takes the text of the first description flagged ShowAsDefault. The result is null
        // when Descriptions is null or when no description is flagged.
        var defaultDescription = model.Descriptions?
            .FirstOrDefault(x => x.ShowAsDefault)
            ?.Text;

        // WarehouseId stays null when the order has no warehouse set.
        ItemChannelInfoDetailedPanel.Show(new ItemChannelInfoDetailedPanelModel
        {
            Id = model.ItemId,
            WarehouseId = Warehouse?.Id,
            Description = defaultDescription
        });
    }
}
