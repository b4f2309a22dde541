/*
 * Adds a nullable MainPhone column to Customers and a required SaveDraft flag to SaleOrders.
 * SQLite needs the default so that existing rows get false.
 */
using OMS.Database.Migrations.Base;

namespace OMS.Database.Migrations;

public class _20230324_1103 : DbMigration
{
    public override string SqlScript =>
        @"ALTER TABLE [Customers] 
                                    ADD COLUMN [MainPhone] NVARCHAR(255) NULL;

                                    ALTER TABLE [SaleOrders] 
                                    ADD COLUMN [SaveDraft] BOOLEAN NOT NULL DEFAULT(FALSE);";
}
