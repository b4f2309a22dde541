/*
 * One row of the bulk-assign panel: it holds a single chosen customer and searches for customers
 * to offer in that row. Customers already chosen in any row of the parent panel are left out of
 * the search. Search results arrive in pages selected by the filter's Skip value. Choosing a
 * customer asks the parent to re-check its commands, and Remove asks the parent to drop this row.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Remote.Services.Customer;

namespace OMS.ViewModels.Item.ItemCustomer.AssignCustomer
{
    public class LinkedCustomerViewModel : ValidationViewModel
    {
        private readonly CustomerService _customerService;

        /// <summary>
        /// Read through ParentViewModel, whose getter yields null when no parent has been set.
        /// </summary>
        private WeakReferenceEx<LinkedItemsCustomersViewModel> _parentViewModel;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _customer;

        public DelegateCommand RemoveCommand => GetCommand(() => RemoveCommand, Remove);

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
                () => SearchCustomersByNameCommand, SearchCustomersByName);

        public LinkedCustomerViewModel(IValidationManager validationManager, NavigationManager navigationManager,
            Messenger messenger, ViewParams viewParams, CustomerService customerService)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _customerService = customerService;
        }

        public LinkedItemsCustomersViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<LinkedItemsCustomersViewModel>(value);
        }

        /// <summary>
        /// RequiredRule makes a row without a customer fail validation. The parent's CanSave needs
        /// every row valid, so every change asks the parent to re-query its commands.
        /// </summary>
        [RequiredRule] public CustomerShortDto Customer { get => _customer; set { SetProperty(() => Customer, ref _customer, value); ParentViewModel?.RaiseCanExecuteChanged(); } }

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set => SetProperty(() => Customers, ref _customers, value);
        }

        private void Remove()
        {
            ParentViewModel.RemoveCustomer(this);
        }

        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            // Collects customers chosen in all rows, this one included, and skips rows with no
            // customer or no Id. The search then leaves them out, so one customer cannot be picked
            // twice.
            var usedCustomerId = ParentViewModel.Customers
                .Where(x => x.Customer?.Id != null).Select(x => x.Customer.Id.Value).ToList();
            var customers = await _customerService.SearchCustomersByName(filter, 
                skipIds: usedCustomerId);

            // Skip 0 starts a new search and replaces the list. Example: Skip 0 returning 20
            // builds a new list, then Skip 20 appends the next page to it.
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
                RaisePropertyChanged(() => Customers);
            }
            else
            {
                Customers.AddRange(customers);
            }

            // An empty page gives false; any result gives true.
            return customers.Any();
        }
    }
}
