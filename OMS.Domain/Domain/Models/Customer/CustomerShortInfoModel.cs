/*
 * Adds currency symbol and payment terms type text to NameModel.
 */
using OMS.Domain.Base;

namespace OMS.Domain.Models.Customer
{
    public class CustomerShortInfoModel:NameModel
    {
        public string CurrencySymbol { get; set; }

        public string PaymentTermsType { get; set; }
    }
}
