using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers;

namespace OMS.ViewModels.Reports;

/// <summary>
/// How the user left a dialog step.
/// </summary>
public enum UserDialogResult
{
    Ok = 0,
    Cancel = 1,
}

/// <summary>
/// What a dialog step asked the user for: the type of file to export.
/// </summary>
public class UserDialogStepInput
{
    public ExportExtension Type { get; set; }
}

/// <summary>
/// A step of a dialog: it asks the user and keeps the answer in Input.
/// </summary>
public abstract class UserDialogStepViewModel
{
    public UserDialogStepInput Input { get; protected set; } = new UserDialogStepInput();

    public abstract UserDialogResult Show(DialogHelper dialogHelper, string caption, string message, string subMessage);
}

/// <summary>
/// The export types to choose from, in the order they are offered.
/// </summary>
public class ExportTypeUserDialogInputMessageBox
{
    public ExportTypeUserDialogInputMessageBox(IList<string> types)
    {
        Types = types;
    }

    public IList<string> Types { get; }
}

/// <summary>
/// Asks which type to export as: Yes for the first type offered, No for the second, Cancel for
/// none. The types are Excel and CSV, in that order.
/// </summary>
public class ExportTypeUserDialogStep : UserDialogStepViewModel
{
    private readonly ExportTypeUserDialogInputMessageBox _messageBox;

    public ExportTypeUserDialogStep(ExportTypeUserDialogInputMessageBox messageBox)
    {
        _messageBox = messageBox;
    }

    public override UserDialogResult Show(DialogHelper dialogHelper, string caption, string message, string subMessage)
    {
        var first = _messageBox.Types.ElementAtOrDefault(0);
        var second = _messageBox.Types.ElementAtOrDefault(1);
        var text = $"{message}{Environment.NewLine}{subMessage}{Environment.NewLine}Yes: {first}{Environment.NewLine}No: {second}";

        var answer = dialogHelper.ShowQuestion(text, caption, MessageBoxButton.YesNoCancel).Result;
        switch (answer)
        {
            case MessageBoxResult.Yes:
                Input = new UserDialogStepInput { Type = ExportExtension.Xlsx };
                return UserDialogResult.Ok;
            case MessageBoxResult.No:
                Input = new UserDialogStepInput { Type = ExportExtension.Csv };
                return UserDialogResult.Ok;
            default:
                return UserDialogResult.Cancel;
        }
    }
}

/// <summary>
/// How a dialog ended and what it asked for.
/// </summary>
public class UserDialogOutcome
{
    public UserDialogResult Result { get; set; }
    public UserDialogStepInput Input { get; set; }
}

public static class UserDialogExtensions
{
    /// <summary>
    /// Shows the step's question under the caption, with its message and sub-message.
    /// </summary>
    public static UserDialogOutcome ShowWarning(this DialogHelper dialogHelper, Lazy<UserDialogStepViewModel> step, string caption, string message, string subMessage)
    {
        var result = step.Value.Show(dialogHelper, caption, message, subMessage);
        return new UserDialogOutcome { Result = result, Input = step.Value.Input };
    }
}

/// <summary>
/// Texts of the report screens' dialogs (read from the key names).
/// </summary>
public static class UserMessage
{
    public const string ActionSelectTypeExportFile = "Export";
    public const string ActionSelectTypeExportFileMessage = "Select the type of the file to export.";
    public const string ActionSelectTypeExportFileSubMessage = "The report is saved in the type chosen.";
}
