/*
 * Prepares and submits a bill delete or update after the user confirms it. InitData takes a
 * BillActionManagerInputModel, loads company settings and the bill's connected objects, and fills
 * messages and lists through the drop-ship or non-drop-ship helper. The non-drop-ship helper sets
 * HasError on connected objects that hold shipped stock and then splits the list into
 * ConnectedObjects and BlockedObjects. CanSave allows saving only when BlockedObjects is empty.
 * Save then converts the bill to in-review, deletes it, or sends nothing, depending on the input,
 * and always stores an ActionModel in ViewParams for the caller.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.Bill;
using OMS.Models.Shared;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Orders.Bill;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Bill.Edit.ActionsManager.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Base;

namespace OMS.ViewModels.Bill.Edit.ActionsManager;
using Dictionary = OMS.Resources.Dictionary;

/// <summary>
/// Confirmation panel for deleting or updating a bill: lists linked documents, warns or blocks,
/// then sends the change with a reason.
/// </summary>
public class BillActionsManagerPanelViewModel : DetailedPanelViewModel<BillActionsManagerModel>
{
    /// <summary>
    /// _billService loads the connected objects and sends the delete and in-review requests; the
    /// settings provider supplies SupportNegativeInventory for the non-drop-ship rules.
    /// </summary>
    private readonly BillService _billService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly MessageDialog _messageDialog;
    private readonly CompanySettingsProvider _companySettingsProvider;

    public BillActionsManagerPanelViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        BillService billService,
        Messenger messenger,
        ITransactionNavigationHelper transactionNavigationHelper,
        MessageDialog messageDialog,
        CompanySettingsProvider companySettingsProvider)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _billService = billService;
        _transactionNavigationHelper = transactionNavigationHelper;
        _messageDialog = messageDialog;
        _companySettingsProvider = companySettingsProvider;
        // Both lists start as empty collections on the Model, so bindings see non-null lists
        // before InitData runs.
        ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
        BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
    }

    /// <summary>
    /// The command parameter is the row's ConnectedObjectDto, and CanOpen is evaluated for each
    /// row.
    /// </summary>
    public DelegateCommand OpenCommand => GetCommand<DelegateCommand, ConnectedObjectDto>(() => OpenCommand, Open, CanOpen);

    /// <summary>
    /// Title, IsDropShip, ActionType and the message and flag properties below write straight to
    /// Model without raising change notification, which is why InitData finishes with
    /// RaisePropertiesChanged.
    /// </summary>
    public string Title { get => Model.Title; set => Model.Title = value; }

    public bool IsDropShip { get => Model.IsDropShip; set => Model.IsDropShip = value; }

    public ActionType ActionType { get => Model.ActionType; set => Model.ActionType = value; }

    /// <summary>
    /// Only Reason goes through SetProperty, so an edit notifies and runs the 5000-character rule;
    /// the value is copied into every request Save builds.
    /// </summary>
    [StringLengthRule(5000, null, Order = 1)]
    public string Reason { get => Model.Reason; set => SetProperty(() => Reason, () => Model.Reason, Model, value); }

    public string WarningMessage { get => Model.WarningMessage; set => Model.WarningMessage = value; }

    public string ErrorMessage { get => Model.ErrorMessage; set => Model.ErrorMessage = value; }

    public bool HasLinkedCommissions { get => Model.HasLinkedCommissions; set => Model.HasLinkedCommissions = value; }

    public bool HasLinkedFreightItems { get => Model.HasLinkedFreightItems; set => Model.HasLinkedFreightItems = value; }

    public bool DeleteLinkedFreightItems { get => Model.DeleteLinkedFreightItems; set => Model.DeleteLinkedFreightItems = value; }

    /// <summary>
    /// Both lists are replaced as whole collections rather than edited in place, so a rebuilt list
    /// reaches bindings through the Model property.
    /// </summary>
    public ObservableRangeCollection<ConnectedObjectDto> ConnectedObjects { get => Model.ConnectedObjects; set => Model.ConnectedObjects = value; }

    public ObservableRangeCollection<ConnectedObjectDto> BlockedObjects { get => Model.BlockedObjects; set => Model.BlockedObjects = value; }

    /// <summary>
    /// Set only by InitData. Save and the init helpers read it without a null check, so the panel
    /// must be initialized with an input model before saving.
    /// </summary>
    public BillActionManagerInputModel InputModel { get; set; }

    protected override void ClearDataInternal()
    {
        // Resets the fields that InitData fills. Title, ActionType and InputModel are kept until
        // the next InitData overwrites them.
        ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
        BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
        Reason = null;
        WarningMessage = null;
        ErrorMessage = null;
        IsDropShip = false;
        HasLinkedFreightItems = false;
        HasLinkedCommissions = false;
        DeleteLinkedFreightItems = false;
    }

    /// <summary>
    /// Only a BillActionManagerInputModel is handled; null or any other parameter leaves the panel
    /// unchanged.
    /// </summary>
    protected override async Task InitData(object param)
    {
        if (param == null)
        {
            return;
        }

        if (param is BillActionManagerInputModel inputModel)
        {
            // The lists and the reason are cleared before loading, so entries from an earlier bill
            // are not shown while the service calls run.
            InputModel = inputModel;
            ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
            BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
            Reason = null;


            Title = inputModel.Title;
            IsDropShip = inputModel.IsDropShip;
            ActionType = inputModel.ActionType;

            ConnectedObjects = [];

            // The busy state covers both loads; if either call throws, Wait(false) is not reached.
            Wait(true);

            // Settings are read only by the non-drop-ship branch, for SupportNegativeInventory,
            // but they are loaded on every call.
            CompanySettingsDto settings = await _companySettingsProvider.Get();
            IList<ConnectedObjectDto> connectedObjects = await _billService.LoadConnectedObjects(inputModel.BillId);

            Wait(false);

            // Drop-ship bills only get a warning and never block; other bills may move linked
            // objects into BlockedObjects.
            if (IsDropShip)
            {
                InitDropInformation(connectedObjects);
            }
            else
            {
                InitNonDropInformation(connectedObjects, settings);
            }


            // Validate after the messages and lists are filled so CanSave sees the final
            // BlockedObjects.
            Validate();
            // This is needed because the Model-backed setters above do not notify, so without it
            // the view would keep the old title, messages and flags.
            RaisePropertiesChanged();
        }
    }

    protected override bool CanSave()
    {
        // Any blocked object disables saving; a null list also fails, since null == 0 is false.
        return base.CanSave()
               && BlockedObjects?.Count == 0;
    }

    /// <summary>
    /// The action model is built first so the caller receives the reason and follow-up actions
    /// whichever branch runs.
    /// </summary>
    protected override async Task Save()
    {
        Wait(true);
        ActionModel actionModel = new()
        {
            Reason = Reason,
            NextAction = InputModel.NextAction,
            OutputAction = InputModel.OutputAction,
            SkipClose = InputModel.SkipClose,
            DeleteLinkedFreightItems = DeleteLinkedFreightItems,
            ObjectId = InputModel.BillId,
        };

        // InReviewToDraft sends the reason through ConvertToInReview instead of deleting.
        if (InputModel.ActionType == ActionType.InReviewToDraft)
        {
            IdReasonModel dto = new()
            {
                Id = InputModel.BillId,
                Reason = Reason,
            };

            await _billService.ConvertToInReview(dto);
        }
        else if (InputModel.NextAction != ActionsManagerNextAction.ForClosedTransactionDelete
                 && InputModel.NextAction != ActionsManagerNextAction.ForStockWithActionManagerDelete)
        {
            // For ForClosedTransactionDelete and ForStockWithActionManagerDelete, neither branch
            // runs: no request is sent, and only the ActionModel reaches the caller.
            DeleteBillModel dto = new()
            {
                Id = InputModel.BillId,
                DeleteLinkedFreightSaleOrderItems = DeleteLinkedFreightItems,
                Reason = Reason,
            };

            await _billService.DeleteBill(dto);
            // Subscribers receive the bill Id only after DeleteBill returns; the in-review path
            // sends no message.
            Messenger.Send(EventMessageTypes.DeleteBill, InputModel.BillId);
        }

        Wait(false);

        // The caller reads the outcome from ViewParams under this key after the panel closes.
        ViewParams["ActionsManagerResult"] = actionModel;
        // The result is stored before base.Save runs, so it is already in ViewParams when the base
        // save logic proceeds.
        await base.Save();
    }

    private void Open(ConnectedObjectDto model)
    {
        if (model == null)
        {
            return;
        }

        // Fire-and-forget navigation, so the command handler stays synchronous.
        _transactionNavigationHelper.OpenTransaction(model.Type, model.Id).Forget();
    }

    /// <summary>
    /// Rows with a null model or an Expense or Payment type leave the command disabled, so Open
    /// receives only openable rows apart from its own null guard.
    /// </summary>
    private bool CanOpen(ConnectedObjectDto model)
    {
        // Expenses and customer payments are listed but cannot be opened from here.
        return model != null && model.Type != BusinessObjectType.Expense && model.Type != BusinessObjectType.Payment;
    }

    private void InitDropInformation(IList<ConnectedObjectDto> connectedObjects)
    {
        // Any other action type leaves WarningMessage null. HasLinkedCommissions is copied only
        // for DraftOpenDelete, and HasLinkedFreightItems keeps its reset value of false.
        switch (ActionType)
        {
            case ActionType.DraftOpenDelete:
                WarningMessage = Dictionary.m_BillDeleteDropshipWarning;
                HasLinkedCommissions = InputModel.HasLinkedCommissions;
                break;
            case ActionType.UpdateBill:
                WarningMessage = Dictionary.m_BillUpdateDropshipWarning;
                break;
        }

        // BlockedObjects is left as InitData reset it, so drop-ship confirmation always lists
        // every connected object as openable or viewable.
        ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>(connectedObjects);
    }

    /// <summary>
    /// Chooses a warning or a blocking error from allocated and shipped quantities, marking the
    /// linked objects that hold shipped stock.
    /// </summary>
    private void InitNonDropInformation(IList<ConnectedObjectDto> connectedObjects, CompanySettingsDto companySettingsDto)
    {
        // Both flags are computed over the full connected list before any split, so a receipt or a
        // PO-linked sale order counts even if it is later marked as blocked.
        bool existingItemReceipt = connectedObjects.Count(x => x.Type == BusinessObjectType.ItemReceipt) > 0;
        bool hasLinkedPoSaleOrder = connectedObjects.Count(x => x.Type == BusinessObjectType.SaleOrderPO) > 0;

        // For any action type other than DraftOpenDelete and UpdateBill, no message is set, but
        // the commission and freight flags and the list split at the end still run.
        if (ActionType == ActionType.DraftOpenDelete)
        {
            // Zero allocated and zero shipped with a receipt: only the receipt is affected.
            if (InputModel.TotalAllocatedInventoriesQty == decimal.Zero && InputModel.TotalShippedInventoriesQty == decimal.Zero
                && existingItemReceipt)
            {
                WarningMessage = "Attention, if the Bill was deleted the linked Item Receipt item will be converted to Draft.";
            }
            else if (InputModel.TotalAllocatedInventoriesQty > decimal.Zero && InputModel.TotalShippedInventoriesQty == decimal.Zero)
            {
                // The negative-quantity wording appears only when negative inventory is allowed
                // and a PO-linked sale order is present; otherwise only the unreserve wording is
                // shown.
                if (companySettingsDto.SupportNegativeInventory && hasLinkedPoSaleOrder)
                {
                    WarningMessage = "Attention, if the Bill was deleted on the linked Sale Order linked by PO will be reverted. Sale order/Transfer Order item without pick order linked by stock will be unreserved. Negative Qty will be created for picked Sale order/Transfer Order item.";
                }
                else
                {
                    WarningMessage = "Attention, if the Bill was deleted on the linked Sale Order linked by PO will be reverted. Sale order/Transfer Order item linked by stock will be unreserved.";
                }
            }
            else if (InputModel.TotalShippedInventoriesQty > decimal.Zero)
            {
                // Shipped quantity blocks deletion only when negative inventory is off; when it is
                // on, the same case becomes a warning and nothing is marked.
                if (companySettingsDto.SupportNegativeInventory)
                {
                    WarningMessage = "Attention, if the Bill was deleted and the linked Sale Order/Transfer Order is shipped or returned to Vendor, for item qty will be created a negative transaction.";
                }
                else
                {
                    ErrorMessage = "Attention, you cannot delete Bill if the linked item was shipped or returned to Vendor.";
                    // Marks connected objects linked by inventory to any bill item with shipped
                    // quantity; a null item Id matches 0.
                    foreach (var billItem in InputModel.AllBillItems.Where(x => x.ShippedOrPartiallyShippedInventoriesQty > decimal.Zero).ToList())
                    {
                        foreach (ConnectedObjectDto x in connectedObjects.Where(x =>
                                     x.OrderItemIds != null && x.OrderItemIds.Contains(billItem.Id.GetValueOrDefault()) &&
                                     x.LinkedByInventories).ToList())
                        {
                            x.HasError = true;
                        }
                    }
                }
            }
        }
        else if (ActionType == ActionType.UpdateBill)
        {
            // For an update, totals come only from deleted items and from the reduced part of
            // decreased items.
            decimal totalAllocatedInventoriesQty = 0;
            decimal totalShippedInventoriesQty = 0;
            // Collects the items whose shipped quantity is affected, so only their order items
            // mark connected objects later.
            List<BillItemModel> billItemModels = [];

            if (InputModel.DeletedItems != null)
            {
                // Allocated quantity from every deleted item counts, but only deleted items with
                // shipped quantity above zero are collected for marking.
                totalAllocatedInventoriesQty = InputModel.DeletedItems.Sum(x => x.AllocatedInventoriesQty);

                foreach (BillItemModel item in InputModel.DeletedItems.Where(x => x.ShippedOrPartiallyShippedInventoriesQty > decimal.Zero).ToList())
                {
                    totalShippedInventoriesQty += item.ShippedOrPartiallyShippedInventoriesQty;
                    billItemModels.Add(item);
                }
            }

            if (InputModel.DecreasedItems != null)
            {
                foreach (BillItemModel item in InputModel.DecreasedItems)
                {
                    // Items with no quantity or no Id are skipped, so the nullable Qty casts below
                    // never see null and no unsaved item is matched by Id.
                    if (item.Qty == null)
                    {
                        continue;
                    }

                    if (item.Id == null)
                    {
                        continue;
                    }

                    // An increase or an item with no change below stock use is skipped; e.g. Qty
                    // 5, allocated 8, shipped 6 adds 3 allocated and 1 shipped.
                    if (item.Qty > item.OriginalQty)
                    {
                        // Only a quantity at or below the original is treated as a decrease; a
                        // larger one cannot release stock.
                        continue;
                    }

                    // A quantity that still covers both the allocated and the shipped amount
                    // releases nothing, so the item adds nothing to either total.
                    if (item.Qty >= item.AllocatedInventoriesQty && item.Qty >= item.ShippedOrPartiallyShippedInventoriesQty)
                    {
                        continue;
                    }

                    if (item.Qty < item.AllocatedInventoriesQty)
                    {
                        // Only the part of the allocation above the new quantity counts. For
                        // example, allocated 8 with Qty 5 adds 3.
                        totalAllocatedInventoriesQty += item.AllocatedInventoriesQty - (decimal)item.Qty;
                    }

                    if (item.Qty < item.ShippedOrPartiallyShippedInventoriesQty)
                    {
                        totalShippedInventoriesQty += item.ShippedOrPartiallyShippedInventoriesQty - (decimal)item.Qty;
                        // An item is collected only when its shipped amount exceeds the new
                        // quantity; an item that only cuts into allocation affects the warning but
                        // marks nothing.
                        billItemModels.Add(item);
                    }
                }
            }

            // These are the same three outcomes as for deletion, but computed from the change
            // totals. The allocated-only case has no PO-linked variant here, and settings matter
            // only when shipped quantity is involved.
            if (totalAllocatedInventoriesQty == decimal.Zero && totalShippedInventoriesQty == decimal.Zero && existingItemReceipt)
            {
                WarningMessage = "Attention, if the Bill item was decreased or deleted on the linked Item Receipt item will be updated too.";
            }
            else if (totalAllocatedInventoriesQty > decimal.Zero && totalShippedInventoriesQty == decimal.Zero)
            {
                WarningMessage = "Attention, if the Bill item was decreased or deleted on the linked Sale Order linked by PO will be reverted. Sale order/Transfer Order item linked by stock will be unreserved.";
            }
            else if (totalShippedInventoriesQty > decimal.Zero)
            {
                if (companySettingsDto.SupportNegativeInventory)
                {
                    WarningMessage = "Attention, if the Bill item was decreased or deleted and the qty was shipped or return to Vendor, for item qty will be created a negative transaction.";
                }
                else
                {
                    ErrorMessage = "Attention, you cannot decrease or delete item qty if linked item was shipped or return to Vendor.";
                    // Unlike the delete branch, only the collected deleted or decreased items are
                    // used, so items left at or above their shipped amount never block the update.
                    foreach (var billItem in billItemModels)
                    {
                        foreach (ConnectedObjectDto x in connectedObjects.Where(x =>
                                     x.OrderItemIds != null && x.OrderItemIds.Contains(billItem.Id.GetValueOrDefault(0)) &&
                                     x.LinkedByInventories).ToList())
                        {
                            x.HasError = true;
                        }
                    }
                }
            }
        }

        // Commission and freight options are hidden whenever a blocking error is shown.
        HasLinkedCommissions = InputModel.HasLinkedCommissions && string.IsNullOrEmpty(ErrorMessage);
        // The freight flag comes only from the input model, so DeleteLinkedFreightItems is offered
        // only when the bill has freight sale order items and no error is shown.
        HasLinkedFreightItems = InputModel.HasLinkedFreightSaleOrderItems && string.IsNullOrEmpty(ErrorMessage);
        // HasError splits the list: unflagged objects are shown as connected, flagged ones as
        // blocked.
        ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>(connectedObjects.Where(x => !x.HasError).ToList());

        // An object marked in either branch lands only here and leaves ConnectedObjects, and any
        // entry in this list disables Save through CanSave.
        BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>(connectedObjects.Where(x => x.HasError).ToList());
    }
}
