/*
 * Carries a payment to save for an owner and optional warehouse: cash, check and card parts as
 * arrays, applied credit amounts, linked documents, sales representative, user type, related
 * receive-payment ids, memo and optional date, plus flags for applying account payment to open
 * invoices and skipping the cash register.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Payment.Save
{
    public class PaymentContract
    {
        public long? OwnerId { get; set; }

        public long? WarehouseId { get; set; }

        public bool AutomaticallyApplyPaymentFromAccountToOpenInvoices { get; set; }

        public bool SkipCashRegister { get; set; }
        
        public PaymentCashContract[] InCash { get; set; }

        public PaymentCheckContract[] ByChecks { get; set; }

        public PaymentCreditCardContract[] ByCards { get; set; }

        public IList<AppliedCreditAmount> CreditAmounts { get; set; }

        public IList<NameDto> Documents { get; set; }

        public long? SalesRepresentativeId { get; set; }

        public UserType UserType { get; set; }

        public IList<long> ReceivePaymentIds { get; set; }

        public string Memo { get; set; }

        public System.DateTime? PaymentDate { get; set; }
    }
}
