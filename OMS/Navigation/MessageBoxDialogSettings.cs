namespace OMS.Navigation
{
    /// <summary>
    /// What NavigationExplorer.ShowMessageBoxDialog shows.
    /// </summary>
    public class MessageBoxDialogSettings
    {
        public string Title { get; set; }

        public string Message { get; set; }
    }
}
