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
using OMS.ViewModels.Reports.QbReports.DetailedPanels;
using OMS.ViewModels.Reports.QbReports.JournalCostCheck;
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
}
