using System.Windows;
using OMS.Resources;

namespace OMS.View.Core.Provider;

/// <summary>
/// Modal message boxes shown from view models.
/// </summary>
public static class WindowsModalWindowsProvider
{
    /// <summary>
    /// Shows a validation message as a warning with an OK button.
    /// </summary>
    public static void ShowValidationWarningMessageBox(string message)
    {
        MessageBox.Show(message, Dictionary.t_Validation, MessageBoxButton.OK, MessageBoxImage.Warning);
    }
}
