/*
 * Holds one on/off flag for each optional scan log column, all marked for the DevExpress wizard. A
 * single instance hangs off ScanLogDataSourceRow.ColumnSelector and applies to every item row in
 * that report. Each flag is a plain bool, so a selector built without setting anything reads every
 * column as not shown.
 */
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ScanLog
{
    [HighlightedClass]
    public class ScanLogColumnSelectorDataSourceRow
    {
        [HighlightedMember]
        public bool ShowDate { get; set; }

        /// <summary>
        /// Spelled "Manufacture" here, while the matching item field is ManufacturerPartNumber; the
        /// two names do not match character for character.
        /// </summary>
        [HighlightedMember]
        public bool ShowManufacturePartNumber { get; set; }

        [HighlightedMember]
        public bool ShowDescription { get; set; }

        [HighlightedMember]
        public bool ShowExceptionLog { get; set; }

        [HighlightedMember]
        public bool ShowSecondaryLog { get; set; }

        [HighlightedMember]
        public bool ShowSize { get; set; }

        [HighlightedMember]
        public bool ShowWeight { get; set; }

        [HighlightedMember]
        public bool ShowTotalQty { get; set; }

        [HighlightedMember]
        public bool ShowTotalUnits { get; set; }

        [HighlightedMember]
        public bool ShowUnits { get; set; }

        [HighlightedMember]
        public bool ShowUnitsPerCase { get; set; }

        [HighlightedMember]
        public bool ShowNumOfCases { get; set; }

        [HighlightedMember]
        public bool ShowCasesPerPallet { get; set; }

        [HighlightedMember]
        public bool ShowLocation { get; set; }

        /// <summary>
        /// Pallet and PalletTo correspond by name to PalletName and PalletToName on the item row.
        /// </summary>
        [HighlightedMember]
        public bool ShowPallet { get; set; }

        [HighlightedMember]
        public bool ShowPalletTo { get; set; }

        [HighlightedMember]
        public bool ShowExpirationDate { get; set; }

        [HighlightedMember]
        public bool ShowUser { get; set; }

        [HighlightedMember]
        public bool ShowAction { get; set; }
    }
}
