/*
 * Backs a panel that takes a payment from one customer: it shows the customer's name and balance,
 * hands amount entry and charging to an injected payment panel, and refreshes the balance after a
 * charge. The constructor binds the payment panel to this view model as a customer-owned payment
 * and starts its initialization without awaiting it. InitData sets the payment panel's owner from
 * the incoming parameter. Both InitData and the charge handler read the balance back through the
 * customer service using that owner id. Saving is gated by CanSave, which is rechecked whenever
 * the payment total changes.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DevExpress.Xpf.Editors;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Domain.Models;
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.Payment;
using OMS.Helpers.Report;
using OMS.Models.Shared.Customer;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.CustomerTransaction;
using OMS.ViewModels.Managers.CashRegister;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Customer
{
    public class CustomerPaymentPanel : DetailedPanelViewModel<ReceivePaymentModel>, ICustomerPaymentBasedViewModel
    {
        private readonly CustomerService _customerService;
        private readonly PaymentsPrintService _paymentsPrintService;
        private readonly CashRegisterManager _cashRegisterManager;
        private readonly MessageDialog _messageDialog;
        private readonly SecurityManager _securityManager;

        /// <summary>
        /// Backs PaymentDate, which carries a RequiredRule and is set to the current time by
        /// ClearDataInternal.
        /// </summary>
        private DateTime? _paymentDate;
        private string _name;
        private decimal _currentBalance;

        public CustomerPaymentPanel(
            IValidationManager validationManager,
            ViewParams viewParams,
            CustomerService customerService,
            NavigationManager navigationManager,
            Messenger messenger,
            IPaymentPanelViewModel paymentPanel,
            CashRegisterManager cashRegisterManager,
            MessageDialog messageDialog,
            PaymentsPrintService paymentsPrintService,
            SecurityManager securityManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _customerService = customerService;
            _cashRegisterManager = cashRegisterManager;
            _messageDialog = messageDialog;
            _paymentsPrintService = paymentsPrintService;
            _securityManager = securityManager;

            PaymentPanel = paymentPanel;

            PaymentPanel.UserType = UserType.Customer;
            PaymentPanel.ParentViewModel = this;
            // Forget starts the asynchronous initialization without waiting for it, so the
            // constructor can return while the payment panel is still loading.
            PaymentPanel.Initialize().Forget();

            // CanSave reads this total, so without this handler the save command would not notice
            // the total moving between zero and a positive amount.
            PaymentPanel.PaymentViewModel.TotalChanged.Add((sender, e) =>
            {
                RaiseCanExecuteChanged();
            });

            PaymentPanel.PaymentViewModel.ChargePaymentApproved.Add(OnChargePaymentApproved);
        }
        
        public long? PaymentId { get; set; }
        public bool CanAddPayment { get; set; }
        public bool CanWriteOffPayment { get; set; }
        public bool ShowPaymentsPanel { get; set; }
        public IPaymentPanelViewModel PaymentPanel { get; set; }

        public decimal SubTotal { get; set; }
        public decimal TaxAmount { get; set; }
        public decimal Total { get; set; }

        public string Name
        {
            get => _name;
            private set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public decimal CurrentBalance
        {
            get => _currentBalance;
            private set
            {
                _currentBalance = value;
                RaisePropertyChanged(() => CurrentBalance);
            }
        }

        [RequiredRule]
        public DateTime? PaymentDate
        {
            get => _paymentDate;
            private set => SetProperty(() => PaymentDate, ref _paymentDate, value);
        }
        public bool SimulatePaymentEdit { get; set; }

        /// <summary>
        /// Both conditions must hold: a total of 0 or less, or a missing date, keeps saving
        /// disabled.
        /// </summary>
        protected override bool CanSave()
        {
            return PaymentDate.HasValue && PaymentPanel.PaymentViewModel.Total > 0;
        }

        /// <summary>
        /// Returns the panel to a blank entry: the payment panel is hidden and reset, the date
        /// defaults to now and the memo is emptied.
        /// </summary>
        protected override void ClearDataInternal()
        {
            PaymentPanel.HidePaymentPanel();
            PaymentPanel.PaymentViewModel.Reset();
            PaymentDate = DateTime.Now;
            PaymentPanel.PaymentViewModel.Memo = null;
        }

        /// <summary>
        /// Only the two recognized parameter types set the owner and name. Any other parameter
        /// leaves OwnerId as it was, so the balance is loaded for the previous owner or, with no
        /// owner, not loaded at all.
        /// </summary>
        protected override async Task InitData(object param)
        {
            switch (param)
            {
                case CustomerTransactionTabItemViewModel customerPanelViewModel:
                    PaymentPanel.UserType = UserType.Customer;
                    PaymentPanel.OwnerId = customerPanelViewModel.Id;
                    Name = customerPanelViewModel.CustomerName;
                    break;
                case CustomerShortDto customerModel:
                    PaymentPanel.UserType = UserType.Customer;
                    PaymentPanel.OwnerId = customerModel.Id;
                    Name = customerModel.Name;
                    break;
            }
            if (PaymentPanel.OwnerId != null)
            {
                // The returned amount replaces the displayed balance; the two false arguments are
                // passed to the customer service unchanged.
                var balance = await _customerService.GetCustomerBalance(PaymentPanel.OwnerId.Value, false, false);
                CurrentBalance = balance;
            }
            // The payment entry is reset after the owner is set, so amounts entered for an earlier
            // customer are not carried over.
            PaymentPanel.PaymentViewModel.Reset();
        }

        /// <summary>
        /// This panel reports true through the payment interface for every payment.
        /// </summary>
        public bool SkipCreditCardOverpaymentValidation => true;

        public void RecalculateWriteOffForItems() {}
        public void WriteOffPaymentChanged() {}

        /// <summary>
        /// Asks the user before charging. Only a No answer marks the model canceled; any other
        /// result lets the charge proceed. The owner id is read with Value, so InitData must set
        /// OwnerId before this runs, or an InvalidOperationException is thrown.
        /// </summary>
        public Task InitMerchantPaymentModel(MerchantPaymentInitModel model)
        {
            var mResult = _messageDialog.Show(
                "After the Payment is charged, it will be saved automatically. Do you want to charge a Payment?",
                MessageType.Question);

            model.CustomerId = PaymentPanel.OwnerId!.Value;
            model.Canceled = mResult == System.Windows.MessageBoxResult.No;
            model.BusinessObjectType = BusinessObjectType.Payment;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Returns null when there is no current user.
        /// </summary>
        public long? GetWarehouseId()
        {
            return _securityManager.CurrentUser?.WarehouseId;
        }
        
        /// <summary>
        /// Runs after a charge is approved. Because the method is async void, a failure while
        /// reading the balance does not reach the code that raised the event.
        /// </summary>
        private async void OnChargePaymentApproved(object sender, ChargePaymentApprovedEventArgs e)
        {
            // The entry is reset before the balance request, so the panel is cleared even while
            // the balance is still loading.
            PaymentPanel.PaymentViewModel.Reset();
            // The customer's transaction list reloads on this message, so the saved payment shows.
            Messenger.Send(EventMessageTypes.CustomerTransactionsChanged, true);
            // The balance is read again from the service rather than adjusted locally, so it
            // reflects the charge as stored.
            if (PaymentPanel.OwnerId != null)
            {
                var balance = await _customerService.GetCustomerBalance(PaymentPanel.OwnerId.Value, false, false);
                CurrentBalance = balance;
            }
        }
    }
}
