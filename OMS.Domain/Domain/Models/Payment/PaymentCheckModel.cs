/*
 * Represents a check tender on a received payment. On top of the merchant fields it inherits, it
 * holds the check number, bank account, deposit targets, contact, store location and an image of
 * the check. ToString returns CheckNumber, so the tender shows as its check number wherever it is
 * formatted as text, and as nothing when the number is null.
 */
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Base;

namespace OMS.Domain.Models.Payment
{
    public class PaymentCheckModel : MerchantPaymentBaseModel, IPaymentCheck
    {
        #region Properties
        public string CheckNumber { get; set; }
        public ChartOfAccountShortInfoDto VendorBankChartOfAccount { get; set; }
        public bool SendEmail { get; set; }
        public string Memo { get; set; }
        public long? DepositToChartOfAccountId { get; set; }
        public long? DepositVendorId { get; set; }
        public string Description { get; set; }
        public string ContactName { get; set; }

        /// <summary>
        /// The store location the tender was taken at, and its description as shown.
        /// </summary>
        public StoreLocationDto? StoreLocation { get; set; }
        public string StoreLocationDescription { get; set; }
        public OMS.Domain.Models.Media.MediaDataModel Image { get; set; }
        #endregion

        #region Methods
        #region bug 4596
        public override string ToString()
        {
            return CheckNumber;
        }
        #endregion
        #endregion
    }
}
