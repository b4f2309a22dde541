namespace OMS.ViewModels.Core.Helpers
{
    /// <summary>
    /// Result of evaluating a card’s merchant readiness against the current screen's payment provider & access setting.
    /// </summary>
    public class CardMerchantReadinessResult
    {
        /// <summary>
        /// The evaluator returns null instead of a result when inputs are missing or the card has
        /// no rows.
        /// </summary>
        public CardMerchantReadinessStatus Status { get; set; }

        /// <summary>
        /// Display name (provider — merchant) of the merchant whose READY row matches this card but lives on a different provider/access setting than the current screen. Populated only when <see cref="Status"/> is <see cref="CardMerchantReadinessStatus.NotSetUpHere"/>.
        /// </summary>
        public string ReadyElsewhereMerchantName { get; set; }
    }
}
