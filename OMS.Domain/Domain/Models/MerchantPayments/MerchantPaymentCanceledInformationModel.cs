using System;

namespace OMS.Domain.Models.MerchantPayments
{
    /// <summary>
    /// Whether a merchant payment was canceled, when and by whom.
    /// </summary>
    public class MerchantPaymentCanceledInformationModel
    {
        public bool IsCanceled { get; set; }
        public DateTime? CanceledAt { get; set; }
        public string CanceledBy { get; set; }
    }
}
