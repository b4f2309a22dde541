/*
 * Customer search lists for the point-of-sale screen. The base class turns SearchQuery, which can
 * be seeded from the view's input parameter, into a name-only customer filter covering every
 * active state and including proforma and in-review invoices and billing addresses. It asks for
 * balances only when ShowOpenBalance is set. After a first-page load it preselects the first
 * customer. The modal not-found dialog returns a customer id through its dialog container: either
 * a customer just created in the quick-add window or the selected row, and cancelling returns
 * null. A blank search clears the list.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Customer;
using OMS.Remote.Services.Customer;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Base.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Interfaces;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs
{
    public abstract class PointOfSaleCustomerListBaseViewModel : ListViewModel<CustomerDto, CustomerFilter, CustomerDto>
    {
        private string _searchQuery;
        private bool _showOpenBalance;
        protected readonly NavigationExplorer NavigationExplorer;

        public PointOfSaleCustomerListBaseViewModel(
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            CustomerService customerService,
            NavigationExplorer navigationExplorer) : 
            base(viewParams, customerService, navigationManager, messenger)
        {
            NavigationExplorer = navigationExplorer;
        }

        /// <summary>
        /// Get-only with no initializer, so both commands are null unless a derived class overrides
        /// them.
        /// </summary>
        public virtual DelegateCommand AddCustomerCommand { get; }
        public virtual DelegateCommand AddItemToOrderCommand { get; }
        public string SearchQuery { get => _searchQuery; set { _searchQuery = value; RaisePropertyChanged(() => SearchQuery); } }
        public bool ShowOpenBalance => _showOpenBalance;
        public override string NoItemsMessage =>
            string.Format(Resources.Dictionary.m_systemCouldNotFindCustomerByPhone, Filter.CustomerPhone);

        protected override void InitViewParamsInternal()
        {
            // Written to the field directly, so seeding the query raises no PropertyChanged.
            if (ViewParams.HasValue<string>(ViewParams.InputParameter))
                _searchQuery = ViewParams.Get<string>(ViewParams.InputParameter);
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            // The typed text becomes the name criterion, and SearchByNameCriteriaOnly is set along
            // with it.
            Filter.Name = _searchQuery;
            Filter.ActiveState = ActiveState.All;
            Filter.SearchByNameCriteriaOnly = true;
            Filter.IncludeProformaInvoices = true;
            Filter.IncludeInReviewInvoices = true;
            Filter.LoadBillingAddress = true;
            // Balances are calculated only when ShowOpenBalance is true.
            Filter.CalculateCustomerBalance = ShowOpenBalance;
            // Re-raised on each search so the empty-list message reflects the current filter.
            RaisePropertyChanged(() => NoItemsMessage, false);
        }

        /// <summary>
        /// Search results and list items share the CustomerDto type, so they pass through
        /// unchanged.
        /// </summary>
        protected override IEnumerable<CustomerDto> MapSearchResultToItems(IEnumerable<CustomerDto> items)
        {
            return items;
        }

        protected override async Task ActionAfterLoad(bool concat)
        {
            await base.ActionAfterLoad(concat);
            // Skip of zero means a fresh first page; for example, loading a later page with Skip
            // 50 keeps the user's current selection.
            if (Filter.Skip == 0 && Items.Count > 0)
            {
                SelectedModel = Items.FirstOrDefault();
            }
        }
    }

    public class PointOfSaleCustomerNotFoundDialogViewModel : PointOfSaleCustomerListBaseViewModel
    {
        public PointOfSaleCustomerNotFoundDialogViewModel(
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            CustomerService customerService,
            NavigationExplorer navigationExplorer) : 
            base(viewParams, navigationManager, messenger, customerService, navigationExplorer)
        {
            ViewMode = ViewMode.Modal;
        }

        public override DelegateCommand AddCustomerCommand => GetCommand(() => AddCustomerCommand, AddCustomer);
        public override DelegateCommand CancelCommand => GetCommand(() => CancelCommand, CancelDialog);
        public override DelegateCommand AddItemToOrderCommand => GetCommand(() => AddItemToOrderCommand, AddItemToOrder);

        /// <summary>
        /// Hands the current search text, an input flag and the customer company type to the
        /// quick-add window through ViewParams.
        /// </summary>
        private void AddCustomer(BaseDialogContent dialog)
        {
            ViewParams["AddNewSearch"] = SearchQuery;
            ViewParams[ViewParams.InputParameter] = true;
            ViewParams["OrderType"] = CompanyType.Customer;
            
            var result = NavigationExplorer.ShowQuickAddCustomerWindow();
            // Result is a nullable bool; only an explicit true continues, and a new customer with
            // no id leaves the dialog open.
            if (result.Result.HasValue && result.Result.Value)
            {
                var customer = result.GetOutputResult<CustomerShortDto>();
                if (customer?.Id == null)
                    return;
                
                dialog?.DialogContainer.SetResult(customer.Id.Value);
            }
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            // A blank or whitespace query sets NeedToClearItems, so no stale results remain in the
            // list.
            NeedToClearItems = string.IsNullOrWhiteSpace(SearchQuery);
        }

        private void CancelDialog(BaseDialogContent dialog)
        {
            // A null result tells the caller the dialog was cancelled.
            dialog?.DialogContainer.SetResult(null);
        }

        private void AddItemToOrder()
        {
            if (SelectedModel?.Id == null)
                return;

            // The command receives no dialog argument, so the owning dialog is looked up from this
            // view model; if none is found, nothing happens.
            NavigationManager.FindOwnerDialogByViewModel(this)?.DialogContainer.SetResult(SelectedModel.Id.Value);
        }
    }
}
