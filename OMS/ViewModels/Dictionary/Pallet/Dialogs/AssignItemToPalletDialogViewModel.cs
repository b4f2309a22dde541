/*
 * Shows a dialog for putting one item on a pallet and returns the quantity the user confirms.
 * Before InitializeInternal runs, InitViewParamsInternal takes the input model from the view
 * params. InitializeInternal then copies the item and pallet names, the mode and the quantity into
 * bindable properties. The starting quantity is also the upper limit. UseCases picks which of the
 * two quantity fields gets focus, validation and the saved result. Save stays disabled while any
 * validation error is present, and cancel closes the dialog with a null result.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Pallet;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using Expr = System.Linq.Expressions.Expression;

namespace OMS.ViewModels.Dictionary.Pallet.Dialogs;

public class AssignItemToPalletDialogViewModel : EditViewModel
{
    private string? _itemName;
    private string? _palletName;
    private bool _useCases;
    private decimal? _qty;
    private decimal? _maxQty;
    private decimal? _casesQty;
    private SetFocusModel? _qtyFieldFocusModel;
    private SetFocusModel? _casesQtyFieldFocusModel;
    private bool _isReadOnly;

    public AssignItemToPalletDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    #region [Commands]
    public DelegateCommand SaveDialogCommand =>
          GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSaveDialog);

    public DelegateCommand CancelDialogCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

    #endregion

    /// <summary>
    /// Set only from the "InputModel" view parameter and read once in InitializeInternal.
    /// </summary>
    protected AssignItemToPalletDialogInputModel InputModel { get; set; } = null!;

    public string? ItemName
    {
        get => _itemName;
        private set
        {
            _itemName = value;
            RaisePropertyChanged(() => ItemName);
        }
    }

    public string? PalletName
    {
        get => _palletName;
        private set
        {
            _palletName = value;
            RaisePropertyChanged(() => PalletName);
        }
    }

    public bool UseCases
    {
        get => _useCases;
        private set
        {
            _useCases = value;
            RaisePropertyChanged(() => UseCases);
        }
    }

    public decimal? MaxQty
    {
        get => _maxQty;
        private set
        {
            _maxQty = value;
            RaisePropertyChanged(() => MaxQty);
        }
    }

    public SetFocusModel? QtyFieldFocusModel
    {
        get => _qtyFieldFocusModel;
        private set
        {
            _qtyFieldFocusModel = value;
            RaisePropertyChanged(() => QtyFieldFocusModel);
        }
    }

    public SetFocusModel? CasesQtyFieldFocusModel
    {
        get => _casesQtyFieldFocusModel;
        private set
        {
            _casesQtyFieldFocusModel = value;
            RaisePropertyChanged(() => CasesQtyFieldFocusModel);
        }
    }

    /// <summary>
    /// Exactly one of the two fields gets the required and max-value rules, chosen by UseCases, and
    /// neither does while MaxQty is null; with UseCases false only Qty is checked.
    /// </summary>
    public bool EnableQtyValidation => MaxQty != null && !UseCases;

    public bool EnableСasesQtyValidation => MaxQty != null && UseCases;

    /// <summary>
    /// Puts the MaxQty limit into the localized rule text; the cases message below works the same
    /// way.
    /// </summary>
    public string QtyValidationMessage => string.Format(Resources.Dictionary.v_numericAssignPalletMaxQtyRuleMessage, MaxQty);

    public string CasesQtyValidationMessage => string.Format(Resources.Dictionary.v_numericAssignPalletMaxCasesRuleMessage, MaxQty);

    /// <summary>
    /// The required and max-value rules apply only when EnableQtyValidation is true, while the
    /// not-zero and not-negative rules have no such switch.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(EnableQtyValidation))]
    [NumericMaxValueRule(MaxValueProperty = nameof(MaxQty), Order = 1,
        IsEnableValidationProperty = nameof(EnableQtyValidation), ErrorMessageProperty = nameof(QtyValidationMessage))]
    [NotZeroQtyRule(Order = 3)]
    [NotNegativeRule(Order = 4)]
    public decimal? Qty
    {
        get => _qty;
        set => SetProperty(() => Qty, ref _qty, value);
    }

    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(EnableСasesQtyValidation))]
    [NumericMaxValueRule(MaxValueProperty = nameof(MaxQty), Order = 1,
        IsEnableValidationProperty = nameof(EnableСasesQtyValidation), ErrorMessageProperty = nameof(CasesQtyValidationMessage))]
    [NotZeroQtyRule(Order = 3)]
    [NotNegativeRule(Order = 4)]
    public decimal? CasesQty
    {
        get => _casesQty;
        set => SetProperty(() => CasesQty, ref _casesQty, value);
    }

    public bool IsReadOnly
    {
        get => _isReadOnly;
        private set
        {
            _isReadOnly = value;
            RaisePropertyChanged(() => IsReadOnly);
        }
    }

    #region [Load data]

    /// <summary>
    /// The input model is taken only when the key is present.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<AssignItemToPalletDialogInputModel>("InputModel"))
            InputModel = ViewParams.Get<AssignItemToPalletDialogInputModel>("InputModel");
    }

    protected override Task<bool> InitializeInternal()
    {
        ItemName = InputModel.ItemName;
        PalletName = InputModel.PalletName;
        UseCases = InputModel.UseCases;
        // Both fields start with the same value, so whichever field UseCases shows is already
        // filled.
        Qty = CasesQty = InputModel.Qty;
        IsReadOnly = InputModel.IsReadOnly;

        // The limit is the starting quantity, so the user can lower it but not raise it; with 10
        // passed in, 8 passes the max-value rule and 12 fails it.
        MaxQty = InputModel.Qty;

        // Focus goes to the field the current mode shows.
        if (UseCases)
            CasesQtyFieldFocusModel = new() { Focus = true };
        else
            QtyFieldFocusModel = new() { Focus = true };

        return base.InitializeInternal();
    }

    #endregion

    /// <summary>
    /// Returns the value of the active field, so a cases dialog returns CasesQty even if Qty holds
    /// something else.
    /// </summary>
    private void SaveDialog(BaseDialogContent? dialogContent) =>
        dialogContent?.DialogContainer?.SetResult(UseCases ? CasesQty : Qty);

    /// <summary>
    /// Save stays available only while no validation rule reports an error.
    /// </summary>
    private bool CanSaveDialog(BaseDialogContent? dialogContent)
     => !HasErrors;

    /// <summary>
    /// A null result lets the caller tell a cancel apart from a confirmed quantity.
    /// </summary>
    private void CancelDialog(BaseDialogContent? dialogContent) =>
        dialogContent?.DialogContainer?.SetResult(null);
}
