using OMS.ViewModels.Core.Helpers;

namespace OMS.Helpers;

/// <summary>
/// Message boxes for code that has no MessageDialog injected.
/// </summary>
public static class DXMessageBoxHelper
{
    /// <summary>
    /// Asks a Yes/No question; true when the user answers Yes.
    /// </summary>
    public static Task<bool> ShowYesNoDialog(string caption, string message)
    {
        return new MessageDialog().ShowQuestionAsync(caption, message);
    }
}
