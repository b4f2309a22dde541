/*
 * Lists vouchers and filters them by voucher number and customer. The customer picker is fed by a
 * paged name search. A company setting read at startup decides whether that search returns
 * customer display names. Creating vouchers opens a separate dialog, after which the list is
 * reloaded.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Vouchers;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Resources;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Vouchers;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.View.Core.Controls.Dialog;
using OMS.Core.Providers;
using OMS.Utils.Helpers.Messenger;
using OMS.Remote.Services.Interfaces;
using OMS.Utils;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;
using System.Linq;
using OMS.Models.Shared.Settings;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Vouchers
{
    /// <summary>
    /// Search results are already the list item type and are passed through unchanged.
    /// </summary>
    public class VoucherListViewModel : ListViewModel<VoucherListItemDto, VoucherFilter, VoucherListItemDto>
    {
        #region Поля

        private string _number;
        private CustomerShortDto _selectedCustomer;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private readonly CustomerService _customerService;
        private readonly CompanySettingsProvider _companySettingsProvider;

        #endregion

        #region Ctor

        public VoucherListViewModel(ViewParams viewParams,
            VoucherService service,
            NavigationManager navigationManager,
            Messenger messenger,
            CustomerService customerService,
            CompanySettingsProvider companySettingsProvider) : base(viewParams, service, navigationManager, messenger)
        {
            _customerService = customerService;
            _companySettingsProvider = companySettingsProvider;
        }

        #endregion

        #region Команды

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

        #endregion

        #region Публичные свойства

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set
            {
                _customers = value;
                RaisePropertyChanged(() => Customers);
            }
        }

        public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); } }

        public string Number { get => _number; set { _number = value; RaisePropertyChanged(() => Number); } }

        /// <summary>
        /// Plain auto-property, so InitializeInternal raises its change by hand once the setting is
        /// read.
        /// </summary>
        public bool ShowCustomerDisplayName { get; set; }

        #endregion

        #region Overrides

        /// <summary>
        /// The typed voucher number is sent in the filter's Name field. A null customer clears the
        /// customer filter.
        /// </summary>
        protected override void ApplySearchParams()
        {
            Filter.Name = Number;
            Filter.CustomerId = SelectedCustomer?.Id;
        }

        /// <summary>
        /// The setting must be loaded before any customer search, because SearchCustomersByName
        /// passes it to the service.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            var settings = await _companySettingsProvider.Get();
            ShowCustomerDisplayName = settings.ShowCustomerDisplayNameOnOrders;
            RaisePropertyChanged(() => ShowCustomerDisplayName);
            return true;
        }

        /// <summary>
        /// The dialog result is not used, and the list is refreshed whether or not vouchers were
        /// created.
        /// </summary>
        protected override async void ShowEditDialog()
        {
            var dialog = new DialogControl<List<long>>(typeof(VoucherEditDialog));
            await dialog.ShowDialog<object>(null, Resources.Dictionary.t_Voucher);
            await RefreshData();
        }

        /// <summary>
        /// Writes the backing fields directly and raises each change by name, then runs one search
        /// with the cleared filter.
        /// </summary>
        protected override async Task ClearFilter()
        {
            _number = null;
            RaisePropertyChanged(nameof(Number));

            _selectedCustomer = null;
            RaisePropertyChanged(nameof(SelectedCustomer));

            await Search();
        }

        protected override IEnumerable<VoucherListItemDto> MapSearchResultToItems(IEnumerable<VoucherListItemDto> items) => items;

        #endregion

        #region Private

        /// <summary>
        /// A Skip of 0 replaces the customer list and later pages are appended. Returns whether
        /// this page had any customers.
        /// </summary>
        async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var items = await _customerService.SearchCustomersByName(filter, false, returnCustomerDisplayName: ShowCustomerDisplayName);

            if (filter.Skip == 0)
            {
                Customers = [.. items];
            }
            else
            {
                Customers.AddRange(items);
            }

            return items.Any();
        }

        #endregion
    }

}
