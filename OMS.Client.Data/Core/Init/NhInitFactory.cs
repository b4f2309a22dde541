/*
 * Turns the connection settings and the injected interceptor into one shared session factory,
 * which CoreDataProvider uses to open its sessions. The factory is built on the first read of
 * SessionFactory, not in the constructor.
 */
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using NHibernate;
using OMS.Client.Data.Mapping;

namespace OMS.Client.Data.Core.Init;

/// <summary>
/// Builds the NHibernate session factory for the local SQLite database once, from the mappings of
/// this assembly.
/// </summary>
public class NhInitFactory
{
    private readonly IConnectionSettingsProvider _connectionSettingsProvider;
    private readonly IInterceptor _interceptor;
    private readonly Lazy<ISessionFactory> _sessionFactory;

    public NhInitFactory(IConnectionSettingsProvider connectionSettingsProvider, IInterceptor interceptor)
    {
        _connectionSettingsProvider = connectionSettingsProvider;
        _interceptor = interceptor;
        // Lazy in its default thread-safe mode runs BuildSessionFactory only once, even when
        // threads race on SessionFactory. A build that throws is cached and rethrown on each later
        // read.
        _sessionFactory = new Lazy<ISessionFactory>(BuildSessionFactory);
    }

    public ISessionFactory SessionFactory => _sessionFactory.Value;

    private ISessionFactory BuildSessionFactory()
    {
        return Fluently.Configure()
            .Database(SQLiteConfiguration.Standard.ConnectionString(_connectionSettingsProvider.ConnectionString))
            .Mappings(m => m.FluentMappings.AddFromAssemblyOf<SyncLogMap>())
            .ExposeConfiguration(c => c.SetInterceptor(_interceptor))
            .BuildSessionFactory();
    }
}
