namespace OMS.ViewModels.Deposit.QuickView
{
    /// <summary>
    /// Texts the deposit quick view shows in its questions.
    /// </summary>
    public static class Strings
    {
        public const string Alert = "Alert";
        public const string SaveNegativeAmountWarning = "Some vendor lines have a negative amount. Do you want to save the deposit anyway?";
        public const string DeleteVendorPayment = "Are you sure you want to delete this vendor payment?";
    }
}
