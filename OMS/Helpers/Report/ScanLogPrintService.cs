/*
 * Shows print previews for scan-log documents: a scan exception report built from scan results,
 * and a batch of item labels. PrintScanLogReport builds a data source through the scan log
 * service, lets the report stream manager fill it, and then previews the report; PrintLabel builds
 * its rows locally. Both methods return true once the preview call returns.
 */
using DevExpress.Xpf.Printing;
using OMS.Managers.Reports;
using OMS.Models.Shared.Reports.ScanLog;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.ScanLog;
using OMS.Reports.ScanLog;
using OMS.View.Core.UserControls.Base;
using System.Windows;

namespace OMS.Helpers.Report;

public class ScanLogPrintService
{
    private readonly ScanLogService _scanLogService;
    private readonly ReportStreamManager _reportStreamManager;
    public ScanLogPrintService(ScanLogService scanLogService, ReportStreamManager reportStreamManager)
    {
        _scanLogService = scanLogService;
        _reportStreamManager = reportStreamManager;
    }

    public async Task<bool> PrintScanLogReport(BaseChildControl window, List<ScanExceptionDto> items, bool isVendorMode)
    {
        // The single data-source row is created first, and FillStream must complete before the
        // report is bound to it.
        ScanLogDataSourceRow dataSource = await _scanLogService.CreateScanLogDataSource(items, isVendorMode);
        await _reportStreamManager.FillStream(dataSource);

        // The report is given a one-element array, so it renders from one data source row.
        var report = new ScanLogReport { DataSource = new[] { dataSource } };
        PrintHelper.ShowPrintPreview(window, report);

        return true;
    }

    public Task<bool> PrintLabel(BaseChildControl window, ScanLogLabelReportRequestModel model)
    {
        List<ScanLogLabelDataSource> data = new();
        // Produces LabelsCount identical rows, one per printed label; a count of zero or less
        // gives an empty report.
        for (int i = 0; i < model.LabelsCount; i++)
        {
            var dataSource = new ScanLogLabelDataSource
            {
                Upc = model.SearchTerm,
                Name = model.ItemName,
                Description = model.Description,
                TotalQty = model.TotalQty,
                UnitOfMeasureAbbreviation = model.UnitOfMeasureAbbreviation
            };
            data.Add(dataSource);
        }

        var report = new ScanItemLabel { DataSource = data.ToArray() };
        PrintHelper.ShowPrintPreview(window, report);

        // The work is synchronous, so the result is wrapped in a completed task.
        return Task.FromResult(true);
    }
}
