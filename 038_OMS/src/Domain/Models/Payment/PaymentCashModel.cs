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
        #endregion
    }
}
