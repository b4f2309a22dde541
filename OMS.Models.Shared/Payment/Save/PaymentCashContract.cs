namespace OMS.Models.Shared.Payment.Save
{
    /// <summary>
    /// Cash tender line, with the account and vendor it is deposited to.
    /// </summary>
    public class PaymentCashContract : PaymentBaseContract
    {
        public string CheckNumber { get; set; }

        public long? VendorBankChartOfAccountId { get; set; }

        public long? DepositToChartOfAccountId { get; set; }

        public long? DepositVendorId { get; set; }
    }
}
