/*
 * One row of the distribute-items dialog, holding an entered value for a single CompanySize. Each
 * change to Value makes the parent revalidate every row. The rule therefore always sees all
 * current values together, so fixing one row can clear the error on the others.
 */
using System.Linq;
using MireDex.Client.Utils;
using OMS.Models.Shared.Customer;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.SaleOrder.Edit.Dialogs.SaleOrderSplitDistributeItems;

public class SaleOrderSplitDistributeItemsCompanyValueViewModel : ValidationViewModel
{
    public SaleOrderSplitDistributeItemsCompanyValueViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, ViewParams viewParams)
        : base(validationManager, navigationManager, messenger, viewParams)
    {
    }
    
    /// <summary>
    /// Backing reference for ParentViewModel; the getter yields null until the dialog assigns
    /// itself while building its rows.
    /// </summary>
    private WeakReferenceEx<SaleOrderSplitDistributeItemsViewModel> _parentViewModel;

    public SaleOrderSplitDistributeItemsViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<SaleOrderSplitDistributeItemsViewModel>(value);
    }

    public CompanySize CompanySize { get; set; }

    private decimal? _value;

    /// <summary>
    /// The ActionRule attribute ties this property to ValidateValue. The parent is asked to
    /// revalidate only when SetProperty returns true for a changed value.
    /// </summary>
    [ActionRule(Action = "ValidateValue", ErrorMessage = "Sum of percents should be equal to 100")]
    public decimal? Value { get => _value; set { if (SetProperty(() => Value, ref _value, value)) ParentViewModel?.ValidateItems(); } }
    
    /// <summary>
    /// A row passes when it is empty or the mode is not percent-based. Otherwise the values of all
    /// rows, with empty ones counted as 0, must total exactly 100. Example: 50, 30, empty and 20
    /// make 100 and pass, while 50 and 30 alone make 80 and fail.
    /// </summary>
    private bool ValidateValue()
    {
        if (Value == null)
        {
            return true;
        }
        if (ParentViewModel.DistributeQtyType != Models.DistributeQtyType.BasedOnPercent)
        {
            return true;
        }
        return ParentViewModel.CompanyValues.Sum(x => x.Value ?? 0) == 100;
    }
}
