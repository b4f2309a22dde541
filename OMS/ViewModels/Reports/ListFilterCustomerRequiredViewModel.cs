/*
 * A filter panel that requires a customer before its search command is enabled. Search asks the
 * weakly held parent list to refresh. The selected customer can be changed only inside this class,
 * by Clear resetting it. The required rule can be switched off through DisableCustomerValidation,
 * which lets CanSearch pass with no customer.
 */
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Customer;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Reports;

public class ListFilterCustomerRequiredViewModel : ValidationViewModel
{
    private WeakReferenceEx<IListViewModel> _parentViewModel;
    private CustomerShortDto _selectedCustomer;

    public ListFilterCustomerRequiredViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams) : base(validationManager, navigationManager, messenger, viewParams)
    {
    }

    public DelegateCommand SearchCommand => GetCommand(() => SearchCommand, Search, CanSearch);

    public IListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        // Each assignment wraps the value in a new weak reference, so the panel does not keep the
        // parent list alive.
        set => _parentViewModel = new WeakReferenceEx<IListViewModel>(value);
    }

    [RequiredRule(IsDisableValidationProperty = nameof(DisableCustomerValidation))]
    public CustomerShortDto SelectedCustomer
    {
        get => _selectedCustomer;
        private set => SetProperty(() => SelectedCustomer, ref _selectedCustomer, value);
    }

    public void Clear()
    {
        SelectedCustomer = null;
    }

    public bool CanSearch()
    {
        // Runs only the rule on SelectedCustomer; the command stays disabled until it passes.
        return Validate(() => SelectedCustomer) == ValidationResult.Successful;
    }

    public void Search()
    {
        // Nothing happens if the parent is unset or has been collected.
        ParentViewModel?.RefreshData();
    }

    public bool DisableCustomerValidation { get; set; }

}
