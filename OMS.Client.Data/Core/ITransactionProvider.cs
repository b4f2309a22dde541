namespace OMS.Client.Data.Core;

/// <summary>
/// Transaction over the scope's session, shared with the repositories of the same scope.
/// </summary>
public interface ITransactionProvider
{
    void BeginTransaction();

    /// <summary>
    /// With clearSession the session forgets the saved entities after the commit.
    /// </summary>
    Task CommitTransaction(bool clearSession = false);

    Task RollbackTransaction();

    void CloseSession();
}
