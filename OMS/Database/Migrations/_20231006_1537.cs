/*
 * Adds a nullable SalesModelJson text column to SaleOrders.
 */
using OMS.Database.Migrations.Base;

namespace OMS.Database.Migrations;

public class _20231006_1537 : DbMigration
{
    public override string SqlScript => 
        @"ALTER TABLE [SaleOrders] 
                                    ADD COLUMN [SalesModelJson] TEXT NULL;";
}
