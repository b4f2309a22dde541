/*
 * Request to unlink a document from a project, identified by project id, document id and business
 * object type.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Workspace.Project
{
    public class ProjectUnlinkDocumentDto
    {
        /// <summary>
        /// Leaves every field at its default.
        /// </summary>
        public ProjectUnlinkDocumentDto()
        {
        }

        /// <summary>
        /// Fills all three fields at once, so the result needs no further setup.
        /// </summary>
        public ProjectUnlinkDocumentDto(long projectId, long documentId, BusinessObjectType docType)
        {
            ProjectId = projectId;
            DocumentId = documentId;
            DocumentType = docType;
        }

        public long ProjectId { get; set; }
        public long DocumentId { get; set; }
        public BusinessObjectType DocumentType { get; set; }
    }
}
