/*
 * Lets the user pick a case label print type and returns it through the dialog container as a
 * nullable flag rather than the enum itself, so the caller only learns whether the choice was a
 * blind type or the dialog was dismissed.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Label;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Controls.Dialog;
using System.Linq.Expressions;

namespace OMS.ViewModels.ShipOrders.Dialogs;

/// <summary>
/// Dialog returning the case label choice through the dialog container.
/// </summary>
public class CaseLabelPrintTypeSelectionDialogViewModel : EditViewModel
{
    /// <summary>
    /// Starts at the enum's default value, so saving without touching the selector reports whatever
    /// that default maps to.
    /// </summary>
    private CaseLabelPrintType _caseLabelPrintType;

    public CaseLabelPrintTypeSelectionDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    /// <summary>
    /// Both commands expect the hosting BaseDialogContent as their parameter; if it is null the
    /// handlers do nothing and no result is set.
    /// </summary>
    public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);
    public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog);
    /// <summary>
    /// Raises change notification through SetProperty, so a bound selector and SaveDialog see the
    /// same value.
    /// </summary>
    public CaseLabelPrintType CaseLabelPrintType { get => _caseLabelPrintType; set => SetProperty(() => CaseLabelPrintType, ref _caseLabelPrintType, value); }

    private void CancelDialog(BaseDialogContent? dialog)
    {
        // Null result means cancelled, distinct from false.
        dialog?.DialogContainer.SetResult(null);
    }

    private void SaveDialog(BaseDialogContent? dialog)
    {
        // True for the blind print types (BlindPrint and Single); RegularPrint yields false.
        dialog?.DialogContainer.SetResult(CaseLabelPrintType is CaseLabelPrintType.BlindPrint or CaseLabelPrintType.Single);
    }
}
