/*
 * Gives the sale order marker wizard a request view model by passing its validation, view params,
 * navigation, messenger and item service to CreateProductionMarkeredRequestViewModelBase.
 */
using MireDex.Client.Utils;
using OMS.Remote.Services.Item;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Base;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.SaleOrder.Edit.MarkerWizard;

/// <summary>
/// Declares no members of its own; all behavior comes from the base class.
/// </summary>
public class SaleOrderMarkerWizardRequestViewModel : CreateProductionMarkeredRequestViewModelBase
{
    #region Constructors
    public SaleOrderMarkerWizardRequestViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ItemService itemService)
        : base(validationManager, viewParams, navigationManager, messenger, itemService)
    {
    }
    #endregion
}
