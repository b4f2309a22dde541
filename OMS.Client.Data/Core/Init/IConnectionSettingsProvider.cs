namespace OMS.Client.Data.Core.Init;

/// <summary>
/// Where the local database lives and how to reach it.
/// </summary>
public interface IConnectionSettingsProvider
{
    string ConnectionString { get; }

    string DbFolder { get; }

    bool CheckDatabaseExists();

    bool DropDatabase();
}
