/*
 * Classifies how one saved card stands against the screen's payment provider and access setting,
 * using readiness rows that pair cards with merchants. Evaluate can return null when it has no
 * verdict. Otherwise it returns Ready when a ready row matches the screen, NotSetUpHere with a
 * merchant name when the card is ready only under another provider or access setting, and
 * NeedsReentry when none of the card's rows is ready.
 */
namespace OMS.ViewModels.Core.Helpers
{
    using System.Collections.Generic;
    using System.Linq;
    using OMS.Models.Shared.Payment.Merchant;
    using OMS.Models.Shared.Payment.Merchant.Enums;

    /// <summary>
    /// Pure eligibility logic: how does a specific saved <c>CreditCardInfo</c> relate to a given (<see cref="PaymentProviderType"/>, <c>AccessSettingId</c>) screen?
    /// </summary>
    public static class CardReadinessEvaluator
    {
        public static CardMerchantReadinessResult Evaluate(
            IEnumerable<CardMerchantReadinessDto> readiness,
            long? cardId,
            PaymentProviderType? providerType,
            string accessSettingId)
        {
            // Any missing input, or the provider None, yields null rather than a status, so
            // callers must treat null as no verdict.
            if (!cardId.HasValue || readiness == null || !providerType.HasValue || providerType.Value == PaymentProviderType.None || string.IsNullOrEmpty(accessSettingId))
            {
                return null;
            }

            // Only the rows of this card count; when there are none, the result is also null.
            var rows = readiness.Where(x => x.CreditCardId == cardId.Value).ToList();
            if (rows.Count == 0)
            {
                return null;
            }

            // Ready on this very screen's merchant → keep the card enabled.
            if (rows.Any(x => x.ProviderType == providerType.Value && string.Equals(x.AccessSettingId, accessSettingId, System.StringComparison.OrdinalIgnoreCase) && x.IsReady))
            {
                return new CardMerchantReadinessResult { Status = CardMerchantReadinessStatus.Ready };
            }

            // Ready somewhere else → nudge towards the other merchant.
            var elsewhere = rows.FirstOrDefault(x => x.IsReady
                                                && (x.ProviderType != providerType.Value || !string.Equals(x.AccessSettingId, accessSettingId, System.StringComparison.OrdinalIgnoreCase)));
            if (elsewhere != null)
            {
                // The name is the provider's enum name and the merchant name joined by a dash.
                return new CardMerchantReadinessResult
                {
                    Status = CardMerchantReadinessStatus.NotSetUpHere,
                    ReadyElsewhereMerchantName = $"{elsewhere.ProviderType} — {elsewhere.MerchantName}"
                };
            }

            // The card has rows here, but none of them is ready anywhere.
            return new CardMerchantReadinessResult { Status = CardMerchantReadinessStatus.NeedsReentry };
        }
    }
}
