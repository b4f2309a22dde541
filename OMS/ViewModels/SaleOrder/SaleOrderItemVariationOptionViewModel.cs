/*
 * Wraps one answer option of a sale order item variation for display. Text, amount and checked
 * state are read straight from the model. ShowAmount and ParentViewModel are set from outside by
 * the parent variation view model after it resolves this instance from the container.
 */
using OMS.Domain.Models.SaleOrders;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.SaleOrder;

public class SaleOrderItemVariationOptionViewModel : EditViewModel<SaleOrderItemVariationOptionModel>
{
    public SaleOrderItemVariationOptionViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams,
        navigationManager, messenger)
    {
    }

    public bool ShowAmount { get; set; }

    public string Text
    {
        get { return Model.Text; }
    }

    public decimal? Amount
    {
        get { return Model.Amount; }
    }

    public bool IsChecked
    {
        get { return Model.IsChecked; }
    }

    public SaleOrderItemVariationViewModel ParentViewModel { get; set; }
}
