/*
 * Report rows with a proof-of-delivery image: a nullable file id and its stream.
 */
using System.IO;

namespace OMS.Reports.DataSources
{
    public interface IProofOfDeliveryImage
    {
        public long? ProofOfDeliveryImageFileId { get; set; }
        public Stream ProofOfDeliveryStream { get; set; }
    }
}
