namespace OMS.ViewModels.Core.Enum
{
    /// <summary>
    /// Kinds of the short messages screens show after an action.
    /// </summary>
    public enum MessageType
    {
        Success = 0,
        Warning = 1,
        Error = 2,
    }
}
