namespace OMS.Models.Shared.Settings
{
    /// <summary>
    /// The company's point-of-sale settings, as the server sends them.
    /// </summary>
    public class PosSettingsDto
    {
        /// <summary>
        /// The most lines a ticket may have; 0 or less sets no limit.
        /// </summary>
        public int TicketItemLimit { get; set; }

        public PosPaymentSettingsDto Payment { get; set; } = new();

        public PosPrintingSettingsDto Printing { get; set; } = new();
    }

    public class PosPaymentSettingsDto
    {
        /// <summary>
        /// A variant product's variant must be chosen before payment.
        /// </summary>
        public bool VerifyVariantProductsSelection { get; set; }

        /// <summary>
        /// Lines must take their lots where lots are available.
        /// </summary>
        public bool? RequireUseOfLotsIfAvailable { get; set; }

        /// <summary>
        /// Payment goes through the payment panel.
        /// </summary>
        public bool? ShowPaymentPanel { get; set; }
    }

    public class PosPrintingSettingsDto
    {
        /// <summary>
        /// Printing of point-of-sale documents is on.
        /// </summary>
        public bool Enable { get; set; } = true;

        /// <summary>
        /// The sale order is printed before it is paid.
        /// </summary>
        public bool? PrintSaleOrderBeforePayment { get; set; }
    }

    /// <summary>
    /// The features turned on for the company.
    /// </summary>
    public class CompanyFeaturesDto
    {
        public bool? EInvoicingEnabled { get; set; }
    }
}
