/*
 * Ready, NotSetUpHere and NeedsReentry are 0–2; the remaining members are pinned to 3 through 8.
 */
namespace OMS.ViewModels.Core.Helpers;

public enum CardMerchantReadinessStatus
{
    Ready,
    NotSetUpHere,
    NeedsReentry,

    HalfCovered = 3,
    NotCompatible = 4,
    Partial = 5,
    None = 6,
    Valid = 7,
    NotConfigured = 8,
}
