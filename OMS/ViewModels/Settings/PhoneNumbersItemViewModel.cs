/*
 * Holds one phone row of the phone-numbers dialog, and its number is required by validation. The
 * row keeps only a weak reference to its dialog, so the row does not hold the dialog in memory. It
 * forwards its command-state changes up to that dialog.
 */
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Settings;

public class PhoneNumbersItemViewModel : ValidationViewModel
{
    public PhoneNumbersItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
    }

    private string _number;

    [RequiredRule]
    public string Number
    {
        get => _number;
        set => SetProperty(() => Number, ref _number, value);
    }

    private WeakReferenceEx<PhoneNumbersDialogViewModel> _parentViewModel;

    public PhoneNumbersDialogViewModel ParentViewModel
    {
        // Reads as null when no parent was set or the dialog has been collected, and then the
        // forward in RaiseCanExecuteChanged is skipped.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PhoneNumbersDialogViewModel>(value);
    }

    /// <summary>
    /// The dialog's save reads each row's errors, so a row's change re-queries the dialog's commands too.
    /// </summary>
    public override void RaiseCanExecuteChanged()
    {
        base.RaiseCanExecuteChanged();
        // The row's own commands are refreshed before the parent's.
        ParentViewModel?.RaiseCanExecuteChanged();
    }
}
