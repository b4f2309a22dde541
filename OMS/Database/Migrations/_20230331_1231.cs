/*
 * Adds a required integer Type column to SaleOrderMerchantDetails and fills existing rows with 0.
 */
using OMS.Database.Migrations.Base;

namespace OMS.Database.Migrations;

public class _20230331_1231 : DbMigration
{
    public override string SqlScript =>
        @"ALTER TABLE [SaleOrderMerchantDetails] ADD [Type] INTEGER NOT NULL DEFAULT(0);";
}
