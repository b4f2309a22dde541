/*
 * One customer row of the statement dialog. It holds a single customer chosen through a paged name
 * search and keeps a weak link back to the dialog that owns it.
 */
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common;
using OMS.Utils;

namespace OMS.ViewModels.Customer.CustomerStatements;

public class CreateCustomerStatementCustomerViewModel : NotificationObject
{
    private readonly CustomerService _customerService;

    /// <summary>
    /// A weak reference, so that the row does not keep the owning dialog alive. ParentViewModel
    /// returns null when no parent was set or the target is gone.
    /// </summary>
    private WeakReferenceEx<CreateCustomerStatementViewModel> _parentViewModel;

    private CustomerShortDto _selectedCustomer;

    private ObservableRangeCollection<CustomerShortDto> _customers;

    public CreateCustomerStatementCustomerViewModel(CustomerService customerService)
    {
        _customerService = customerService;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

    public CreateCustomerStatementViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CreateCustomerStatementViewModel>(value);
    }

    /// <summary>
    /// This raises no notification; the dialog reads it directly when it checks whether saving is
    /// allowed and when it gathers ids.
    /// </summary>
    public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set => _selectedCustomer = value; }

    public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set => _customers = value; }

    /// <summary>
    /// A page with Skip 0 replaces the list and raises the change, and later pages are appended
    /// with AddRange. The method returns false when the page is empty.
    /// </summary>
    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var result = await _customerService.SearchCustomersByName(filter, false);
        
        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(result);
            RaisePropertyChanged(() => Customers);
        }
        else
        {
            Customers.AddRange(result);
        }
        
        return result.Any();
    }
}
