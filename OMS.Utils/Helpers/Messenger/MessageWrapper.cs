namespace OMS.Utils.Helpers.Messenger;

/// <summary>
/// Carries one value as a messenger payload (e.g. the kind of order that changed).
/// </summary>
public class MessageWrapper<T>
{
    public MessageWrapper(T value)
    {
        Value = value;
    }

    public T Value { get; }
}
