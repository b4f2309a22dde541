/*
 * Base class for schema migrations, each providing a SQL script and a version string.
 */
namespace OMS.Database.Migrations.Base;

public abstract class DbMigration : IDbMigration
{
    private string _version;

    public abstract string SqlScript { get; }

    /// <summary>
    /// The version is computed once from the type name with leading underscores removed:
    /// _20230324_1103 gives "20230324_1103". Renaming a class changes its version.
    /// </summary>
    public string Version
    {
        get
        {
            if (string.IsNullOrEmpty(_version))
            {
                _version = GetType().Name.TrimStart('_');
            }
            return _version;
        }
    }
}
