/*
 * Backs a dialog that edits a ShipOrderSplitNegativeItemsModel holding two options for items with
 * negative quantities, returning the model to the caller on save or null on cancel. Both
 * properties read and write Model through SetProperty, and initialization turns on
 * AllocateTheWholeItemQty after the base setup.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.ShipOrder.Save;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Threading.Tasks;

namespace OMS.ViewModels.ShipOrders.Dialogs;

public class ShipOrderSplitNegativeItemsDialogViewModel : EditViewModel<ShipOrderSplitNegativeItemsModel>
{
    public ShipOrderSplitNegativeItemsDialogViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog);

    public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

    public bool AllocateTheWholeItemQty
    {
        get { return Model.AllocateTheWholeItemQty; }

        set
        {
            if (SetProperty(() => AllocateTheWholeItemQty, Model, value))
                RaisePropertyChanged(nameof(AllocateTheWholeItemQty));
        }
    }

    public bool SplitLinesForPartialNegative
    {
        get { return Model.SplitLinesForPartialNegative; }

        set
        {
            if (SetProperty(() => SplitLinesForPartialNegative, Model, value))
                RaisePropertyChanged(nameof(SplitLinesForPartialNegative));
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        bool result = await base.InitializeInternal();
        // Set after base initialization so the default applies to Model as it stands once setup
        // finishes; SplitLinesForPartialNegative keeps the model's own value.
        AllocateTheWholeItemQty = true;
        return result;
    }

    private void SaveDialog(BaseDialogContent? dialogContent)
    {
        // The caller receives the edited model itself as the dialog result.
        dialogContent?.DialogContainer?.SetResult(Model);
    }

    private void CancelDialog(BaseDialogContent? dialogContent)
    {
        // Null is what the caller sees on cancel, which tells it apart from a saved model.
        dialogContent?.DialogContainer?.SetResult(null);
    }
}
