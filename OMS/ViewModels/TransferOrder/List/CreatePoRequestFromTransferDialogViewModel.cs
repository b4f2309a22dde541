/*
 * Backs a three-choice dialog about creating a PO request from a transfer. Each command takes the
 * dialog content it is given and hands it to Complete with its own
 * CreatePoRequestFromTransferAction value, which becomes the dialog container's result.
 */
using MireDex.Client.Commands;

using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

using System.Linq.Expressions;

namespace OMS.ViewModels.TransferOrder.List;

public class CreatePoRequestFromTransferDialogViewModel : EditViewModel
{
    public CreatePoRequestFromTransferDialogViewModel(
        IValidationManager validationManager,
        MireDex.Client.Utils.ViewParams? viewParams,
        NavigationManager navigationManager,
        Messenger messenger) : base(
        validationManager,
        viewParams,
        navigationManager,
        messenger)
    {

    }

    public DelegateCommand KeepCommand => GetCommand<BaseDialogContent>(() => KeepCommand, dialog =>
    {
        Complete(dialog, CreatePoRequestFromTransferAction.KeepTransferRequest);
    });
    public DelegateCommand DeleteCommand => GetCommand<BaseDialogContent>(() => DeleteCommand, dialog =>
    {
        Complete(dialog, CreatePoRequestFromTransferAction.DeleteTransferRequest);
    });
    public DelegateCommand CancelCommand => GetCommand<BaseDialogContent>(() => CancelCommand, dialog =>
    {
        Complete(dialog, CreatePoRequestFromTransferAction.Cancel);
    });

    /// <summary>
    /// With a null dialog the null-conditional call does nothing, so no result is set.
    /// </summary>
    private void Complete(BaseDialogContent? dialog, CreatePoRequestFromTransferAction action)
    {
        dialog?.DialogContainer.SetResult(action);
    }
}
