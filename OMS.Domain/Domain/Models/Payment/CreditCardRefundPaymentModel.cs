namespace OMS.Domain.Models.Payment
{
    /// <summary>
    /// A card-type refund check sent to be split over the payments it refunds.
    /// </summary>
    public class CreditCardRefundPaymentModel
    {
        public CreditCardRefundPaymentModel(CheckModel check)
        {
            Check = check;
        }

        public CheckModel Check { get; }
    }

    /// <summary>
    /// The refund check as the server stored it.
    /// </summary>
    public class CreditCardRefundPaymentResult
    {
        public CheckModel Payment { get; set; }
    }
}
