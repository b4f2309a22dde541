/*
 * Holds one shipping label row with a ship-to address object, a package position and several
 * codes. Most codes come as raw and formatted or barcode variants. Nothing here derives any
 * variant from another, so the caller must fill each one.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Shared.Common.Models.Address;

namespace OMS.Reports.DataSources.Label.PelvevexLabel
{
    [HighlightedClass]
    public class PelvevexLabelDataSourceRow
    {
        [HighlightedMember] public long? Id { get; set; }
        [HighlightedMember] public OrderAddressDto ShipTo { get; set; }
        [HighlightedMember] public string ShipToZipCode { get; set; }
        [HighlightedMember] public string ShipToZipFormatted { get; set; }
        [HighlightedMember] public string ExternalPoNumber { get; set; }
        /// <summary>
        /// PackageIndex and PackagesCount are plain ints with no check between them, so the caller
        /// keeps the index within the count.
        /// </summary>
        [HighlightedMember] public int PackagesCount { get; set; }
        [HighlightedMember] public int PackageIndex { get; set; }
        [HighlightedMember] public string PartnerPersonPlaceId { get; set; }
        [HighlightedMember] public string PartnerPersonPlaceIdBarcode { get; set; }
        [HighlightedMember] public string PartnerPersonPlaceIdFormatted { get; set; }
        /// <summary>
        /// SsccCode and SsccCodeFormatted are independent strings; updating one does not change the
        /// other.
        /// </summary>
        [HighlightedMember] public string SsccCode { get; set; }
        [HighlightedMember] public string SsccCodeFormatted { get; set; }
     }
}
