/*
 * Wraps one value of any type as the data of an event.
 */
namespace OMS.Core.Base.Events;

public class GenericEventArgs<T> : System.EventArgs
{
    public GenericEventArgs(T eventData)
    {
        EventData = eventData;
    }

    public T EventData { get; }
}
