using OMS.Models.Shared.ChartOfAccount;

namespace OMS.Models.Shared.Payment
{
    /// <summary>
    /// One written-off amount of a payment and the account it is booked to.
    /// </summary>
    public class WriteOffModel
    {
        public decimal Amount { get; set; }

        public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }
    }
}
