namespace OMS.Shared.Common.Weak;

/// <summary>
/// Event that holds its handlers weakly: a subscriber does not stay alive only because it is
/// subscribed. Add, Remove and Raise(sender, e) stand for +=, -= and invoking the event.
/// </summary>
public sealed class FastSmartWeakEvent<T> where T : class
{
    private readonly WeakEventEntries _entries = new WeakEventEntries();

    public void Add(T eh)
    {
        _entries.Add(eh as Delegate);
    }

    public void Remove(T eh)
    {
        _entries.Remove(eh as Delegate);
    }

    public void Raise(object sender, EventArgs e)
    {
        _entries.Raise(sender, e);
    }

    // Callers write `panel.Saved += handler`: the handler is added to this same instance, which is
    // returned and stored back.
    public static FastSmartWeakEvent<T> operator +(FastSmartWeakEvent<T> e, T eh)
    {
        e.Add(eh);
        return e;
    }

    public static FastSmartWeakEvent<T> operator -(FastSmartWeakEvent<T> e, T eh)
    {
        e.Remove(eh);
        return e;
    }
}
