/*
 * A set of flags, one per optional scan log report column, that says which columns the report
 * shows.
 */
namespace OMS.Models.Shared.Reports.ScanLog
{
    public class ScanLogReportColumnsModel
    {
        /// <summary>
        /// Every flag is a bool that defaults to false, so a freshly created instance hides every
        /// optional column until callers switch them on.
        /// </summary>
        public bool ShowDate { get; set; }
        public bool ShowManufacturePartNumber { get; set; }
        public bool ShowDescription { get; set; }
        public bool ShowExceptionLog { get; set; }
        public bool ShowSecondaryLog { get; set; }
        public bool ShowSize { get; set; }
        public bool ShowWeight { get; set; }
        public bool ShowTotalQty { get; set; }
        public bool ShowTotalUnits { get; set; }
        public bool ShowUnits { get; set; }
        public bool ShowUnitsPerCase { get; set; }
        public bool ShowNumOfCases { get; set; }
        public bool ShowCasesPerPallet { get; set; }
        public bool ShowLocation { get; set; }
        public bool ShowPallet { get; set; }
        public bool ShowPalletTo { get; set; }
        public bool ShowExpirationDate { get; set; }
        public bool ShowUser { get; set; }
        public bool ShowAction { get; set; }
    }
}
