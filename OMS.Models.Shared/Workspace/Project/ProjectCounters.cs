/*
 * Two integer counts, one of projects and one of emails, returned together.
 */
namespace OMS.Models.Shared.Workspace.Project
{
    public class ProjectCounters
    {
        public int ProjectsCount { get; set; }
        public int EmailsCount { get; set; }
    }
}
