/*
 * Item-level record bound under a container load tracking report row, carrying the purchase order,
 * vendor, item, quantities, volume and image data for one line. It implements IItemImage, and all
 * of its properties are highlighted for the DevExpress data source wizard.
 */
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ContainerLoadTrackingReport
{
    [HighlightedClass]
    public class ContainerLoadTrackingDataSourceItemRow : IItemImage
    {
        [HighlightedMember]
        public long? Id { get; set; }
        
        [HighlightedMember]
        public string PONumber { get; set; }
        
        [HighlightedMember]
        public string VendorName { get; set; }
        
        [HighlightedMember]
        public string ItemName { get; set; }
        
        [HighlightedMember]
        public string MpNumber { get; set; } 
        
        /// <summary>
        /// Holds the image content as a stream next to the numeric ItemImageFileId. Both are plain
        /// settable properties, and the class keeps no link between them.
        /// </summary>
        [HighlightedMember]
        public System.IO.Stream ImageStream { get; set; }

        [HighlightedMember]
        public long? ItemImageFileId { get; set; }
        
        [HighlightedMember]
        public string Description { get; set; }

        [HighlightedMember]
        public string Notes { get; set; }
        
        [HighlightedMember]
        public decimal? CltQty { get; set; }
        
        [HighlightedMember]
        public decimal? QtyCarton { get; set; }
        
        [HighlightedMember]
        public decimal? NumberOfCartons { get; set; }
        
        [HighlightedMember]
        public string UnitOfMeasure { get; set; }

        /// <summary>
        /// This flag is non-nullable, so it is false on any row where it is never set, unlike the
        /// nullable RowNumber below.
        /// </summary>
        [HighlightedMember]
        public bool IsHeader { get; set; }
        
        [HighlightedMember]
        public int? RowNumber { get; set; }

        [HighlightedMember]
        public decimal? Cbm { get; set; }

        /// <summary>
        /// Custom Columns values
        /// </summary>
        [HighlightedMember] 
        public IList<string> CustomColumnValues { get; set; }
    }
}
