/*
 * Three long counts for one project: notes, tasks and emails.
 */
namespace OMS.Models.Shared.Workspace.Project
{
    public class ProjectDetailCounters
    {
        public long NotesCount { get; set; }
        public long TaskCount { get; set; }
        public long EmailsCount { get; set; }
    }
}
