namespace OMS.Database.Migrations.Base;

/// <summary>
/// A patch of the local database: its version and the script that applies it.
/// </summary>
public interface IDbMigration
{
    string Version { get; }

    string SqlScript { get; }
}
