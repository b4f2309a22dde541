/*
 * Records a declined payment's error message against the business object, by id and type, it
 * applied to.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Payment.Merchant
{
    public class PaymentDeclinedLogModel
    {
        public long AppliedToId { get; set; }

        public BusinessObjectType AppliedToType { get; set; }

        public string ErrorMessage { get; set; }
    }
}
