namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// How the outcome of an operation is shown to the user: in a dialog or as a notification.
    /// </summary>
    public enum ShowMode
    {
        Dialog = 0,
        Notification = 1
    }
}
