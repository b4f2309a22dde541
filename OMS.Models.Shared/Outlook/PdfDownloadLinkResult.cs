/*
 * Carries back the generated PDF download link as one URL string.
 */
namespace OMS.Models.Shared.Outlook
{
    public class PdfDownloadLinkResult
    {
        public string Url { get; set; }
    }
}
