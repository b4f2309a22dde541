/*
 * Request model whose single field is the id of a project.
 */
namespace OMS.Models.Shared.Workspace.Project
{
    public class LoadRecordsModel
    {
        public long ProjectId { get; set; }
    }
}
