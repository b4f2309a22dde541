using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Models.Payment;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Payments.SaleOrderPayments;

namespace OMS.ViewModels.Invoice.BulkPayments
{
    /// <summary>
    /// Whose orders a bulk payment pays.
    /// </summary>
    public enum OrderType
    {
        Customer = 0,
        Vendor = 1,
        TruckingTarget = 2,
    }

    /// <summary>
    /// What a payment is initialized with: the balance it is taken against.
    /// </summary>
    public interface IPaymentInitializationData
    {
        decimal BalanceAmount { get; }
    }

    public class PaymentInitializationData : IPaymentInitializationData
    {
        public decimal BalanceAmount { get; set; }
    }

    /// <summary>
    /// A location of the customer's that a payment tender can be taken at.
    /// </summary>
    public interface ICustomerOtherLocation
    {
        long? Id { get; }

        string Name { get; }

        bool? Default { get; }
    }

    public class CustomerOtherLocationModel : ICustomerOtherLocation
    {
        public long? Id { get; set; }

        public string Name { get; set; }

        public bool? Default { get; set; }

        public long? CustomerId { get; set; }

        /// <summary>
        /// The location as a tender's store location.
        /// </summary>
        public StoreLocationDto ToStoreLocationDto() => new StoreLocationDto(Id ?? 0, Name);
    }

    /// <summary>
    /// Which customer's locations are read.
    /// </summary>
    public class CustomerOtherLocationFilter
    {
        public long? CustomerId { get; set; }
    }

    /// <summary>
    /// The locations that changed on the server.
    /// </summary>
    public class CustomerOtherLocationChanges
    {
        public IList<long> ChangedIds { get; set; } = new List<long>();
    }

    /// <summary>
    /// The changes the server reported, by the name of the service whose data changed.
    /// </summary>
    public class AggregateClosure
    {
        public IList<string> ServiceClientNames { get; set; } = new List<string>();

        public bool Contains(string serviceClientName) => ServiceClientNames?.Contains(serviceClientName) == true;
    }

    /// <summary>
    /// The names the server's change notices give its services.
    /// </summary>
    public static class ApiClient
    {
        public static class ServiceClientName
        {
            public const string CustomerOtherLocationChanges = nameof(CustomerOtherLocationChanges);
        }
    }

    /// <summary>
    /// The payment panel's tenders as one of each kind: the first cash, check and card tender, or a
    /// blank one that no part holds while its list is empty (reading adds no part); AddCash makes the
    /// cash tender an amount is taken as; and the credit applied.
    /// </summary>
    public class InvoiceBulkPaymentTenders
    {
        private readonly IPaymentViewModel _payment;

        public InvoiceBulkPaymentTenders(IPaymentViewModel payment)
        {
            _payment = payment;
        }

        public PaymentCashModel Cash => _payment.Cash.FirstOrDefault()?.Model ?? new PaymentCashModel();

        /// <summary>
        /// The first cash tender, created when there is none.
        /// </summary>
        public PaymentCashModel AddCash()
        {
            if (!_payment.Cash.Any())
            {
                var cash = DependencyLocatorBase.DependencyContainer.Resolve<PaymentCashViewModel>();
                cash.ParentViewModel = _payment;
                cash.Model = new PaymentCashModel();
                cash.Index = 1;
                _payment.Cash.Add(cash);
            }

            return _payment.Cash.First().Model;
        }

        public PaymentCheckModel Check => _payment.Checks.FirstOrDefault()?.Model ?? new PaymentCheckModel();

        public PaymentCreditCardModel CreditCard => _payment.Cards.FirstOrDefault()?.Model ?? new PaymentCreditCardModel();

        /// <summary>
        /// The credit applied to the payment.
        /// </summary>
        public PaymentBaseModel CreditPayment => new PaymentBaseModel { Amount = _payment.TotalCredit };
    }
}
