using System.Reflection;
using System.Text.RegularExpressions;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using OMS.Utils;
using Newtonsoft.Json.Linq;
using OMS.Models.Shared;
using OMS.Models.Shared.Reports.QuickBooks;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;
using OMS.Tests.Remote;
using OMS.Tests.ViewModels;
using OMS.Tests.Views;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Reports.CustomerBalanceSummaryReport;
using OMS.ViewModels.Reports.QbReports.DetailedPanels;
using OMS.ViewModels.Reports.QbReports.JournalCostCheck;
using OMS.ViewModels.Reports.VendorBalanceDetailReport;
using OMS.Models.Shared.Filter.Vendor;
using Xunit;

namespace OMS.Tests.Reports;

/// <summary>
/// Report jobs, each followed from its button. The constructors' parameter types need WPF, which does not load here; the
/// fields each path uses are laid as the constructor lays them.
/// </summary>
public class ReportJobTests
{
    /// <summary>Item receipts detail "Export excel" builds the report's own workbook (BuildItemReceiptsDetailExcelReport).</summary>
    [Fact]
    public void Item_receipts_detail_exports_its_own_workbook()
    {
        using var calls = new MethodCalls();

        Assert.Contains((typeof(ReportDataSourceService).FullName!, "BuildItemReceiptsDetailExcelReport"),
            calls.Reached(calls.Type("OMS.ViewModels.Reports.ItemReceiptsDetailReport.ItemReceiptsDetailReportViewModel"), "ExportExcel"));
    }

    /// <summary>
    /// Report inputs that reach no search are not offered: a multi-select list binds the choice it takes (the multi-select that
    /// feeds the warehouses is the reports' one), and the inventory valuation detail and open draft sale orders reports place
    /// no picker whose choice their search does not read (channels, alt sales reps, created by).
    /// </summary>
    [Fact]
    public void Report_inputs_that_reach_no_search_are_not_offered()
    {
        var root = MainMenuTests.RepositoryRoot();
        Assert.DoesNotContain(ViewJoinTests.XamlFiles(root).SelectMany(file => Regex.Matches(File.ReadAllText(file), @"<ListBox [^>]*SelectionMode=""(Multiple|Extended)""[^>]*>"))
            .Select(list => list.Value), list => !list.Contains("SelectedItems") && !list.Contains("x:Name"));
        using var calls = new MethodCalls();
        foreach (var (report, inputs) in new[] { ("InventoryValuationDetail", new[] { "SelectedChannels", "SelectedAltSalesReps", "SelectedUser" }), ("OpenDraftSaleOrders", ["SelectedUser"]) })
        {
            var window = File.ReadAllText(Path.Combine(root, $"OMS/UserControls/Reports/{report}ReportWindow.xaml"));
            var read = calls.Reached(calls.Type($"OMS.ViewModels.Reports.{report}Report.{report}ReportViewModel"), "ApplySearchParams").Select(call => call.Name).ToHashSet();
            Assert.All(inputs, input => Assert.True(read.Contains("get_" + input) || !window.Contains($"{{Binding {input}"), $"{report}: {input}"));
        }
    }

    /// <summary>Journal cost check "Fix selected" sends each group of mismatched rows with its own type (invoices as invoices).</summary>
    [Fact]
    public async Task Journal_cost_check_fixes_each_group_as_its_own_type()
    {
        using var http = new HttpTest();
        FlurlHttp.Clients.UseNewtonsoft();
        var report = LaidViewModels.Lay<JournalCostCheckReportListViewModel>();
        var rows = new ObservableRangeCollection<JournalCostCheckReportItemViewModel>(new[] { (BusinessObjectType.Invoice, 1L), (BusinessObjectType.CustomerCredit, 2L) }
            .Select(row => new JournalCostCheckReportItemViewModel { Model = new JournalCostCheckItemDto { EntityType = row.Item1, Id = row.Item2, Status = JournalCostCheckStatus.ExpenseAmountMismatch } }));
        typeof(ListViewModel<JournalCostCheckItemDto, OMS.Models.Shared.Filter.Reports.QuickBooks.JournalCostCheckReportFilter, JournalCostCheckReportItemViewModel>)
            .GetField("<Items>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(report, rows);
        typeof(JournalCostCheckReportListViewModel).GetField("_reportService", BindingFlags.Instance | BindingFlags.NonPublic)!
            .SetValue(report, new ReportDataSourceService(RemoteServiceTests.Client("ReportJobTests"), null!));
        http.RespondWith("{\"Model\":true}").RespondWith("{\"Model\":true}");

        // The fix runs inside the progress helper, whose messages need WPF: its action (the lambda FixSelected hands it) is run.
        await (Task<bool>)typeof(JournalCostCheckReportListViewModel).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
            .Single(method => method.Name.StartsWith("<FixSelected>")).Invoke(report, null)!;

        var sent = http.CallLog.Where(call => call.Request.Url.Path.EndsWith("/FixJournalCostCheck")).Select(call => JObject.Parse(call.RequestBody))
            .Select(body => (body["EntityType"]!.ToObject<BusinessObjectType>(), body["DocumentIds"]!.Single().Value<long>())).ToList();
        Assert.Equal([(BusinessObjectType.Invoice, 1L), (BusinessObjectType.CustomerCredit, 2L)], sent);
    }

    /// <summary>QuickBooks log exceptions "Resolve all": each row's new status is raised, so the grid shows it.</summary>
    [Fact]
    public void Resolve_all_shows_each_rows_new_status()
    {
        var panel = LaidViewModels.Lay<QbLogExceptionDetailedPanelViewModel>();
        var row = LaidViewModels.Lay<QbLogExceptionDetailedPanelItemViewModel>();
        typeof(EditViewModel<SyncLogExceptionDto>).GetField("_model", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(row, new SyncLogExceptionDto());
        panel.Items = new([row]);
        var raised = new List<string>();
        row.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        typeof(QbLogExceptionDetailedPanelViewModel).GetMethod("ResolveAll", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(panel, null);

        Assert.Equal(SyncLogExceptionStatus.Closed, row.Status);
        Assert.Contains(nameof(row.Status), raised);
    }

    /// <summary>Customer balance summary: collapsing a group hides the group nested in it, with its rows.</summary>
    [Fact]
    public void Collapsing_a_group_of_the_customer_balance_summary_hides_the_group_nested_in_it_with_its_rows()
    {
        var report = LaidViewModels.Lay<CustomerBalanceSummaryReportViewModel>();
        CustomerBalanceSummaryReportItemViewModel Row(CustomerBalanceRowType type, int indent)
        {
            var row = LaidViewModels.Lay<CustomerBalanceSummaryReportItemViewModel>();
            row.RowType = type;
            row.IndentLevel = indent;
            row.IsVisible = true;
            return row;
        }
        var (outer, nested, customer) = (Row(CustomerBalanceRowType.GroupHeader, 0), Row(CustomerBalanceRowType.GroupHeader, 1), Row(CustomerBalanceRowType.Customer, 2));
        typeof(CustomerBalanceSummaryReportViewModel).GetMethod("BuildGroupChildren", BindingFlags.Instance | BindingFlags.NonPublic)!
            .Invoke(report, [new List<CustomerBalanceSummaryReportItemViewModel> { outer, nested, customer }]);

        report.ToggleGroupExpansion(outer);

        Assert.False(nested.IsVisible, "the nested group stays shown");
        Assert.False(customer.IsVisible, "the nested group's customer stays shown");
    }

    /// <summary>Vendor balance detail: once the chosen type is cleared, the next search asks for every type again.</summary>
    [Fact]
    public void Vendor_balance_detail_searches_every_type_once_the_type_is_cleared()
    {
        var report = LaidViewModels.Lay<VendorBalanceDetailReportViewModel>();
        report.Filter = new VendorTransactionFilter();
        var search = typeof(VendorBalanceDetailReportViewModel).GetMethod("ApplySearchParams", BindingFlags.Instance | BindingFlags.NonPublic)!;
        report.SelectedType = BusinessObjectType.Bill;
        search.Invoke(report, null);

        report.SelectedType = null;
        search.Invoke(report, null);

        Assert.True(report.Filter.BusinessObjectType == null, $"searched for {report.Filter.BusinessObjectType}");
    }
}
