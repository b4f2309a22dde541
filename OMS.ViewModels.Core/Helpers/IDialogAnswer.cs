namespace OMS.ViewModels.Core.Helpers
{
    /// <summary>
    /// A dialog's view model that holds the user's answer: true, false, or null when cancelled.
    /// </summary>
    public interface IDialogAnswer
    {
        bool? Answer { get; }
    }
}
