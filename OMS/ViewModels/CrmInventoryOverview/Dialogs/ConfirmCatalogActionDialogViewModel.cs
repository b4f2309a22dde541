/*
 * Asks the user to confirm a catalog action. The wording and the destructive flag come from the
 * "InputModel" view parameter. Confirm sets true on the dialog container and Cancel sets null, so
 * the caller tells the two outcomes apart as true or null.
 */
using MireDex.Client.Commands;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs;

public class ConfirmCatalogActionDialogViewModel : BaseViewModel
{
    private string _headline;

    private string _message;

    private string _confirmText;

    private bool _isDestructive;

    public ConfirmCatalogActionDialogViewModel(
        NavigationManager navigationManager, 
        Messenger messenger, 
        MireDex.Client.Utils.ViewParams viewParams) : 
            base(navigationManager, messenger, viewParams) {}

    public DelegateCommand ConfirmCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(
            () => ConfirmCommand, Confirm);

    public DelegateCommand CancelCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(
            () => CancelCommand, Cancel);

    public string Headline => _headline;

    public string Message => _message;

    public string ConfirmText => _confirmText;

    /// <summary>
    /// Copied from the input's Destructive value and exposed for binding; nothing in this class
    /// branches on it.
    /// </summary>
    public bool IsDestructive => _isDestructive;

    protected override void InitViewParamsInternal()
    {
        // When the input is absent, every text stays null and IsDestructive stays false.
        if (ViewParams.HasValue<ConfirmCatalogActionInput>("InputModel"))
        {
            var input = ViewParams.Get<ConfirmCatalogActionInput>("InputModel");
            _headline = input.Headline;
            _message = input.Message;
            _confirmText = input.ConfirmText;
            _isDestructive = input.Destructive;
        }
    }

    private void Confirm(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(true);
    }

    private void Cancel(BaseDialogContent dialog)
    {
        // Cancel sets null, not false, which is the same cancel result the other dialogs here use.
        dialog?.DialogContainer.SetResult(null);
    }
}
