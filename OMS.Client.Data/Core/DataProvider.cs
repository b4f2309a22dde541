using NHibernate;

namespace OMS.Client.Data.Core;

/// <summary>
/// The session of one scope: repositories and the transaction provider resolved in the same scope
/// share it.
/// </summary>
public abstract class DataProvider : IDisposable
{
    public abstract ISession Session { get; }

    public IQueryOver<T, T> QueryOver<T>() where T : class
    {
        return Session.QueryOver<T>();
    }

    public abstract IStatelessSession OpenStatelessSession();

    public abstract void CloseSession();

    public void Dispose()
    {
        CloseSession();
    }
}
