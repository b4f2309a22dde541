/*
 * Represents a tender paid from the owner's credit, naming the credit and its payment type.
 * ToString shows the credit name.
 */
using OMS.Shared.Common.Enums.Payment;

namespace OMS.Domain.Models.Payment
{
    public class PaymentOwnerCreditModel : PaymentBaseModel
    {
        #region Properties
        public string CreditName { get; set; }
        public CreditPaymentType CreditPaymentType { get; set; }
        #endregion

        #region bug 4596
        public override string ToString()
        {
            return CreditName;
        }
        #endregion
    }
}
