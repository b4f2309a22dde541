using DevExpress.XtraReports.UI;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Helpers;
using OMS.Models.Shared.Reports;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Reports;
using OMS.Reports.BillOfLading;
using OMS.Reports.ReportDesigner;
using OMS.Models.Shared.Enums;
using OMS.ViewModels.Core.Locators;
using OMS.Reports.Core.Helpers;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

/// <summary>
/// Prints the bill of lading of shipped sale orders, on the company's bill-of-lading layout when
/// one is stored and on the built-in one otherwise.
/// </summary>
public class SaleOrderPrintManager
{
    private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
    private readonly CustomReportService _customReportService;
    private readonly ReportTypeInitializer _reportTypeInitializer;

    public SaleOrderPrintManager(IReportSettingsCacheManager reportSettingsCacheManager, CustomReportService customReportService, ReportTypeInitializer reportTypeInitializer)
    {
        _reportSettingsCacheManager = reportSettingsCacheManager;
        _customReportService = customReportService;
        _reportTypeInitializer = reportTypeInitializer;
    }

    /// <summary>
    /// Whether the order labels are printed along with the bills of lading.
    /// </summary>
    public bool ShouldPrintLabels { get; set; }

    /// <summary>
    /// Prints, when printing reports is on, the bills of lading of the ship orders of the given
    /// sale orders on the given printer. The report is named after reportName, or the title when
    /// one is given. Duplex and colour follow the printer's own settings; the flags tell what the
    /// printer setting asks for. The print runs in the background.
    /// </summary>
    public void Print(string title, IList<long> saleOrderIds, string reportName, bool printReports, string printer, bool duplexReport = false, bool colorReport = false)
    {
        if (!printReports || saleOrderIds == null || saleOrderIds.Count == 0)
        {
            return;
        }

        PrintAsync(string.IsNullOrEmpty(title) ? reportName : title, saleOrderIds, printer).Forget();
    }

    private async Task PrintAsync(string reportName, IList<long> saleOrderIds, string printer)
    {
        var saleOrderService = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderService>();
        var shipOrderReportService = DependencyLocatorBase.DependencyContainer.Resolve<ShipOrderReportService>();

        var shipOrderIds = new List<long>();
        foreach (var saleOrderId in saleOrderIds.Distinct())
        {
            var order = await saleOrderService.Get(saleOrderId);
            shipOrderIds.AddRange(order?.ShipOrderIds ?? new List<long>());
        }

        if (shipOrderIds.Count == 0)
        {
            return;
        }

        var dataSources = await shipOrderReportService.CreateBillOfLadingDataSources(shipOrderIds.Distinct().ToList());

        var customVersion = (await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.BillOfLading })).FirstOrDefault();
        var cachedReport = await _reportSettingsCacheManager.GetById(customVersion?.Id, true);

        var reportMerge = new XtraReport { DisplayName = reportName };
        await reportMerge.CreateDocumentAsync();

        var reports = new List<XtraReport>();
        foreach (var row in dataSources)
        {
            var report = cachedReport != null ? cachedReport.Clone() : _reportTypeInitializer.GetReportByType(ReportTypes.BillOfLading);
            report.DataSource = new[] { row };
            await report.CreateDocumentAsync();
            reports.Add(report);
        }

        reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));
        await reportMerge.PrintReportAsync(null, printer);

        if (ShouldPrintLabels)
        {
            var labelPrintProvider = DependencyLocatorBase.DependencyContainer.Resolve<OMS.Core.Providers.LabelPrintProvider>();
            await labelPrintProvider.PrintGenericLabelsByShipOrderIds(shipOrderIds.Distinct().ToList());
        }
    }
}
