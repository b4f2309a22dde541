using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Bill;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Models.Shared.DocumentTag;
using OMS.Remote.Services.Orders.Bill;
using OMS.UserControls.DocumentTags.Dialogs;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;

namespace OMS.ViewModels.Bill.Helpers;

public class BillGeneralTagAssignHelper
{
    private readonly LabelService _labelService;
    private readonly BillService _billService;
    private readonly ViewParams _viewParams;
    private readonly Messenger _messenger;

    public BillGeneralTagAssignHelper(LabelService labelService, BillService billService, ViewParams viewParams, Messenger messenger)
    {
        _labelService = labelService;
        _billService = billService;
        _viewParams = viewParams;
        _messenger = messenger;
    }

    // The assign flow of the bill list (AssignTagToIds) as one call, and the messages sent after
    // it.

    /// <summary>
    /// Opens the assign-tag dialog for the bills the getter names and applies what the user chose:
    /// a general tag with a label through AssignAsync, a document tag through the bill service.
    /// Returns null when the dialog was cancelled or chose nothing.
    /// </summary>
    public async Task<BillGeneralTagApplyResult> ShowDialogAndApply(Func<IList<long>> getBillIds)
    {
        var billIds = getBillIds?.Invoke() ?? new List<long>();
        _viewParams[ViewParams.InputModel] = new AssignDocumentTagDialogInputModel
        {
            EntityType = BusinessObjectType.Bill,
            EntityIds = billIds
        };
        var result = await new DialogControl<AssignDocumentTagDialogResult>(typeof(AssignDocumentTagDialog)).ShowDialog();
        if (result == null)
        {
            return null;
        }

        // A general tag changes what the bill list shows for these bills, so the list is told.
        if (result.Kind == AssignTagKind.General && result.LabelId.HasValue)
        {
            await AssignAsync(result, billIds, _ => { });
            return new BillGeneralTagApplyResult { AppliedResult = result, BillIds = billIds, NotifyAffectedList = true };
        }

        if (result.Tag == null)
        {
            return null;
        }

        await _billService.AssignTag(new AssignDocumentTagModel
        {
            EntityType = BusinessObjectType.Bill,
            EntityIds = billIds,
            DocumentTagId = result.Tag.Id,
            Task = result.Task,
            CompleteLinkedTasks = result.CompleteLinkedTasks
        });
        return new BillGeneralTagApplyResult { AppliedResult = result, BillIds = billIds, NotifyAffectedList = false };
    }

    /// <summary>
    /// Tells the open lists that the tag of each affected bill changed.
    /// </summary>
    public void NotifyMessengerAfterGeneralTagApply(BillGeneralTagApplyResult result)
    {
        foreach (var id in result?.BillIds ?? new List<long>())
        {
            _messenger.Send(EventMessageTypes.DocumentTagChanged, (BusinessObjectType.Bill, id));
        }
    }

    /// <summary>
    /// Tells the listeners of bill tag changes what was saved.
    /// </summary>
    public Task NotifyPersistedTagChange(AssignDocumentTagDialogResult appliedResult)
    {
        _messenger.Send(EventMessageTypes.Bill_TagChanged, appliedResult);
        return Task.CompletedTask;
    }
    /// <summary>
    /// Tags the given bills as purchase order documents; LabelId must be set, and task details are
    /// sent only when the dialog provided a task.
    /// </summary>
    public async Task AssignAsync(AssignDocumentTagDialogResult result, IList<long> billIds, Action<bool> wait)
    {
        // wait is toggled by ShowLoading around the service call.
        await _labelService.AssignGeneralTag(BusinessObjectType.PurchaseOrder, billIds, result.LabelId.Value, result.CreateTask, result.Task != null ? new() { 
            Name=result.Task.Name,
            Description = result.Task.Description, 
            AssignToUserId = result.Task.AssignToUserId, 
            DueDate = result.Task.DueDate,
        } : null).ShowLoading(wait);
    }
}

/// <summary>
/// What BillGeneralTagAssignHelper.ShowDialogAndApply applied: the dialog's result, the bills it
/// went to, and whether the bill list must be told.
/// </summary>
public class BillGeneralTagApplyResult
{
    public AssignDocumentTagDialogResult AppliedResult { get; init; }

    public IList<long> BillIds { get; init; }

    public bool NotifyAffectedList { get; init; }
}
