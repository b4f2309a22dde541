using System.Linq;
using OMS.Domain.Models.WorkOrder.ProductionLine;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;
using OMS.Utils.Helpers;

namespace OMS.ViewModels.WorkOrder.ProductionLine;

public static class SaveWorkOrderResponseExtensions
{
    /// <summary>
    /// The saved (or deleted) work order; when the call failed, its reason is shown (through the
    /// window's messages when one is given) and the result is null.
    /// </summary>
    public static WorkOrderModel CheckResult(this SaveWorkOrderResponse response, BaseChildControl window = null, ShowMode showMode = ShowMode.Dialog)
    {
        if (response?.Success == true)
        {
            return response.Model;
        }

        var message = response?.ErrorMessage;
        if (response?.Errors?.Count > 0)
        {
            message = string.Join("\r\n", new[] { message }.Concat(response.Errors.Values).Where(x => !string.IsNullOrEmpty(x)));
        }

        var dialogHelper = window?.ParentView ?? new DialogHelper();
        if (showMode == ShowMode.Notification)
        {
            dialogHelper.ShowNotification(message);
        }
        else
        {
            dialogHelper.ShowWarning(message);
        }

        return null;
    }
}
