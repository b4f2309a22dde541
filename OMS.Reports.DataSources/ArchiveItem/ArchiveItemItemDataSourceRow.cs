/*
 * Holds one item's fields for the archive report, as the rows collected in
 * ArchiveItemDataSourceRow.Items. The DevExpress Highlighted attributes flag the class and each
 * property for the object data source designer.
 */
using DevExpress.DataAccess.ObjectBinding;
using System;

namespace OMS.Reports.DataSources.ArchiveItem
{
    [HighlightedClass]
    public class ArchiveItemItemDataSourceRow
    {
        /// <summary>
        /// Nullable, so a row can be built without an identifier.
        /// </summary>
        [HighlightedMember]
        public Guid? Id { get; set; }

        [HighlightedMember]
        public string ImageLink { get; set; }

        [HighlightedMember]
        public string Name { get; set; }

        [HighlightedMember]
        public string Description { get; set; }

        [HighlightedMember]
        public string ItemType { get; set; }

        [HighlightedMember]
        public string ManufacturerPartNumber { get; set; }

        [HighlightedMember]
        public string ItemClass { get; set; }

        [HighlightedMember]
        public string Department { get; set; }

        /// <summary>
        /// Categories and Brands are single strings rather than lists, so each prints as one text
        /// value.
        /// </summary>
        [HighlightedMember]
        public string Categories { get; set; }

        [HighlightedMember]
        public string Brands { get; set; }

        [HighlightedMember]
        public string Barcode { get; set; }

        /// <summary>
        /// The three price levels and both costs are nullable, which keeps an unset price apart
        /// from a real zero.
        /// </summary>
        [HighlightedMember]
        public decimal? PriceLevelA { get; set; }

        [HighlightedMember]
        public decimal? PriceLevelB { get; set; }

        [HighlightedMember]
        public decimal? PriceLevelC { get; set; }

        [HighlightedMember]
        public decimal? Cost { get; set; }

        [HighlightedMember]
        public decimal? ListCost { get; set; }

        [HighlightedMember]
        public string SyncItemAs { get; set; }

        [HighlightedMember]
        public string ReplaceOnSyncItem { get; set; }

        [HighlightedMember]
        public string IncomeAccount { get; set; }

        [HighlightedMember]
        public string ExpenseAccount { get; set; }

        [HighlightedMember]
        public string AssetAccount { get; set; }

        /// <summary>
        /// These three flags are plain bool with no unset state, so a row left unassigned reports
        /// false.
        /// </summary>
        [HighlightedMember]
        public bool SyncToQb { get; set; }

        [HighlightedMember]
        public bool CreatePoRequest { get; set; }

        [HighlightedMember]
        public bool PreferredVendor { get; set; }

        [HighlightedMember]
        public string Vendor { get; set; }
    }
}
