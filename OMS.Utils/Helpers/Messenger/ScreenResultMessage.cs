namespace OMS.Utils.Helpers.Messenger;

/// <summary>
/// How a screen ended.
/// </summary>
public enum MessageStatus
{
    Succeed = 0,
    Failed = 1,
    Cancelled = 2,
}

/// <summary>
/// A screen's outcome and result, for the control that opened it (Target).
/// </summary>
public class ScreenResultMessage
{
    public ScreenResultMessage(object target, MessageStatus status, object result)
    {
        Target = target;
        Status = status;
        Result = result;
    }

    public object Target { get; }

    public MessageStatus Status { get; }

    public object Result { get; }
}
