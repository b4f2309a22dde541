namespace OMS.Helpers.Report
{
    /// <summary>
    /// Holds the print template parameters a printable panel passes to its print service.
    /// </summary>
    public class PrintTemplateHelper
    {
        public PrintTemplateParameters Parameters { get; } = new PrintTemplateParameters();
    }

    /// <summary>
    /// Options of one print run, filled from the print dialog.
    /// </summary>
    public class PrintTemplateParameters
    {
        public bool InventoryVisibility { get; set; }

        /// <summary>
        /// Set when the grouping of lines by area differs from the template's, which needs the
        /// preview before printing.
        /// </summary>
        public bool IsGroupAreasChanged { get; set; }
    }
}
