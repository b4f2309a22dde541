namespace OMS.Utils.Helpers.Messenger;

/// <summary>
/// Carries one value as a messenger payload (e.g. the kind of order that changed). Read by the
/// purchase order editor, not declared in the first commit.
/// </summary>
public class MessageWrapper<T>
{
    public MessageWrapper(T value)
    {
        Value = value;
    }

    public T Value { get; }
}
