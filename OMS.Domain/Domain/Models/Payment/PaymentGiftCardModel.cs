/*
 * Represents a gift card tender: the card's id and number, an optional percentage with its
 * discount type, and an optional bonus amount or percentage with its own type. ToString returns
 * the card number.
 */
using OMS.Models.Shared.Payment.Base;

namespace OMS.Domain.Models.Payment
{
    public class PaymentGiftCardModel : PaymentBaseModel, IPaymentGiftCard
    {
        #region Properties
        public long GiftCardId { get; set; }
        public string GiftCardNumber { get; set; }
        public decimal? PercentageAmount { get; set; }
        public OMS.Shared.Common.Discount.Data.Enums.DiscountType PercentageType { get; set; }
        public decimal? BonusAmount { get; set; }
        public decimal? BonusPercentageAmount { get; set; }
        public OMS.Shared.Common.Discount.Data.Enums.DiscountType BonusPercentageType { get; set; }

        #endregion
        #region bug 4596
        public override string ToString()
        {
            return GiftCardNumber;
        }
        #endregion
    }
}
