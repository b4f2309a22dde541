/*
 * Indexes Customers.MainPhone, the column added by the _20230324_1103 migration.
 */
using OMS.Database.Migrations.Base;

namespace OMS.Database.Migrations;

internal class _20231016_1852 : DbMigration
{
    public override string SqlScript => 
        @"CREATE INDEX IF NOT EXISTS IX_Customers_MainPhone ON [Customers] ([MainPhone]);";
}
