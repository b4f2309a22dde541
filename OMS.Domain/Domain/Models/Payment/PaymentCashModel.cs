using OMS.Domain.Models.Payment;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Payment.Base;

namespace OMS.Domain.Models.Payment
{
    /// <summary>
    /// Cash part of a received payment.
    /// </summary>
    public class PaymentCashModel : PaymentBaseModel, IPaymentCash
    {
        #region Properties
        public string CheckNumber { get; set; }
        public ChartOfAccountShortInfoDto VendorBankChartOfAccount { get; set; }
        public bool SendEmail { get; set; }
        public string Memo { get; set; }
        public long? DepositToChartOfAccountId { get; set; }
        public long? DepositVendorId { get; set; }
        public long? DepositId { get; set; }

        /// <summary>
        /// The tip taken with the cash, and what it was for.
        /// </summary>
        public decimal? CashTipAmount { get; set; }
        public string CashTipDescription { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// The store location the tender was taken at, and its description as shown.
        /// </summary>
        public StoreLocationDto? StoreLocation { get; set; }
        public string StoreLocationDescription { get; set; }
        #endregion
    }
}
