using System;

namespace OMS.Utils.Events;

/// <summary>
/// A messenger payload carrying one value, fixed at construction.
/// </summary>
public class EventMessageArgs<T> : EventArgs
{
    public EventMessageArgs(T value)
    {
        Value = value;
    }

    public T Value { get; }
}
