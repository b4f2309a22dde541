/*
 * Adds a required TemporaryOrder flag to SaleOrders and sets it to false on existing rows.
 */
using OMS.Database.Migrations.Base;

namespace OMS.Database.Migrations;

public class _20231129_1343 : DbMigration
{
    public override string SqlScript =>
        @"ALTER TABLE [SaleOrders] ADD COLUMN [TemporaryOrder] BOOLEAN NOT NULL DEFAULT (FALSE);";
}
