/*
 * Holds a check or refund payment part tied to a customer or vendor: its number, dates, bank and
 * ledger accounts, amount, and the payment or customer credit it refunds. It also carries sync
 * state, merchant ids and warehouse links. It always reports BusinessObjectType as
 * PaymentPartCheck, whatever its data. Copy gives the copy its own set of fields but shares every
 * referenced object with the original. ToString shows the check number.
 */
using System;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Models.Payment
{
    public class CheckModel : IdModel, ISyncEntityViewModel, IIdModel
    {
        #region Properties
        public long? CustomerId { get; set; }
        public long? VendorId { get; set; }
        public RefundType Type { get; set; }
        public string Number { get; set; }
        public string OwnerName { get; set; }
        public DateTime? CheckDate { get; set; }
        public DateTime? DueDate { get; set; }
        public ChartOfAccountShortInfoDto BankAccount { get; set; }
        public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }
        public decimal? Amount { get; set; }
        public string Memo { get; set; }
        public decimal OverPayment { get; set; }
        public AvailableToRefundPayment Payment { get; set; }
        public Domain.Models.CustomerCredit.CustomerCreditListItemModel CustomerCredit { get; set; }
        public long? RelatedCustomerCreditId { get; set; }
        public bool NotNeedCustomerCredit { get; set; }
        public string MerchantTransactionId { get; set; }
        public Guid? PaymentPartIdentifier { get; set; }
        /// <summary>
        /// Computed rather than stored, so no other field can change it and it always reads
        /// PaymentPartCheck.
        /// </summary>
        public BusinessObjectType BusinessObjectType => BusinessObjectType.PaymentPartCheck;
        public EntitySyncStatus SyncStatus { get; set; }
        public DateTime? LastSyncDate { get; set; }
        public bool SkipSync { get; set; }
        public long? MerchantPaymentId { get; set; }
        public long? WarehouseId { get; set; }
        public WarehouseDto Warehouse { get; set; }
        public bool DoNotChargeMerchant { get; set; }
        public NameDto SourceOrder { get; set; }
        public long? CreditCardCreditReceivePaymentId { get; set; }
        public decimal? MaxAmount { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// A shallow copy: the copy shares the referenced account, payment and warehouse objects.
        /// </summary>
        public CheckModel Copy()
        {
            // Assigning a new value on the copy, such as copy.Amount = 50 or a different
            // BankAccount object, leaves the original untouched. Only changes made inside a shared
            // referenced object are seen by both.
            return (CheckModel)MemberwiseClone();
        }

        #region bug 4438
        public override string ToString()
        {
            // Text built from the model shows the check number, and a check without a number shows
            // nothing.
            return Number;
        }
        #endregion
        #endregion
    }
}
