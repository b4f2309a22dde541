/*
 * Dialog view model that assigns one customer type to a set of customers, or removes it from them;
 * the customer ids arrive through the view parameters. A paged name search fills CustomerTypes,
 * and the user picks an entry into CustomerType. Picking a type enables both the apply and delete
 * commands. Each command sends the ids and the chosen type id to the customer service. The window
 * closes only when the service returns true.
 */
using MireDex.Client.Commands;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter.Dictionary;

namespace OMS.ViewModels.Customer.CustomerEditViewModel;

public partial class AddCustomerTypeViewModel : BaseViewModel
{
    private readonly CustomerService _service;
    private readonly CustomerTypeService _customerTypeService;
    private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
    private CustomerTypeDto _customerType;
    /// <summary>
    /// Ids of the customers being changed, read from the "InputParameter" view parameter; it stays
    /// null until InitViewParamsInternal is called.
    /// </summary>
    private List<long> selectedIds;

    public AddCustomerTypeViewModel(
        CustomerService service,
        CustomerTypeService customerTypeService,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger)
        : base(navigationManager, messenger, viewParams)
    {
        _service          = service;
        _customerTypeService = customerTypeService;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomerTypesByNameCommand => GetAsyncCommand(() => SearchCustomerTypesByNameCommand, SearchCustomerTypesByName);

    public AsyncDelegateCommand<BaseChildControl> ApplyCommand => GetAsyncCommand(() => ApplyCommand, Apply, CanApply);

    public AsyncDelegateCommand<BaseChildControl> DeleteCommand => GetAsyncCommand(() => DeleteCommand, Delete, CanDelete);

    /// <summary>
    /// The setter raises no change notification, so SearchCustomerTypesByName raises it itself
    /// after it swaps in a new collection.
    /// </summary>
    public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get => _customerTypes; set => _customerTypes = value; }

    public CustomerTypeDto CustomerType { get => _customerType; set { _customerType = value; RaisePropertyChanged(() => CustomerType); } }

    protected override void InitViewParamsInternal()
    {
        selectedIds = ViewParams.Get<List<long>>("InputParameter");
    }

    /// <summary>
    /// Only the name part of the filter goes to the service; Skip is used here only to choose
    /// between replacing and appending. A first page (Skip 0) replaces the list and notifies the
    /// view, and later pages are added to the existing collection. The result tells the caller
    /// whether this page had any items, so an empty page returns false.
    /// </summary>
    private async Task<bool> SearchCustomerTypesByName(SearchFilterModel filter)
    {
        var result = await _customerTypeService.Search(new CustomerTypeFilter(filter.GetNameFilter()));

        if (filter.Skip == 0)
        {
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(result);
            RaisePropertyChanged(() => CustomerTypes);
        }
        else
        {
            CustomerTypes.AddRange(result);
        }

        return result.Any();
    }

    /// <summary>
    /// Sets the chosen customer type on the selected customers and closes the dialog once saved.
    /// </summary>
    private async Task Apply(BaseChildControl window)
    {
        // When the service returns false the window stays open, so the user can retry or change
        // the selection.
        if (await _service.SaveCustomersType(new CustomerChangeTypeDto { Ids = selectedIds, CustomerTypeId = _customerType?.Id }))
        {
            NavigationManager.CloseWindow(window);
        }
    }

    /// <summary>
    /// Clears the customer type of the selected customers and closes the dialog once saved.
    /// </summary>
    private async Task Delete(BaseChildControl window)
    {
        // The selected type id is sent along with the ids, the same as for Apply.
        if (await _service.DeleteCustomersType(new CustomerChangeTypeDto { Ids = selectedIds, CustomerTypeId = _customerType?.Id }))
        {
            NavigationManager.CloseWindow(window);
        }
    }

    /// <summary>
    /// CanApply and CanDelete both depend only on whether a type is selected.
    /// </summary>
    private bool CanApply(BaseChildControl window)
    {
        return _customerType != null;
    }

    private bool CanDelete(BaseChildControl window)
    {
        return _customerType != null;
    }
}
