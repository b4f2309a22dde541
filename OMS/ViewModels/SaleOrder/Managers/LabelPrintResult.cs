namespace OMS.ViewModels.SaleOrder.Managers
{
    /// <summary>
    /// The outcome of a label print: whether the labels were sent, and, when they were not for
    /// want of a printer, which labels those were.
    /// </summary>
    public class LabelPrintResult
    {
        public bool InformPrint { get; set; }

        public LabelPrintData LabelData { get; set; }
    }

    /// <summary>
    /// The kind of labels a print was for.
    /// </summary>
    public class LabelPrintData
    {
        public string LabelName { get; set; }

        /// <summary>
        /// The message telling that no default printer is set for these labels.
        /// </summary>
        public string GetDefaultPrinterNotSet() => $"The default printer for {LabelName} is not set. Please set it in the printer settings.";
    }
}
