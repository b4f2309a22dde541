namespace OMS.UserControls.UserTasks
{
    /// <summary>
    /// The task-reassign window asked before a task is deleted.
    /// </summary>
    public partial class UserTaskReassignWindow
    {
        public UserTaskReassignWindow()
        {
            InitializeComponent();
        }
    }
}
