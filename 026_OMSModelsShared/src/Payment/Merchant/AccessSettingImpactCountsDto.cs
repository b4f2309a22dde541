namespace OMS.Models.Shared.Payment.Merchant
{
    /// <summary>
    /// Counts of cards and customers touched by changing an access setting.
    /// </summary>
    public class AccessSettingImpactCountsDto
    {
        public int AffectedCardCount { get; set; }

        public int OrphanedCardCount { get; set; }

        public int AffectedCustomerCount { get; set; }
    }
}
