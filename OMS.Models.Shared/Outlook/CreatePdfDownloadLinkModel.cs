/*
 * Asks for a PDF link to one business object, with the caller's origin string passed along.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Outlook
{
    public class CreatePdfDownloadLinkModel
    {
        public BusinessObjectType TargetType { get; set; }
        public long TargetId { get; set; }
        public string ClientOrigin { get; set; }
    }
}
