/*
 * Constant header texts for the workspace projects grid: project and customer names, phone and
 * email, project type, assignee, task in progress, tasks, age and last update date, under a
 * TableKey equal to the class name.
 */
namespace OMS.Shared.Common.Columns
{
    public class WorkspaceProjectsColumns
    {
        public const string TableKey = "WorkspaceProjectsColumns";

        public const string ProjectName = "Project Name";
        public const string CustomerName = "Customer Name";
        public const string Phone = "Phone";
        public const string Email = "Email";
        public const string ProjectType = "Project Type";
        public const string Assignee = "Assignee";
        public const string TaskInProgress = "Task in Progress";
        public const string Tasks = "Tasks";
        public const string Age = "Age";
        public const string LastUpdateDate = "Last Update Date";
    }
}
