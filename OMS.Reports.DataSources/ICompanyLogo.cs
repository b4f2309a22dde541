/*
 * Report rows with a company logo: a nullable file id and its image stream.
 */
using System.IO;

namespace OMS.Reports.DataSources
{
    public interface ICompanyLogo
    {
        public long? CompanyLogoFileId { get; set; }
        public Stream CompanyLogoStream { get; set; }
    }
}
