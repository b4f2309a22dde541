/*
 * Describes one scan log entry as a flat row of text, dates and decimals for the DevExpress
 * wizard. ScanLogDataSourceRow.Items holds an array of these, and
 * ScanLogColumnSelectorDataSourceRow decides which of them show. Non-nullable fields always carry
 * a value, zero or the minimum date if never set, while nullable ones can tell an absent value
 * apart from zero.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ScanLog
{
    [HighlightedClass]
    public class ScanLogDataSourceItemRow
    {
        /// <summary>
        /// Non-nullable, so an unset value is DateTime.MinValue rather than empty.
        /// </summary>
        [HighlightedMember]
        public DateTime CreateDate { get; set; }
        [HighlightedMember]
        public string SearchTerm { get; set; }
        [HighlightedMember]
        public string ManufacturerPartNumber { get; set; }
        [HighlightedMember]
        public string ItemName { get; set; }
        [HighlightedMember]
        public string ItemDescription { get; set; }
        [HighlightedMember]
        public string ExceptionLog { get; set; }
        [HighlightedMember]
        public string SecondaryLog { get; set; }
        [HighlightedMember]
        public string UnitOfMeasure { get; set; }
        [HighlightedMember]
        public string Size { get; set; }
        /// <summary>
        /// Nullable, so a missing weight stays null instead of reading as 0.
        /// </summary>
        [HighlightedMember]
        public decimal? ItemWeight { get; set; }
        /// <summary>
        /// ScannedQty and TotalUnits are plain decimals and default to 0 when not assigned.
        /// </summary>
        [HighlightedMember]
        public decimal ScannedQty { get; set; }
        [HighlightedMember]
        public decimal TotalUnits { get; set; }
        /// <summary>
        /// The packing counts below are nullable, so null means no value while 0 is a real count.
        /// </summary>
        [HighlightedMember]
        public decimal? PiecesPerUnit { get; set; }
        [HighlightedMember]
        public decimal? QtyCasePack { get; set; }
        [HighlightedMember]
        public decimal? CasePack { get; set; }
        [HighlightedMember]
        public decimal? CasePerPallet { get; set; }
        [HighlightedMember]
        public decimal? NumberOfPallets { get; set; }
        [HighlightedMember]
        public string LocationName { get; set; }
        [HighlightedMember]
        public string PalletName { get; set; }
        [HighlightedMember]
        public string PalletToName { get; set; }
        /// <summary>
        /// Nullable because not every scanned item has an expiration date.
        /// </summary>
        [HighlightedMember]
        public DateTime? ExpirationDate { get; set; }
        [HighlightedMember]
        public string User { get; set; }
        [HighlightedMember]
        public string ActionType { get; set; }
        [HighlightedMember]
        public string Status { get; set; }
    }
}
