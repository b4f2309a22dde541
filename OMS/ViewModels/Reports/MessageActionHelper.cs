using System;
using System.Threading.Tasks;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Helpers;

namespace OMS.ViewModels.Reports;

/// <summary>
/// Runs a fix or clean-up action of a report screen and tells the user how it ended.
/// </summary>
public static class MessageActionHelper
{
    public enum Action
    {
        Fix,
        Remove
    }

    /// <summary>
    /// Runs the action; when it reports success the follow-up (such as a reload) runs and a
    /// completion message is shown, otherwise, or when the action throws, an error message is
    /// shown and the follow-up is skipped. The messenger is the calling screen's; nothing is sent
    /// through it here.
    /// </summary>
    public static async Task PerformActionWithProgress(Func<Task<bool>> action, Action actionType, Func<Task> afterSuccess, Messenger messenger)
    {
        var dialog = new MessageDialog();
        bool succeeded;
        try
        {
            succeeded = await action();
        }
        catch (Exception e)
        {
            await dialog.ShowErrorMessage($"{actionType} failed: {e.Message}");
            return;
        }

        if (!succeeded)
        {
            await dialog.ShowErrorMessage($"{actionType} failed for some of the entries.");
            return;
        }

        if (afterSuccess != null)
        {
            await afterSuccess();
        }

        dialog.Show($"{actionType} completed.", MessageType.Info);
    }
}
