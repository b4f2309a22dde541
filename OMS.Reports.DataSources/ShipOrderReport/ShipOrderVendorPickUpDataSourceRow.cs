/*
 * Describes the vendor pick-up report in three classes: a top-level row with a date, item rows and
 * form-builder flags; a form-builder subclass that adds two column flags; and the item row, which
 * implements IItemImage. All three are marked for the DevExpress wizard.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ShipOrderReport
{
    [HighlightedClass]
    public class ShipOrderVendorPickUpDataSourceRow: BaseReportRow
    {
        [HighlightedMember]
        public DateTime? ReportDate { get; set; }
        [HighlightedMember]
        public ShipOrderVendorPickUpItemDataSourceRow[] Items { get; set; }
        [HighlightedMember]
        public ShipOrderVendorPickUpFormBuilderDataSourceRow FormBuilderFields { get; set; }
    }

    /// <summary>
    /// Adds only the image and unit-of-measure column flags to the inherited packaging form-builder
    /// row, with no caption strings.
    /// </summary>
    [HighlightedClass]
    public class ShipOrderVendorPickUpFormBuilderDataSourceRow: ItemPackagingFormBuilderDataSourceRow
    {
        public Boolean ShowImageColumn { get; set; }
        public Boolean ShowUomColumn { get; set; }
    }

    /// <summary>
    /// One printed pick-up line; its quantity and count fields are nullable, so missing values stay
    /// null.
    /// </summary>
    [HighlightedClass]
    public class ShipOrderVendorPickUpItemDataSourceRow : IItemImage
    {
        [HighlightedMember]
        public string Name { get; set; }
        [HighlightedMember]
        public string Description { get; set; }
        /// <summary>
        /// Nullable file id kept beside the image Stream; nothing here loads the stream from the
        /// id.
        /// </summary>
        [HighlightedMember]
        public long? ItemImageFileId { get; set; }
        [HighlightedMember]
        public System.IO.Stream ImageStream { get; set; }
        [HighlightedMember]
        public decimal? OrderedQty { get; set; }
        [HighlightedMember]
        public decimal? ShippedQty { get; set; }
        [HighlightedMember]
        public string UnitOfMeasureName { get; set; }
        /// <summary>
        /// Nullable, so a row can be left unnumbered.
        /// </summary>
        [HighlightedMember]
        public int? RowNumber { get; set; }
        [HighlightedMember]
        public decimal? QtyPerCase { get; set; }
        [HighlightedMember]
        public decimal? Cases { get; set; }
        /// <summary>
        /// Plain bool that defaults to false, so a row counts as a header only when set.
        /// </summary>
        [HighlightedMember]
        public bool IsHeader { get; set; }
    }
}
