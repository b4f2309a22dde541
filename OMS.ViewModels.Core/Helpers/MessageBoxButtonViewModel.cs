namespace OMS.ViewModels.Core.Helpers
{
    /// <summary>
    /// A button of a message dialog: its caption and the result (a MessageBoxResult as int) it
    /// answers with.
    /// </summary>
    public class MessageBoxButtonViewModel
    {
        public string Caption { get; set; }

        public int Key { get; set; }
    }
}
