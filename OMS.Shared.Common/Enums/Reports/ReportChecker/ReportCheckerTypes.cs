/*
 * Identifies the reports a report checker handles, each with a display label except Default. Every
 * value is implicit and follows declaration order: Default is 0, SalesTransactions 1, and
 * SalesByRepDetail 22.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Reports.ReportChecker;

public enum ReportCheckerTypes
{
    /// <summary>
    /// Default has no Description attribute, so a lookup of that attribute finds none for it.
    /// Inserting a member anywhere shifts every later value.
    /// </summary>
    Default,

    [Description("Sales Transaction")]
    SalesTransactions,
    [Description("Transaction By Item Detail")]
    TransactionByItemDetail,

    [Description("Daily Store Summary")]
    DailyStoreSummary,
    [Description("Sales By Store Summary")]
    SalesByStoreSummary,

    [Description("Daily Sales Order Summary Report")]
    DailySalesOrderSummaryReport,
    [Description("Item Sold History")]
    ItemSoldHistory,
    [Description("Tax Report")]
    TaxReport,

    [Description("Daily Transaction Report")]
    DailyTransactionReport,
    [Description("Sold By Vendor")]
    SoldByVendor,
    [Description("Daily Sold By Vendor")]
    DailySoldByVendor,
    [Description("Daily Sales Summary Report")]
    DailySalesSummaryReport,
    [Description("Sales By Customer Summary")]
    SalesByCustomerSummary,
    [Description("Sales By Customer Detail")]
    SalesByCustomerDetail,
    [Description("Sales By Customer Type")]
    SalesByCustomerType,
    /// <summary>
    /// Enum.Parse, which is case-sensitive by default, needs the spelling SalesByitemSummary; the
    /// label uses different casing.
    /// </summary>
    [Description("Sales By Item Summary")]
    SalesByitemSummary,
    [Description("Sales By Item Detail")]
    SalesByItemDetail,
    [Description("Sales By Class")]
    SalesByClass,
    [Description("Sales By Dept")]
    SalesByDept,
    [Description("Sales By Brand")]
    SalesByBrand,
    [Description("Sales By Category")]
    SalesByCategory,
    [Description("Sales By Rep Summary")]
    SalesByRepSummary,
    [Description("Sales By Rep Detail")]
    SalesByRepDetail
}
