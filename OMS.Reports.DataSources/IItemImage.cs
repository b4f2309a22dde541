/*
 * Report rows with an item picture: a nullable file id and its image stream.
 */
using System.IO;

namespace OMS.Reports.DataSources
{
    public interface IItemImage
    {
        public long? ItemImageFileId { get; set; }
        public Stream ImageStream { get; set; }
    }
}
