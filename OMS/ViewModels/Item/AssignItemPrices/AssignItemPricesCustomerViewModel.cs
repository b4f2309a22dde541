/*
 * Backs one customer row inside a bulk customer-pricing screen, letting the user pick a customer
 * through a paged name search and remove the row from its parent. Search results fill Customers
 * page by page. The parent is reached through ParentViewModel, which must be set before the delete
 * command runs.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.Pricing;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Item.AssignItemPrices
{
    public class AssignItemPricesCustomerViewModel: EditViewModel<CustomerShortDto>
    {
        #region Fields

        private readonly CustomerService _customerService;

        /// <summary>
        /// ParentViewModel reads this wrapper's Target through a null-conditional, so it returns
        /// null until a parent has been assigned.
        /// </summary>
        private WeakReferenceEx<BulkPriceUpdateCustomerPricingViewModel> _parentViewModel;

        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _customer;

        private string _parentCustomerName;

        #endregion

        #region Constructors

        public AssignItemPricesCustomerViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
            CustomerService customerService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _customerService = customerService;
        }

        #endregion

        #region Commands

        /// <summary>
        /// The command passes a SearchFilterModel whose Skip decides whether the list is replaced
        /// or extended.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);
            }
        }

        public DelegateCommand DeleteCustomerCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => DeleteCustomerCommand, DeleteCustomer);
            }
        }

        #endregion

        #region Properties

        public BulkPriceUpdateCustomerPricingViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<BulkPriceUpdateCustomerPricingViewModel>(value);
            }
        }

        public CustomerShortDto Customer
        {
            get
            {
                return _customer;
            }
            set => SetProperty(() => Customer, ref _customer, value);
        }

        public string ParentCustomerName
        {
            get
            {
                return _parentCustomerName;
            }
        }

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get
            {
                return _customers;
            }
            set => SetProperty(() => Customers, ref _customers, value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Paged search: Skip 0 starts a new list, and any later Skip appends. For example, Skip 0
        /// with Take 20 replaces Customers, then Skip 20 adds the next page. A Skip above zero
        /// needs Customers to already exist, or AddRange is called on null. The result is true when
        /// the page held at least one customer, so an empty page tells the caller that paging has
        /// ended.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var result = await _customerService.SearchCustomersByName(filter);

            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(result);
            }
            else
            {
                Customers.AddRange(result);
            }

            return result.Any();
        }

        private void DeleteCustomer()
        {
            // Hands this row to the parent to remove. ParentViewModel must be set here, since the
            // call is not null-guarded.
            ParentViewModel.RemoveCustomer(this);
        }

        #endregion
    }
}
