namespace OMS.Models.Shared.Payment.Merchant.Settings
{
    /// <summary>
    /// Outcome of saving a merchant's access settings: Error with its text when the save failed.
    /// </summary>
    public class MerchantSaveResult
    {
        public bool Error { get; set; }

        public string ErrorText { get; set; }
    }
}
