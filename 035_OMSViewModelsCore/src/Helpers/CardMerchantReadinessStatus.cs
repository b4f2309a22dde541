namespace OMS.ViewModels.Core.Helpers;

public enum CardMerchantReadinessStatus
{
    Ready,
    NotSetUpHere,
    NeedsReentry,
}
