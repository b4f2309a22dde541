/*
 * Backs a dialog that asks the user for a reason text and returns it to whoever opened the dialog.
 * An ActionReasonDialogInitModel read from the view parameters supplies the label, the starting
 * text and the validation settings. InitializeInternal uses that model, so it must be read before
 * initialization. Apply closes the dialog with the typed reason and Close closes it with a cancel
 * flag. Apply is enabled only while validation reports no errors.
 */
using System;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Dialogs.Models;
using OMS.Utils.Extensions;
using OMS.View.Core;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Dialogs;

public class ActionReasonDialogViewModel : ValidationViewModel
{
    #region [Private fields]

    private string _reason;

    #endregion

    public ActionReasonDialogViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
    }

    public DelegateCommand CloseDialogCommand => this.GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog);
    public DelegateCommand ApplyCommand => this.GetCommand<DelegateCommand, BaseDialogContent>(() => ApplyCommand, Apply, CanApply);

    /// <summary>
    /// Each rule runs only while its named switch is true. The length rule takes its limit from
    /// ReasonMaxLength, so it is off whenever that value is null.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(EnableReasonRequiredValidation))]
    [StringLengthRule(nameof(ReasonMaxLength), Order = 1, IsEnableValidationProperty = nameof(EnableReasonLengthValidation))]
    public string Reason { get => _reason; set => SetProperty(() => Reason, ref _reason, value); }
    public bool EnableReasonRequiredValidation { get; set; }
    public int? ReasonMaxLength { get; set; }
    public bool EnableReasonLengthValidation => ReasonMaxLength.HasValue;
    public ActionReasonDialogInitModel InputParam { get; set; }
    public string ReasonLabel => InputParam?.ReasonLabel;

    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<ActionReasonDialogInitModel>("InputParameter"))
        {
            InputParam = ViewParams.Get<ActionReasonDialogInitModel>("InputParameter");
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        // Without an init model the reason is required and has no length limit; with one, both
        // settings come from the model.
        if (InputParam != null)
        {
            ReasonMaxLength = InputParam.ReasonMaxLength;
            EnableReasonRequiredValidation = InputParam.IsReasonIsRequired;
        }
        else
        {
            EnableReasonRequiredValidation = true;
        }

        // The switches are set before base initialization and Reason only after it, so the rules
        // hold their final settings when the starting text is assigned.
        await base.InitializeInternal();

        Reason = InputParam?.Reason;

        return true;
    }

    private void CloseDialog(BaseDialogContent dialog)
    {
        // A null dialog does nothing here, and the same holds in Apply.
        dialog?.DialogContainer.SetResult(new CloseParameter<string>
        {
            IsCancel = true
        });
    }
    
    private void Apply(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(new CloseParameter<string>
        {
            Result = Reason,
            IsCancel = false
        });
    }

    private bool CanApply(BaseDialogContent dialog)
    {
        // HasUnhandledErrors is checked on its own, so Apply stays disabled while it is set even
        // if HasErrors is false.
        if (HasUnhandledErrors)
        {
            return false;
        }

        return !HasErrors;
    }
}
