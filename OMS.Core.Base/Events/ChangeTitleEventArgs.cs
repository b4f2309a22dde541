/*
 * Carries a new title string to the handlers of a title-change event.
 */
namespace OMS.Core.Base.Events;

public class ChangeTitleEventArgs : System.EventArgs
{
    public ChangeTitleEventArgs(string newTitle)
    {
        NewTitle = newTitle;
    }

    public string NewTitle { get; }
}
