/*
 * Holds the fields for one scan log label, marked for the DevExpress wizard: image id and stream,
 * UPC, name, description, total quantity and unit abbreviation.
 */
using System.IO;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ScanLog
{
    [HighlightedClass]
    public class ScanLogLabelDataSource
    {
        /// <summary>
        /// Nullable id kept beside the stream below; nothing in this class fills ImageStream from
        /// ImageId.
        /// </summary>
        [HighlightedMember]
        public long? ImageId { get; set; }

        [HighlightedMember]
        public Stream ImageStream { get; set; }

        [HighlightedMember]
        public string Upc { get; set; }

        [HighlightedMember]
        public string Name { get; set; }

        [HighlightedMember]
        public string Description { get; set; }

        /// <summary>
        /// Non-nullable, so an unset quantity reads as 0.
        /// </summary>
        [HighlightedMember]
        public decimal TotalQty { get; set; }

        [HighlightedMember]
        public string UnitOfMeasureAbbreviation { get; set; }
    }
}
