namespace OMS.View.Core.Models
{
    /// <summary>
    /// How a view is opened in a dialog window.
    /// </summary>
    public class OpenDialogSettings
    {
        /// <summary>Modal (ShowDialog) when true, otherwise the window is only shown.</summary>
        public bool ShowDialog { get; set; } = true;

        public string Title { get; set; }

        public object DataContext { get; set; }

        public bool? OwnsDataContext { get; set; }

        public bool Maximized { get; set; }
    }
}
