/*
 * Wraps a received payment together with a Break flag.
 */
namespace OMS.Domain.Models.Payment
{
    public class ReceivePaymentModelResponse
    {
        public ReceivePaymentModel Payment { get; set; }
        public bool Break { get; set; }
    }
}
