/*
 * Names the schema, table, column and primary key of the version table.
 */
namespace MireDex.Database.Migration.Versioning
{
    public interface IVersionTableMetadata
    {
        string SchemaName { get; }
        string TableName { get; }
        string ColumnName { get; }
        string PrimaryKey { get; }
    }
}
