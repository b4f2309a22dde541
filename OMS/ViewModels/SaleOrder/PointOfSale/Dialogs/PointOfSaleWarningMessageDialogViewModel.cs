/*
 * Dialog view model that shows a warning text and returns true or false to whoever opened it. The
 * text arrives as the string view parameter "InputParameter". It is stored during parameter setup
 * and copied into Message when the view model initializes, after the base initialization has
 * finished.
 */
using MireDex.Client.Commands;
using MireDex.Client.Commands.Attributes;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

public class PointOfSaleWarningMessageDialogViewModel : EditViewModel
{
    private string _param;
    private string _message;

    public PointOfSaleWarningMessageDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    [CommandPattern(CommandPattern.Default, ExecuteMethodName = nameof(CancelDialog))]
    public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand);

    [CommandPattern(CommandPattern.Default, ExecuteMethodName = nameof(SaveDialog))]
    public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand);

    /// <summary>
    /// Plain property with no change notification, so it has to be set before the view reads it, as
    /// InitializeInternal does.
    /// </summary>
    public string Message { get => _message; set => _message = value; }

    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<string>("InputParameter"))
            _param = ViewParams.Get<string>("InputParameter");
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // A missing parameter leaves Message at its previous value, which is null by default.
        if (_param != null)
            this.Message = _param;

        return true;
    }

    private void CancelDialog(BaseDialogContent dialog)
    {
        // Cancel resolves false and Save resolves true; a null dialog does nothing.
        dialog?.DialogContainer.SetResult(false);
    }

    private void SaveDialog(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(true);
    }
}
