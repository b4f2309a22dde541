/*
 * Bundles a generated report's file name, in-memory content and content type.
 */
using System.IO;

namespace OMS.Reports.DataSources;     

public class ReportResponseModel
{
    public string FileName { get; set; }
    public MemoryStream File { get; set; }
    public string ContentType { get; set; }
}
