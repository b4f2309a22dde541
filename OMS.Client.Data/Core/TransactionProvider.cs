/*
 * Wraps one NHibernate transaction on the session that DataProvider holds. BeginTransaction opens
 * it. CommitTransaction or RollbackTransaction ends it, disposes it and clears the field, so a
 * later commit or rollback returns at once until the next begin.
 */
using NHibernate;

namespace OMS.Client.Data.Core;

public class TransactionProvider : ITransactionProvider
{
    private readonly DataProvider _dataProvider;
    private ITransaction _transaction;

    public TransactionProvider(DataProvider dataProvider)
    {
        _dataProvider = dataProvider;
    }

    public void BeginTransaction()
    {
        _transaction = _dataProvider.Session.BeginTransaction();
    }

    public async Task CommitTransaction(bool clearSession = false)
    {
        if (_transaction == null)
        {
            return;
        }

        await _transaction.CommitAsync();
        _transaction.Dispose();
        _transaction = null;

        if (clearSession)
        {
            _dataProvider.Session.Clear();
        }
    }

    public async Task RollbackTransaction()
    {
        if (_transaction == null)
        {
            return;
        }

        // Rollback runs only while the transaction is still active; an inactive one is only
        // disposed and cleared.
        if (_transaction.IsActive)
        {
            await _transaction.RollbackAsync();
        }

        _transaction.Dispose();
        _transaction = null;
    }

    public void CloseSession()
    {
        _dataProvider.CloseSession();
    }
}
