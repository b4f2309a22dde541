namespace OMS.Resources;

/// <summary>
/// Texts the merchant settings screens show after a save (worded from their names).
/// </summary>
public static class MerchantSettings
{
    public const string PaymentSettingsWasUpdated = "Payment settings were updated.";

    public const string UsaepaySettingsWasUpdated = "USAePay settings were updated.";
}
