/*
 * Keeps a lock-guarded list of handler registrations, each tied to a message type and a recipient.
 * Register and Unregister are the only code that changes the list, and each of them first drops
 * registrations whose recipient has been collected, so dead entries stay in the list until the
 * next call to either.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Utils;

/// <summary>
/// Keeps, per message type, the handlers that recipients registered for it. A recipient is held
/// weakly unless it asked to be kept alive.
/// </summary>
public class MessageBroker
{
    private readonly object _sync = new();
    private readonly List<Registration> _registrations = new();

    public void Register<TMessage>(object recipient, Func<TMessage, Task> handler, bool receiveDerivedMessages, bool keepRecipientAlive)
    {
        lock (_sync)
        {
            // Dead entries are swept on every registration. A recipient that registers the same
            // message type twice gets two entries, because nothing looks for an existing one.
            _registrations.RemoveAll(r => !r.IsAlive);
            _registrations.Add(new Registration(typeof(TMessage), recipient, handler, receiveDerivedMessages, keepRecipientAlive));
        }
    }

    public void Unregister<TMessage>(object recipient)
    {
        lock (_sync)
        {
            // Removes each registration of exactly this message type whose recipient is this
            // object, compared by reference, along with any dead ones; the recipient's
            // registrations under other types stay.
            _registrations.RemoveAll(r => !r.IsAlive || (r.MessageType == typeof(TMessage) && ReferenceEquals(r.Recipient, recipient)));
        }
    }

    private sealed class Registration
    {
        private readonly WeakReference _weakRecipient;
        private readonly object _strongRecipient;

        public Registration(Type messageType, object recipient, Delegate handler, bool receiveDerivedMessages, bool keepRecipientAlive)
        {
            MessageType = messageType;
            Handler = handler;
            ReceiveDerivedMessages = receiveDerivedMessages;
            _weakRecipient = new WeakReference(recipient);
            // Only the strong reference keeps the recipient from being collected. The weak
            // reference is set in both cases, so Recipient reads the strong one first and falls
            // back to the weak target.
            _strongRecipient = keepRecipientAlive ? recipient : null;
        }

        public Type MessageType { get; }
        public Delegate Handler { get; }
        public bool ReceiveDerivedMessages { get; }
        public object Recipient => _strongRecipient ?? _weakRecipient.Target;
        public bool IsAlive => Recipient != null;
    }
}
