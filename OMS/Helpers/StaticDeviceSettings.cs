using OMS.Models.Shared.Settings;

namespace OMS
{
    /// <summary>
    /// Device settings shared by the whole program.
    /// </summary>
    public static class StaticDeviceSettings
    {
        /// <summary>
        /// What the current print run asks of the printer; cleared when the run ends.
        /// </summary>
        public static PrinterProvider PrinterProvider { get; } = new PrinterProvider();
    }

    /// <summary>
    /// The choices of a print run: whether barcodes are printed too, whether the copies the
    /// company settings ask for are printed, and the company settings read for the run.
    /// </summary>
    public class PrinterProvider
    {
        public bool NeedPrintBarcode { get; set; }

        public bool UseNetworkCopies { get; set; }

        public CompanySettingsDto CompanySettings { get; set; }

        /// <summary>
        /// Forgets every choice of the run.
        /// </summary>
        public void ClearAll()
        {
            NeedPrintBarcode = false;
            UseNetworkCopies = false;
            CompanySettings = null;
        }
    }
}
