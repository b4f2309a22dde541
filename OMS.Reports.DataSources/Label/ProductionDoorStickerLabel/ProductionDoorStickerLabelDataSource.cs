/*
 * Holds the text, dates and barcode for one production door sticker label. All properties are
 * caller-set auto-properties, and none is computed here.
 */
using DevExpress.DataAccess.ObjectBinding;
using System;

namespace OMS.Reports.DataSources.Label.ProductionDoorStickerLabel
{
    /// <summary>
    /// Data source row for production door sticker (work order) labels.
    /// </summary>
    [HighlightedClass]
    public class ProductionDoorStickerLabelDataSource
    {
        /// <summary>
        /// The logo is given as a URL string, not as a file id or stream.
        /// </summary>
        [HighlightedMember]
        public string CompanyLogoUrl { get; set; }

        [HighlightedMember]
        public string CompanyName { get; set; }

        [HighlightedMember]
        public string CustomerName { get; set; }

        [HighlightedMember]
        public string ShippingAddress { get; set; }

        [HighlightedMember]
        public string SoNumber { get; set; }

        /// <summary>
        /// Nullable, so a sticker can print without a ship date.
        /// </summary>
        [HighlightedMember]
        public DateTime? ShipDate { get; set; }

        [HighlightedMember]
        public string Zone { get; set; }

        [HighlightedMember]
        public string CustomerPoNumber { get; set; }

        [HighlightedMember]
        public string WorkOrderNumber { get; set; }

        [HighlightedMember]
        public string ItemName { get; set; }

        [HighlightedMember]
        public string ItemDescription { get; set; }

        [HighlightedMember]
        public string TagNumber { get; set; }

        [HighlightedMember]
        public string Barcode { get; set; }

        /// <summary>
        /// Nullable and never stamped here; the row carries a creation date only when the caller
        /// supplies one.
        /// </summary>
        [HighlightedMember]
        public DateTime? LabelCreationDate { get; set; }
    }
}
