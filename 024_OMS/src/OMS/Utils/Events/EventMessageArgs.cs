using System;

namespace OMS.Utils.Events;

/// <summary>
/// A messenger payload carrying one value, fixed at construction. Read by the code, not declared in
/// the first commit.
/// </summary>
public class EventMessageArgs<T> : EventArgs
{
    public EventMessageArgs(T value)
    {
        Value = value;
    }

    public T Value { get; }
}
