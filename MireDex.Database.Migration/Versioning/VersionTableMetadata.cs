/*
 * Default history-table layout, with versions stored in the Version column of
 * dbo.MigrationHistory. Its attribute lets VersionManager select it when it is in the scanned
 * assembly.
 */
namespace MireDex.Database.Migration.Versioning
{
    [VersionMetadata]
    public class VersionTableMetadata : IVersionTableMetadata
    {
        public string SchemaName
        {
            get { return "dbo"; }
        }

        public string TableName
        {
            get { return "MigrationHistory"; }
        }

        public string ColumnName
        {
            get { return "Version"; }
        }

        public string PrimaryKey
        {
            get { return "Id"; }
        }
    }
}
