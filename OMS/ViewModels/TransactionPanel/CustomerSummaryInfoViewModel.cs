/*
 * Shows a customer's summary in the transaction panel: credit figures, contact details, recent
 * transactions, cards and hold status. These are read from the edited Model, showing zero or null
 * when it is absent. The commands open a recent transaction, or the customer's sale orders,
 * invoices or open-balance list, by writing the parent's customer data into ViewParams and then
 * asking NavigationExplorer to show the view. The hold display flags are derived from
 * CustomerHoldOnInfo and IsHoldOverriddenForOrder.
 */
namespace OMS.ViewModels.TransactionPanel
{
    using MireDex.Client.Commands;
    using MireDex.Client.Utils;
    using OMS.Domain.Base;
    using OMS.Domain.Models.Customer;
    using OMS.Domain.Models.RecentTransaction;
    using OMS.Models.Shared.Base;
    using OMS.Models.Shared.Customer;
    using OMS.Models.Shared.Filter.Customer;
    using OMS.Navigation;
    using OMS.Shared.Common;
    using OMS.Shared.Common.Enums.Customer;
    using OMS.Utils.Helpers.Messenger;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Navigation;
    using OMS.ViewModels.Core.Validation;
    using ViewParam = OMS.Utils.ViewParamsDefaultKeys;
    using System.Collections.Generic;

    public class CustomerSummaryInfoViewModel : EditViewModel<CustomerSummaryTransactionModel>
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ITransactionNavigationHelper _transactionPanelNavigationHelper;
        private CustomerHoldOnInfoModel? _customerHoldOnInfo;
        private bool _isHoldOverriddenForOrder;
        private WeakReferenceEx<TransactionPanelViewModel>? _parentViewModel;

        public CustomerSummaryInfoViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationExplorer navigationExplorer, Messenger messenger, ITransactionNavigationHelper transactionPanelNavigationHelper, NavigationManager navigationManager) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _transactionPanelNavigationHelper = transactionPanelNavigationHelper;
            _navigationExplorer = navigationExplorer;
        }

        /// <summary>
        /// Passes the clicked item, that item's own CanView flag and the parent's customer id to
        /// the navigation helper.
        /// </summary>
        public DelegateCommand OpenTransactionCommand => GetCommand<DelegateCommand, RecentTransactionItemModel>(() => OpenTransactionCommand,
              x =>
              {
                  _transactionPanelNavigationHelper.OpenTransaction(x, x.CanView, ParentViewModel.Customer?.Id);
              }
          );

        public DelegateCommand OpenCustomerInvoicesCommand => GetCommand<DelegateCommand>(() => OpenCustomerInvoicesCommand, OpenCustomerInvoices);

        public DelegateCommand OpenCustomerSaleOrdersCommand => GetCommand<DelegateCommand>(() => OpenCustomerSaleOrdersCommand, OpenCustomerSaleOrders);

        public DelegateCommand OpenCustomerOpenBalanceCommand => GetCommand<DelegateCommand>(() => OpenCustomerOpenBalanceCommand, OpenCustomerOpenBalance);


        /// <summary>
        /// The parent is held through WeakReferenceEx. The commands read Customer from it, and
        /// DestroyInternal sets it to null.
        /// </summary>
        public TransactionPanelViewModel? ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new(value);
        }

        public decimal CreditLimit => Model?.CreditLimit ?? 0;

        public decimal AvailableCredit => Model?.AvailableCredit ?? 0;

        public string? Note => Model?.CustomerNotes;

        public string PreferredDeliveryMethod => Model!.PreferredDeliveryMethod;

        /// <summary>
        /// A missing Model and a null balance both show as 0, not null.
        /// </summary>
        public decimal? OpenBalance => Model?.OpenBalance ?? 0;

        public int SaleOrdersCount => Model?.SaleOrdersCount ?? 0;

        public string? Phone => Model?.Phone;

        public string? Email => Model?.Email;

        public IList<RecentTransactionItemModel>? ResentTransations => Model?.ResentTransations;

        public IList<NameModel> CreditCards => Model?.CreditCards;
        public CustomerHoldOnInfoModel? CustomerHoldOnInfo
        {
            get => _customerHoldOnInfo;
            set
            {
                _customerHoldOnInfo = value;
                RaisePropertyChanged("CustomerHoldOnInfo");
            }
        }
        /// <summary>
        /// Changing this re-raises the four derived hold flags, since ShowOverriddenForOrderNote
        /// depends on it.
        /// </summary>
        public bool IsHoldOverriddenForOrder
        {
            get => _isHoldOverriddenForOrder;
            set
            {
                _isHoldOverriddenForOrder = value;
                RaisePropertyChanged("IsHoldOverriddenForOrder");
                RaiseHoldOnDisplayProperties();
            }
        }
        /// <summary>
        /// True only when past due is ignored and the amount is above zero. For example, PastDue 0
        /// with IgnorePastDue true gives false.
        /// </summary>
        public bool HasIgnoredPastDue => CustomerHoldOnInfo?.IgnorePastDue == true && CustomerHoldOnInfo.PastDue > 0;

        /// <summary>
        /// The header appears only for a hold reason other than None on an account that is not past
        /// due.
        /// </summary>
        public bool ShowOnHoldHeader => CustomerHoldOnInfo != null
            && CustomerHoldOnInfo.AccountPastDue == false
            && CustomerHoldOnInfo.HoldOnReason != CustomerHoldOnReason.None;

        /// <summary>
        /// The warning shows for any hold reason other than None, or for an ignored positive
        /// past-due amount even when the reason is None.
        /// </summary>
        public bool ShowAccountWarning => CustomerHoldOnInfo != null
            && (CustomerHoldOnInfo.HoldOnReason != CustomerHoldOnReason.None || HasIgnoredPastDue);

        public bool ShowOverriddenForOrderNote => IsHoldOverriddenForOrder
            && CustomerHoldOnInfo != null
            && CustomerHoldOnInfo.HoldOnReason != CustomerHoldOnReason.None;

        private void RaiseHoldOnDisplayProperties()
        {
            RaisePropertyChanged(() => HasIgnoredPastDue, false, true);
            RaisePropertyChanged(() => ShowOnHoldHeader, false, true);
            RaisePropertyChanged(() => ShowAccountWarning, false, true);
            RaisePropertyChanged(() => ShowOverriddenForOrderNote, false, true);
        }

        private void OpenCustomerSaleOrders()
        {
            // The sale orders view reads the whole customer object from ViewParams, while the
            // invoices view gets only its id.
            ViewParams![ViewParam.Customer] = ParentViewModel.Customer;

            _navigationExplorer.ShowSaleOrders();
        }

        private void OpenCustomerInvoices()
        {
            ViewParams![ViewParam.OpenInvoiceCustomerId] = ParentViewModel.Customer?.Id;

            _navigationExplorer.ShowInvoices();
        }

        /// <summary>
        /// Clears the parent link before the base teardown runs.
        /// </summary>
        protected override void DestroyInternal()
        {
            ParentViewModel = null;

            base.DestroyInternal();
        }

        private void OpenCustomerOpenBalance()
        {
            // The open-balance list is filtered by customer name, and the name is also passed on
            // separately. A missing customer gives a null name.
            string name = ParentViewModel.Customer?.Name;

            ViewParams![ViewParam.InputFilterParams] = new CustomerFilter() { Name = name };
            ViewParams![ViewParam.OpenCustomerListName] = name;

            _navigationExplorer.ShowCustomerList();
        }
    }
}
