/*
 * Add splits a multicast delegate into one entry per invocation, and Remove deletes one matching
 * entry for each invocation. Raise copies the live entries under the lock and invokes them after
 * releasing it. Every public call locks the list itself, so one instance can be shared across
 * threads.
 */
using System.Reflection;

namespace OMS.Shared.Common.Weak;

/// <summary>
/// Handler list shared by SmartWeakEvent and FastSmartWeakEvent: each handler is kept as its
/// method plus a weak reference to its target, so a subscriber can be collected while still
/// subscribed. Entries whose target is gone are dropped.
/// </summary>
internal sealed class WeakEventEntries
{
    private sealed class Entry
    {
        /// <summary>
        /// Null for a static handler, which has no target to collect; such entries are never
        /// dropped as dead.
        /// </summary>
        public WeakReference Target;
        public MethodInfo Method;
    }

    private readonly List<Entry> _entries = new List<Entry>();

    public void Add(Delegate handler)
    {
        if (handler == null)
        {
            return;
        }

        lock (_entries)
        {
            RemoveDead();

            foreach (var d in handler.GetInvocationList())
            {
                _entries.Add(new Entry
                {
                    Target = d.Target == null ? null : new WeakReference(d.Target),
                    Method = d.Method
                });
            }
        }
    }

    public void Remove(Delegate handler)
    {
        if (handler == null)
        {
            return;
        }

        lock (_entries)
        {
            foreach (var d in handler.GetInvocationList())
            {
                for (int i = _entries.Count - 1; i >= 0; i--)
                {
                    var entry = _entries[i];
                    var target = entry.Target?.Target;

                    // The last test keeps a static entry apart from an instance entry whose target
                    // was collected, since both read back a null target.
                    if (entry.Method == d.Method && ReferenceEquals(target, d.Target) && (entry.Target == null) == (d.Target == null))
                    {
                        _entries.RemoveAt(i);
                        // Only the last matching entry goes for each invocation, so a handler
                        // added twice must be removed twice.
                        break;
                    }
                }
            }

            RemoveDead();
        }
    }

    public void Raise(object sender, EventArgs e)
    {
        // Calls are made after the lock is released, so a handler may Add or Remove on this event
        // without changing the list being enumerated.
        var calls = new List<(object Target, MethodInfo Method)>();

        lock (_entries)
        {
            RemoveDead();

            foreach (var entry in _entries)
            {
                var target = entry.Target?.Target;

                // The target is read once into a local, and that strong reference keeps it from
                // being collected between this check and the call.
                if (entry.Target == null || target != null)
                {
                    calls.Add((target, entry.Method));
                }
            }
        }

        foreach (var call in calls)
        {
            try
            {
                // Each method is invoked by reflection with exactly two arguments, so the
                // handler's method must accept (sender, e).
                call.Method.Invoke(call.Target, new[] { sender, e });
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                // Rethrows the handler's own exception with its original stack trace instead of
                // the reflection wrapper; the remaining handlers are then not called.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }
    }

    private void RemoveDead()
    {
        _entries.RemoveAll(x => x.Target != null && !x.Target.IsAlive);
    }
}
