/*
 * Lets the user type an arithmetic expression and returns its decimal value from a dialog. The
 * string calculator evaluates every change to Expression; a null result marks the expression
 * invalid, and the action rule reads that through ValidateExpression. The starting value comes
 * from the "Total" view parameter and is shown as the expression text. Saving recalculates once
 * more and hands Total to the dialog container, while cancelling hands back null.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Shared.Common.Managers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels;

public class AmountCalculatorDialogViewModel : EditViewModel
{
    #region Fields
    private readonly StringCalculator _stringCalculator;
    private string _expression;
    /// <summary>
    /// Set by UpdateTotal. It is forced to true at initialization because the loaded expression is
    /// never calculated.
    /// </summary>
    private bool _expressionValid;
    private decimal? _total;
    private bool _showAsQty;
    #endregion

    #region Commands
    public DelegateCommand CancelDialogCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

    public AsyncDelegateCommand<BaseDialogContent> SaveDialogCommand =>
        GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => SaveDialogCommand,
            SaveDialog, CanSaveDialog);
    #endregion

    #region Properties
    [RequiredRule(Order = 0)]
    [ActionRule(Order = 1, Action = nameof(ValidateExpression), ValidateNullValue = false,
        ErrorMessageCode = "v_ExpressionIsNotValid")]
    public string Expression
    {
        get => _expression;
        set
        {
            SetProperty(() => Expression, ref _expression, value);
            UpdateTotal();
        }
    }

    public bool ExpressionValid
    {
        get => _expressionValid;
    }

    public decimal? Total
    {
        get => _total;
    }

    public bool ShowAsQty => _showAsQty;
    #endregion

    #region Constructors
    public AmountCalculatorDialogViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger, StringCalculator stringCalculator) : base(
        validationManager, viewParams, navigationManager, messenger)
    {
        _stringCalculator = stringCalculator;
    }
    #endregion

    #region Methods
    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<decimal?>("Total"))
        {
            _total = ViewParams.Get<decimal?>("Total");
            // Shows up to five decimals without trailing zeros, so 12.50 becomes "12.5". The
            // fields are set directly, so no calculation runs here.
            _expression = $"{_total:0.#####}";
        }

        if (ViewParams.HasValue<bool>("ShowAsQty"))
        {
            _showAsQty = ViewParams.Get<bool>("ShowAsQty");
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // The expression built from the passed total is taken as valid without being evaluated, so
        // only the required rule can fail here.
        _expressionValid = true;
        Validate(() => Expression);

        return true;
    }

    private void UpdateTotal()
    {
        var result = _stringCalculator.Calculate(Expression);

        // Total is cleared when the expression fails. Its change is raised by hand because the
        // property has no setter.
        _expressionValid = result != null;
        _total = result;
        RaisePropertyChanged(() => Total);

        Validate(() => Expression);
    }

    private bool ValidateExpression()
    {
        return ExpressionValid;
    }

    private void CancelDialog(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(null);
    }

    private bool CanSaveDialog(BaseDialogContent dialog)
    {
        // Ignores its argument, so SaveDialog can call it with null.
        return !HasErrors && !HasUnhandledErrors;
    }
    
    private async Task<bool> SaveDialog(BaseDialogContent dialog)
    {
        await Task.Delay(500);
        
        // Rechecks the validation errors after the delay, before recalculating.
        if (CanSaveDialog(null))
        {
            UpdateTotal();

            // The dialog stays open when this last calculation fails, so the expression error is shown.
            if (!ExpressionValid)
            {
                return false;
            }

            // The null-conditional call lets a save without a dialog still report success.
            dialog?.DialogContainer.SetResult(Total);
            return true;
        }

        return false;
    }

    #endregion
}
