/*
 * Represents a split part of a payment and adds nothing to the base tender fields.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Shared.Common.Enums.Payment;

namespace OMS.Domain.Models.Payment
{
    public class PaymentSplitModel : PaymentBaseModel
    {
    }
}
