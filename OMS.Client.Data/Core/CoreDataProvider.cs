using NHibernate;
using OMS.Client.Data.Core.Init;

namespace OMS.Client.Data.Core;

/// <summary>
/// Opens the session on first use and keeps it until CloseSession or the end of the scope.
/// </summary>
public class CoreDataProvider : DataProvider
{
    private readonly NhInitFactory _nhInitFactory;
    private ISession _session;

    public CoreDataProvider(NhInitFactory nhInitFactory)
    {
        _nhInitFactory = nhInitFactory;
    }

    public override ISession Session => _session ??= _nhInitFactory.SessionFactory.OpenSession();

    public override IStatelessSession OpenStatelessSession()
    {
        return _nhInitFactory.SessionFactory.OpenStatelessSession();
    }

    public override void CloseSession()
    {
        if (_session == null)
        {
            return;
        }

        _session.Dispose();
        _session = null;
    }
}
