// Stand-in for PaymentEngine.xTransaction.Response of the card terminal SDK (PaymentEngine.dll): the
// fields OMS.Managers' CardknoxDevicePaymentService reads from a processed request.
namespace PaymentEngine.xTransaction
{
    public class Response
    {
        public string xResult { get; set; }
        public string xError { get; set; }
        public string xRefNum { get; set; }
        public string xCardType { get; set; }
        public string xAuthCode { get; set; }
        public string xMaskedCardNumber { get; set; }
        public string xName { get; set; }
        public string xAuthAmount { get; set; }
    }
}
