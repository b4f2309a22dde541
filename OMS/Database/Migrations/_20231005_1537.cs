/*
 * Adds a required IsMisc flag to SellingItems, which defaults to false for existing rows.
 */
using OMS.Database.Migrations.Base;

namespace OMS.Database.Migrations;

public class _20231005_1537 : DbMigration
{
    public override string SqlScript =>
        @"ALTER TABLE [SellingItems] 
                                    ADD COLUMN [IsMisc] BOOLEAN NOT NULL DEFAULT(FALSE);";
}
