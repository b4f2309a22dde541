/*
 * Two export methods of ReportDataSourceService are checked against a Flurl HttpTest, which
 * returns a canned body and records each request instead of reaching a server. Each test reads
 * back the single recorded call: the route it posted to, one field of its JSON body, and the
 * filter the caller passed in. The body carries the user's choice while the caller's filter keeps
 * its own value, which shows the service sends a changed copy.
 */
using Flurl.Http.Testing;
using Newtonsoft.Json.Linq;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums.Dashboard;
using OMS.Tests.Remote;
using Xunit;

namespace OMS.Tests.Reports;

/// <summary>
/// A report's "Export excel" posts to the report's own Build…ExcelReport route, with what the user chose.
/// </summary>
public class ReportExportTests
{
    [Fact]
    public async Task Sales_by_customer_grouped_by_date_type_posts_the_grouped_workbook_of_a_copy_of_the_filter()
    {
        using var http = new HttpTest();
        http.RespondWith("xlsx");
        // The filter groups by Day while the call below asks for Month, so the body and the filter
        // can be told apart afterwards.
        var filter = new CustomerSalesRepSummaryFilter { GroupByDateType = DashboardDateType.Day };

        await using var stream = await new ReportDataSourceService(RemoteServiceTests.Client("ReportExportTests"), null!)
            .ExportSalesByCutomerRepSummaryGroupByDateTypeReport(filter, DashboardDateType.Month);

        // Assert.Single fails if the export makes no call or more than one.
        var call = Assert.Single(http.CallLog);
        Assert.EndsWith("/Reports/BuildSalesByCustomerSummaryGroupedExcelReport", call.Request.Url.ToString());
        Assert.Equal(DashboardDateType.Month, JObject.Parse(call.RequestBody)["GroupByDateType"]!.ToObject<DashboardDateType>());
        // The body said Month, yet the caller's filter still says Day.
        Assert.Equal(DashboardDateType.Day, filter.GroupByDateType);
    }

    [Fact]
    public async Task Sales_by_item_class_posts_the_ticked_rows_in_a_copy_of_the_filter_and_leaves_the_search_its_own()
    {
        using var http = new HttpTest();
        http.RespondWith("xlsx");
        var filter = new SalesByItemDictionariesSummaryFilter();

        await using var stream = await new ReportDataSourceService(RemoteServiceTests.Client("ReportExportTests"), null!)
            .ExportExcelSalesByItemDictionariesSummaryReport(filter, ["4"]);

        var call = Assert.Single(http.CallLog);
        Assert.EndsWith("/Reports/BuildSalesByItemDictionariesSummaryExcelReport", call.Request.Url.ToString());
        // The ticked id "4" reaches the body as its StringIds array.
        Assert.Equal(["4"], JObject.Parse(call.RequestBody)["StringIds"]!.Select(id => (string)id!));
        // The caller's filter keeps StringIds null.
        Assert.Null(filter.StringIds);
    }
}
