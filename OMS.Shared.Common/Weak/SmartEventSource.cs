/*
 * Two event sources of the same shape expose one Event and forward subscribing, unsubscribing and
 * raising to a private helper instead of a delegate field. SmartEventSource wraps a SmartWeakEvent
 * and FastSmartEventSource wraps a FastSmartWeakEvent; otherwise their code is identical.
 */
using System;

namespace OMS.Shared.Common.Weak
{
    public class SmartEventSource<T> : IEventSource<T> where T : EventArgs
    {
        private readonly SmartWeakEvent<EventHandler<T>> _event = new SmartWeakEvent<EventHandler<T>>();

        public event EventHandler<T> Event
        {
            add { _event.Add(value); }
            remove { _event.Remove(value); }
        }

        public void RaiseEvent()
        {
            // Passes this as the sender, so handlers see the source object rather than the helper.
            _event.Raise(this, EventArgs.Empty);
        }

        public void RaiseEvent(T args)
        {
            // Raises with caller-supplied arguments, using the same sender as the parameterless
            // overload.
            _event.Raise(this, args);
        }
    }

    public class FastSmartEventSource<T> : IEventSource<T> where T : EventArgs
    {
        private readonly FastSmartWeakEvent<EventHandler<T>> _event = new FastSmartWeakEvent<EventHandler<T>>();

        public event EventHandler<T> Event
        {
            add { _event.Add(value); }
            remove { _event.Remove(value); }
        }

        public void RaiseEvent()
        {
            _event.Raise(this, EventArgs.Empty);
        }

        public void RaiseEvent(T args)
        {
            _event.Raise(this, args);
        }
    }
}
