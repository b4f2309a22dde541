/*
 * Report rows with a signature image: a nullable file id and its stream.
 */
using System.IO;

namespace OMS.Reports.DataSources
{
    public interface ISignatureImage
    {
        public long? SignatureImageFileId { get; set; }
        public Stream SignatureStream { get; set; }
    }
}
