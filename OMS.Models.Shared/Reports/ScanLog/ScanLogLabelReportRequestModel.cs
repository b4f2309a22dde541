/*
 * Input for printing scan log labels: item text, total quantity with its unit abbreviation, an
 * optional image and how many labels to print.
 */
namespace OMS.Models.Shared.Reports.ScanLog
{
    public class ScanLogLabelReportRequestModel
    {
        public string SearchTerm { get; set; }
        public string ItemName { get; set; }
        public string Description { get; set; }
        public decimal TotalQty { get; set; }
        public string UnitOfMeasureAbbreviation { get; set; }
        public long? ImageId { get; set; }
        /// <summary>
        /// A plain int with no default, so an unset request asks for 0 labels.
        /// </summary>
        public int LabelsCount { get; set; }
    }
}
