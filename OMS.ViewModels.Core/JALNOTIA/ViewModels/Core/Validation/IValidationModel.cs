/*
 * Extends INotifyDataErrorInfo with access to its IValidationManager, an unhandled-errors flag,
 * and methods that raise property, CanExecute and error change notifications.
 */
using System.ComponentModel;

namespace OMS.ViewModels.Core.Validation;

public interface IValidationModel : INotifyDataErrorInfo
{
    IValidationManager GetValidationManager();

    bool HasUnhandledErrors { get; set; }

    void RaisePropertyChanged(string propertyName = "", bool skipCanExecuteRaise = false, bool forceImmediateExecute = true);

    void RaiseCanExecuteChanged();

    void OnErrorChanged(string propertyName);
}
