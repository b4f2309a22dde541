/*
 * Backs a dialog that collects how a customer price should be applied to profit-and-loss figures.
 * The caller passes a SaleOrderProfitAndLossModel under the key "InputModel". Initialization
 * defaults the mode to margin and picks estimated or actual cost as the base from the order
 * status. Margin and Markup carry required-validation attributes that are switched on or off by
 * the chosen price type. Saving persists nothing: it closes the window and hands the edited Model
 * back to the caller as the result.
 */
using System.Threading.Tasks;
using MireDex.Client.Extensions;
using MireDex.Client.Utils;
using OMS.Models.Shared.Enums;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Models;
using OMS.Domain.Models.SaleOrders.Cost;
using OMS.ViewModels.SaleOrder.Edit.Cost.Models;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.SaleOrder.Edit.Cost;

public class SaleOrderProfitAndLossApplyCustomerPriceViewModel : EditViewModel<ApplyCustomerProfitAndLossPriceModel>
{
    #region Variables

    /// <summary>
    /// Set only when an input model exists and its status is not the unprocessed one.
    /// </summary>
    private bool _isProcessedOrder;

    #endregion

    #region Constructors

    public SaleOrderProfitAndLossApplyCustomerPriceViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    #endregion

    #region Properties

    public bool IncludeExpenseAmount => Model.IncludeExpenseAmount;

    public bool IncludeExpenseAmountAndCalculatePercent => Model.IncludeExpenseAmountAndCalculatePercent;

    public ProfitAndLossCostType BaseCostType => Model.BaseCostType;

    public ApplyCustomerPriceType ApplyPriceType => Model.ApplyPriceType;

    public bool NotNeedMargin => ApplyPriceType != ApplyCustomerPriceType.ApplyMarkup;

    [RequiredRuleAttribute(IsDisableValidationProperty = nameof(NotNeedMargin))]
    public decimal? Margin { get => Model.Margin; set => SetProperty(() => Margin, () => Model.Margin, Model, value); }

    public bool NotNeedMarkup => ApplyPriceType != ApplyCustomerPriceType.ApplyMargin;

    [RequiredRuleAttribute(IsDisableValidationProperty = nameof(NotNeedMarkup))]
    public decimal? Markup { get => Model.Markup; set => SetProperty(() => Markup, () => Model.Markup, Model, value); }

    public bool IsProcessedOrder => _isProcessedOrder;

    protected SaleOrderProfitAndLossModel InputModel { get; set; }

    #endregion

    #region Methods

    protected override void InitViewParamsInternal()
    {
        // The lookup key comes from nameof, so the caller must pass the model under the exact
        // string "InputModel".
        InputModel = ViewParams.Get<SaleOrderProfitAndLossModel>(nameof(InputModel));
    }

    protected override Task<bool> InitializeInternal()
    {
        InitModel();
        // Set after InitModel so that this default replaces whatever the new model starts with.
        Model.ApplyPriceType = ApplyCustomerPriceType.ApplyMargin;

        // A missing input model also falls back to ActualCost, but IsProcessedOrder then stays
        // false.
        if (InputModel != null)
        {
            if (InputModel.Status.IsNotProcessed())
                Model.BaseCostType = ProfitAndLossCostType.EstimatedCost;
            else
            {
                Model.BaseCostType = ProfitAndLossCostType.ActualCost;
                _isProcessedOrder = true;
            }

        }
        else
            Model.BaseCostType = ProfitAndLossCostType.ActualCost;

        // The base initialization runs only after the model defaults are in place.
        return base.InitializeInternal();
    }

    #endregion

    #region Commands

    protected override Task<bool> Save(BaseChildControl window)
    {
        // IsCancel false marks the dialog as confirmed, and the caller reads the chosen settings
        // from Result.
        NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false, Result = Model });
        return Task.FromResult(true);
    }

    #endregion
}
