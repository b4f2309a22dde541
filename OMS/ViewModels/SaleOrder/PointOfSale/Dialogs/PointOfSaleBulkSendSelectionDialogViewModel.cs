/*
 * Lets the user pick a bulk-send type. Saving closes the dialog with SelectedType, and cancelling
 * closes it with null, so both a cancel and a save with nothing selected yield null.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

public class PointOfSaleBulkSendSelectionDialogViewModel : BaseViewModel
{
    private BulkSendType? _selectedType;

    public PointOfSaleBulkSendSelectionDialogViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams)
        : base(navigationManager, messenger, viewParams)
    {
    }

    public DelegateCommand CancelDialogCommand
    {
        get => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);
    }

    public DelegateCommand SaveDialogCommand
    {
        get => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog);
    }

    /// <summary>
    /// Raises change notification on every assignment, even when the value is unchanged.
    /// </summary>
    public BulkSendType? SelectedType { get => _selectedType; set { _selectedType = value; RaisePropertyChanged(() => SelectedType); } }

    private void CancelDialog(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(null);
    }

    private void SaveDialog(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(SelectedType);
    }
}
