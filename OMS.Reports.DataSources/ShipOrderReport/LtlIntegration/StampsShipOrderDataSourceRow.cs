/*
 * Carries everything printed for one Stamps ship order on top of the base report row: order
 * identifiers, addresses, notes, item rows, the label image, an optional external PDF, the label
 * size and the form-builder captions. Binary content is paired with a nullable id, the Stream
 * holding the bytes and the id naming their source. The ToString override makes the row display as
 * its sale order number wherever it is turned into text.
 */
using System;
using System.IO;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.Enums.LabelSize;

namespace OMS.Reports.DataSources.ShipOrderReport.LtlIntegration
{
    [HighlightedClass]
    public class StampsShipOrderDataSourceRow : BaseReportRow
    {
        [HighlightedMember]
        public DateTime? ShipmentDate { get; set; }
        [HighlightedMember]
        public string SONumber { get; set; }
        [HighlightedMember]
        public string BillingAddress { get; set; }
        [HighlightedMember]
        public string CustomerPO { get; set; }
        [HighlightedMember]
        public string CustomerInvoiceNumber { get; set; }
        [HighlightedMember]
        public string VendorPONumber { get; set; }
        [HighlightedMember]
        public string PackageType { get; set; }
        [HighlightedMember]
        public string ShippingAddress { get; set; }
        [HighlightedMember]
        public string ShipVia { get; set; }
        /// <summary>
        /// Array of note rows; stays null until assigned.
        /// </summary>
        [HighlightedMember]
        public OrderNoteReportRow[] OrderNotes { get; set; }
        [HighlightedMember]
        public string Memo { get; set; }
        [HighlightedMember]
        public StampsShipOrderDataSourceItemRow[] Items { get; set; }
        /// <summary>
        /// The Stream and the nullable id below are independent properties; nothing here keeps them
        /// in step.
        /// </summary>
        [HighlightedMember]
        public Stream StampsLabelImage { get; set; }
        [HighlightedMember]
        public long? StampsLabelImageId { get; set; }
        [HighlightedMember]
        public string OrderInformation { get; set; }
        [HighlightedMember]
        public string Watermark { get; set; }
        /// <summary>
        /// Same id-and-stream pairing as the label image, here for an external PDF.
        /// </summary>
        [HighlightedMember]
        public long? ExternalPdfId { get; set; }
        [HighlightedMember]
        public Stream ExternalPdf { get; set; }
        /// <summary>
        /// Enum from the shared models; when unset it holds the enum's zero value.
        /// </summary>
        [HighlightedMember]
        public LtlLabelSize LabelSize { get; set; }
        [HighlightedMember]
        public bool DoNotPrintExternalPackingSlip { get; set; }
        [HighlightedMember]
        public bool GeneratePelvevexLabel { get; set; }
        [HighlightedMember]
        public string TermsAndConditions { get; set; }
        /// <summary>
        /// Captions and visibility flags for this report, described by
        /// StampsShipOrderFormBuilderDataSourceRow.
        /// </summary>
        [HighlightedMember]
        public StampsShipOrderFormBuilderDataSourceRow FormBuilderFields { get; set; }

        /// <summary>
        /// Returns SONumber directly, so a row whose SONumber is unset converts to null.
        /// </summary>
        public override string ToString()
        {
            return this.SONumber;
        }
    }
}
