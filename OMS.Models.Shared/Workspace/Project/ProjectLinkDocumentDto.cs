/*
 * Request to link a document, given by id and business object type, to a project, with a
 * CreatedOrder flag.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Workspace.Project
{
    public class ProjectLinkDocumentDto
    {
        public long ProjectId { get; set; }
        public long DocumentId { get; set; }
        public BusinessObjectType DocumentType { get; set; }
        public bool CreatedOrder { get; set; }
    }
}
