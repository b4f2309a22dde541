namespace OMS.Domain.Models.SaleOrders.PointOfSale
{
    using OMS.Domain.Enums.Orders;
    using OMS.Domain.Models.Payment;
    using System.Collections.Generic;

    /// <summary>
    /// Input for the point-of-sale completion dialog. Several amount properties change meaning with
    /// IsRefund, so read IsRefund before reading any amount.
    /// </summary>
    public class PosTransactionCompletedDialogInputModel
    {
        public string SaleOrderNumber { get; set; }

        /// <summary>
        /// Value can be SO Total or Refund. Value based on IsRefund flag.
        /// If Overpayment greater than 0 then SO Total.
        /// </summary>
        public decimal Total { get; set; }

        /// <summary>
        /// Value can be AmountDue or CashRefund. Value based on IsRefund flag.
        /// If value greater than 0 then AmountDue.
        /// </summary>
        public decimal? AmountDue { get; set; }

        /// <summary>
        /// Value can be Accepted or TransactionTotal. Value based on IsRefund flag.
        /// If value greater than 0 then Accepted.
        /// </summary>
        public decimal? Accepted { get; set; }

        /// <summary>
        /// Value can be OverPayment or CreditCardRefund. Value based on IsRefund flag.
        /// If Refund then CreditCardRefund.
        /// </summary>
        public decimal? OverPayment { get; set; }

        /// <summary>
        /// Contains displayed print types
        /// </summary>
        public IEnumerable<OrderPrintDialogTypes> PrintTypes { get; set; }

        /// <summary>
        /// Flag indicates the refund flow
        /// </summary>
        public bool IsRefund { get; set; }

        /// <summary>
        /// Refund value for cash
        /// </summary>
        public decimal? CashRefund { get; set; }

        /// <summary>
        /// Flag indicated that cash was used for refund
        /// </summary>
        public bool HasCashRefund { get; set; }

        /// <summary>
        /// Refund credit cards list
        /// </summary>
        public IList<PaymentCreditCardModel> CreditCards { get; set; }

        /// <summary>
        /// Flag indicated that credit card was used for refund
        /// </summary>
        public bool HasCreditCardRefund { get; set; }

        /// <summary>
        /// Refund checks list
        /// </summary>
        public IList<PaymentCheckModel> Checks { get; set; }

        /// <summary>
        /// Flag indicated that checks were used for refund
        /// </summary>
        public bool HasCheckRefund { get; set; }

        /// <summary>
        /// Refund value for account
        /// </summary>
        public decimal? AccountRefund { get; set; }

        /// <summary>
        /// Account name for refund
        /// </summary>
        public string AccountName { get; set; }

        /// <summary>
        /// Flag indicated that account was used for refund
        /// </summary>
        public bool HasAccountRefund { get; set; }

        public bool FullReturn { get; set; }

        public bool ContainsReturn { get; set; }

        /// <summary>
        /// Flag indicated that overpayment was applied to the account as Account Deposit
        /// </summary>
        public bool ApplyOverpaymentToAccount { get; set; }

        /// <summary>
        /// True when any one of the four refund kinds is flagged. A refund amount that is set
        /// without its Has flag does not count here.
        /// </summary>
        public bool HasRefund => this.HasCashRefund || this.HasCheckRefund || this.HasCreditCardRefund ||
                                 this.HasAccountRefund;

        /// <summary>
        /// Flag indicated that credit was used in the transaction
        /// </summary>
        public bool HasUsedCredit { get; set; }

        /// <summary>
        /// Contains payment model data that was used in the transaction
        /// Filled for the refund flow only
        /// </summary>
        public ReceivePaymentModel PaymentModel { get; set; }



        /// <summary>
        /// Nullable, so a transaction with no owner leaves this null rather than zero.
        /// </summary>
        public long? OwnerId { get; set; }

        public bool CanCreatePickOrder { get; set; }

        /// <summary>
        /// Nullable, so "no fee" (null) stays distinct from a fee of zero.
        /// </summary>
        public decimal? CreditCardFeeAmount { get; set; }

        /// <summary>
        /// Flag indicated that model is used for existed posted trnsaction
        /// </summary>
        public bool IsDraftPrint { get; set; }
    }
}
