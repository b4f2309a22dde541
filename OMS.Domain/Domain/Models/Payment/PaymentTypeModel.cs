/*
 * Turns a payment type enum value into a named list entry.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;

namespace OMS.Domain.Models.Payment
{
    public class PaymentTypeModel : NameDto
    {
        public PaymentTypeModel(PaymentType paymentType, string name = null)
        {
            // The enum's numeric value becomes the Id, so each payment type maps to one fixed id.
            Id = (long)paymentType;
            PaymentType = paymentType;
            // A null or empty name falls back to the enum value's display name, read from its
            // attribute.
            Name = string.IsNullOrEmpty(name) ? AttributeHelper.GetDisplayName<PaymentType>(paymentType) : name;
        }
        public PaymentType PaymentType { get; set; }
    }
}
