/*
 * Indexes SellingItems.IsMisc, a column that must already exist from the _20231005_1537 migration.
 */
using OMS.Database.Migrations.Base;

namespace OMS.Database.Migrations;

public class _20231016_1815 : DbMigration
{
    public override string SqlScript => 
        @"CREATE INDEX IF NOT EXISTS IX_SellingItems_IsMisc ON [SellingItems] ([IsMisc]);";
}
