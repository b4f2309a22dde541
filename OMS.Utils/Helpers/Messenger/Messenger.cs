using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;

namespace OMS.Utils.Helpers.Messenger;

/// <summary>
/// Handlers are held weakly. A 60-second timer drops entries whose target was collected.
/// </summary>
public class Messenger : IDisposable
{
    private readonly ConcurrentDictionary<MessengerKey, object> _dictionary;
    private readonly Timer _cleanerTimer;

    public Messenger()
    {
        _dictionary = new ConcurrentDictionary<MessengerKey, object>();

        _cleanerTimer = new Timer(60000);
        _cleanerTimer.Elapsed += CleanerTimerOnElapsed;
        _cleanerTimer.Start();
    }

    public void Register<T>(EventMessageTypes type, Action<T> action, object context)
    {
        var key = new MessengerKey(type, context);
        var weakAction = new WeakAction<T>(action, false);

        // TryAdd keeps the first handler for a given type and context, so a second Register with
        // the same pair is ignored.
        _dictionary.TryAdd(key, weakAction);
    }
    public void Register<T>(EventMessageTypes type, Func<T, Task> func, object context)
    {
        var key = new MessengerKey(type, context);
        // Async handlers are wrapped as fire-and-forget; see GetAction.
        var weakAction = new WeakAction<T>(GetAction(func), true);

        _dictionary.TryAdd(key, weakAction);
    }

    public void Unregister(EventMessageTypes type, object context)
    {
        var key = new MessengerKey(type, context);

        _dictionary.TryRemove(key, out _);
    }

    public void Unregister(object context)
    {
        var keys = _dictionary
            .Where(r =>
            {
                var keyValuePair = r;
                // Matches contexts by reference, unlike the key lookup, which uses Equals.
                return keyValuePair.Key.Context == context;
            })
            .Select(x => x.Key);

        foreach (var key in keys)
        {
            _dictionary.TryRemove(key, out _);
        }
    }

    /// <summary>
    /// A message with no payload: handlers registered for object receive null.
    /// </summary>
    public void Send(EventMessageTypes type) => Send<object>(type, null);

    /// <summary>
    /// Sends the message to the handlers registered for the type (Send).
    /// </summary>
    public void Notify<T>(EventMessageTypes type, T message) => Send(type, message);

    /// <summary>
    /// The same send with the payload first.
    /// </summary>
    public void Send<T>(T message, EventMessageTypes type) => Send(type, message);

    /// <summary>
    /// Sends a screen's notification to the handlers registered for NotificationMessagePublished.
    /// </summary>
    public void Publish(NotificationMessage message) => Send(EventMessageTypes.NotificationMessagePublished, message);

    /// <summary>
    /// Sends a message that names its own event type; the sender is the object it comes from.
    /// </summary>
    public void Send<T>(object sender, T message) where T : IEventMessage => Send(message.MessageType, message);

    /// <summary>
    /// Sends a message that names its own event type.
    /// </summary>
    public void Send<T>(T message) where T : IEventMessage => Send(message.MessageType, message);

    /// <summary>
    /// Sends a message that its receivers may cancel; true when one of them did.
    /// </summary>
    public bool Send(ICancelableMessage message)
    {
        Send(message.MessageType, message);
        return message.Cancel;
    }

    /// <summary>
    /// Sends a screen's outcome and result to the control that opened it: the handlers registered
    /// for ScreenResult receive it as a ScreenResultMessage.
    /// </summary>
    public void Send(object target, MessageStatus status, object result) =>
        Send(EventMessageTypes.ScreenResult, new ScreenResultMessage(target, status, result));

    public void Send<T>(EventMessageTypes type, T message)
    {
        var weakActions = _dictionary
            .Where(r =>
            {
                var keyValuePair = r;
                // Entries registered with a null context never receive messages.
                return keyValuePair.Key.Context != null && keyValuePair.Key.Type.Equals(type);
            })
            .Select(x => x.Value)
            .OfType<WeakAction<T>>();

        foreach (var weakAction in weakActions)
        {
            weakAction.Execute(message);
        }
    }

    /// <summary>
    /// A message known by its payload type alone: every handler registered for that payload type
    /// receives it, whatever message type it was registered under.
    /// </summary>
    public void Publish<T>(T message)
    {
        var weakActions = _dictionary
            .Where(r => r.Key.Context != null)
            .Select(x => x.Value)
            .OfType<WeakAction<T>>();

        foreach (var weakAction in weakActions)
        {
            weakAction.Execute(message);
        }
    }

    private void CleanerTimerOnElapsed(object sender, ElapsedEventArgs e)
    {
        // Runs on a thread-pool thread, concurrently with Send and Register.
        foreach (var pair in _dictionary)
        {

            if (pair.Value is IWeakAction weakAction &&
                weakAction.IsAlive == false)
            {
                _dictionary.TryRemove(pair.Key, out _);
            }
        }
    }

    private Action<T> GetAction<T>(Func<T, Task> func)
    {
        return (T o) =>
        {
            // The task is discarded, so Send does not wait, and handler exceptions never reach the
            // sender.
            _ = func(o);
        };
    }

    public void Dispose()
    {
        _cleanerTimer?.Stop();
        _cleanerTimer?.Dispose();
    }
}
