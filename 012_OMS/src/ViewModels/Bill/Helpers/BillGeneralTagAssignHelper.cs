using OMS.Domain.Models.DocumentTags;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.Bill.Helpers;

public class BillGeneralTagAssignHelper
{
    private readonly LabelService _labelService;

    public BillGeneralTagAssignHelper(LabelService labelService)
    {
        _labelService = labelService;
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
