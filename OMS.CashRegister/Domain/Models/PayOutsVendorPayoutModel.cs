namespace OMS.CashRegister.Domain.Models
{
    /// <summary>
    /// The vendor part of a payout: the vendor the cash is paid out to.
    /// </summary>
    public class PayOutsVendorPayoutModel
    {
        public long? VendorId { get; set; }
    }
}
