/*
 * Dialog view model that asks the user to pick a dates-update mode and hands the choice back
 * through the dialog container. Cancel resolves the dialog with null and Save resolves it with the
 * chosen mode. Save can run only once the mode is something other than None.
 */
using MireDex.Client.Commands;
using MireDex.Client.Commands.Attributes;
using MireDex.Client.Utils;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

public class PointOfSaleUpdateDatesAfterConvertToDraftDialogViewModel : EditViewModel
{
    /// <summary>
    /// The mode starts at None, so the save command stays disabled until another mode is picked.
    /// </summary>
    private PointOfSaleUpdateDatesMode _pointOfSaleUpdateDatesMode = PointOfSaleUpdateDatesMode.None;

    public PointOfSaleUpdateDatesAfterConvertToDraftDialogViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    [CommandPattern(CommandPattern.Default, ExecuteMethodName = nameof(CancelDialog))]
    public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand);

    [CommandPattern(CommandPattern.Default, ExecuteMethodName = nameof(SaveDialog), CanExecuteMethodName = nameof(CanSaveDialog))]
    public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand);

    /// <summary>
    /// The setter raises a property change notification so bindings see the new mode, and
    /// CanSaveDialog reads this same value.
    /// </summary>
    public PointOfSaleUpdateDatesMode PointOfSaleUpdateDatesMode { get => _pointOfSaleUpdateDatesMode; set { _pointOfSaleUpdateDatesMode = value; RaisePropertyChanged(() => PointOfSaleUpdateDatesMode); } }

    private void CancelDialog(BaseDialogContent dialog)
    {
        // A null result lets the caller tell a cancelled dialog from a picked mode; a null dialog
        // makes the call do nothing.
        dialog?.DialogContainer.SetResult(null);
    }

    private void SaveDialog(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(PointOfSaleUpdateDatesMode);
    }

    private bool CanSaveDialog(BaseDialogContent dialog)
    {
        // The dialog argument is ignored; only the selected mode decides.
        return PointOfSaleUpdateDatesMode != PointOfSaleUpdateDatesMode.None;
    }
}
