/*
 * Request model whose single field is the id of a project.
 */
namespace OMS.Models.Shared.Workspace.Project
{
    public class LoadFileGroupsModel
    {
        public long ProjectId { get; set; }
    }
}
