namespace OMS.Remote.Services.Payment
{
    /// <summary>
    /// The server's answer to "CheckBySimilarPayment": an earlier payment that looks like the one
    /// about to be saved (null when there is none).
    /// </summary>
    public class SimilarPaymentInfo
    {
        public DateTime Date { get; set; }
        public string Customer { get; set; }
        public string SaleOrderNumber { get; set; }
        public decimal Amount { get; set; }
    }
}
