namespace OMS.Navigation
{
    // Read by the code, not declared in the first commit.
    /// <summary>
    /// What NavigationExplorer.ShowMessageBoxDialog shows.
    /// </summary>
    public class MessageBoxDialogSettings
    {
        public string Title { get; set; }

        public string Message { get; set; }
    }
}
