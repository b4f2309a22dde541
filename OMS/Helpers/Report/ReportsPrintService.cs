/*
 * Turns order-allocation, cash-register, pay-out and user-password data into DevExpress reports
 * and sends them to a printer chosen from the current printer settings. Each print method follows
 * the same path: it builds a data source through the data-source service, fills its image streams
 * where the report needs them, attaches it to a report, then prints. The three cash-register and
 * pay-out methods open a preview dialog on the main window instead of printing when their
 * configured printer name is empty.
 */
using System.Collections;
using System.Linq;
using DevExpress.XtraReports.UI;
using OMS.Core.Helpers;
using OMS.Managers.Reports;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CashRegister;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.Reports;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Reports;
using OMS.Reports;
using OMS.Reports.CahRegister;
using OMS.Reports.Client.Services;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.CashRegister;
using OMS.Reports.DataSources.ItemAllocation;
using OMS.Reports.ItemAllocationDetails;
using OMS.Reports.ReportDesigner;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;

namespace OMS.Helpers.Report;

public class ReportsPrintService
{
    /// <summary>
    /// These services are supplied once by the constructor and shared by every print method:
    /// data-source building, printer settings, image stream filling, cached report layouts and
    /// custom report lookup.
    /// </summary>
    private readonly ReportDataSourceService _reportDataSourceService;
    private readonly PrinterSettingManager _printerSettingManager;
    private readonly ReportStreamManager _reportStreamManager;
    private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
    private readonly CustomReportService _customReportService;

    public ReportsPrintService(
        ReportDataSourceService reportDataSourceService,
        PrinterSettingManager printerSettingManager,
        ReportStreamManager reportStreamManager,
        IReportSettingsCacheManager reportSettingsCacheManager,
        CustomReportService customReportService
    )
    {
        _reportDataSourceService = reportDataSourceService;
        _printerSettingManager = printerSettingManager;
        _reportStreamManager = reportStreamManager;
        _reportSettingsCacheManager = reportSettingsCacheManager;
        _customReportService = customReportService;
    }

    public async Task<bool> PrintUserPassword(string password)
    {
        // The password label is sent to the item receipt PDF printer.
        var printerSettingModel = _printerSettingManager.Settings;
        var selectedPrinter = printerSettingModel.ItemReceiptPdfPrinter;

        // The password is printed as the barcode of a single row, so the card report shows exactly
        // one barcode.
        var dataSources = new[]
        {
            new BarcodeReportRow
            {
                Barcode = password,
            }
        };

        var report = new UserPasswordCardReport
        {
            DataSource = dataSources
        };

        // This method returns true once the print call completes, and it adds no error handling of
        // its own.
        await PrintHelperEx.PrintReportAsync(report, null, selectedPrinter);
        return true;
    }

    public async Task<bool> PrintOrderAllocationItemGroupInfoReport(
        IList<OrderAllocationInfoGroupDto> models
    )
    {
        var printerSettingModel = _printerSettingManager.Settings;
        var selectedPrinter = printerSettingModel.ItemReceiptPdfPrinter;

        var dataSource = await _reportDataSourceService.BuildOrderAllocationGroupDataSource(models);
        // The streams are filled twice: once for the group data source and once for its items.
        // Each item must be castable to IItemImage, otherwise the cast throws an
        // InvalidCastException while the list is built.
        await _reportStreamManager.FillStream(dataSource);
        await _reportStreamManager.FillStream(dataSource.Items.Select(x => (IItemImage)x).ToList());

        var report = new ItemAllocationItemGroupReport
        {
            DataSource = new[]
            {
                dataSource
            }
        };

        await PrintHelperEx.PrintReportAsync(report, null, selectedPrinter);
        return true;
    }

    public async Task<bool> PrintOrderAllocationInfoReport(IList<OrderAllocationInfoGroupDto> models)
    {
        var printerSettingModel = _printerSettingManager.Settings;
        var selectedPrinter = printerSettingModel.ItemReceiptPdfPrinter;

        // Only the data source's own streams are filled here. The items are not filled separately
        // as they are in the group report above.
        var dataSource = await _reportDataSourceService.BuildOrderAllocationInfoDataSource(models);
        await _reportStreamManager.FillStream(dataSource);

        var report = new ItemAllocationReport
        {
            DataSource = new[]
            {
                dataSource
            }
        };

        // This uses the synchronous PrintReport, so the method waits for printing to finish in
        // this call even though the method is async.
        PrintHelperEx.PrintReport(report, null, selectedPrinter);
        return true;
    }

    /// <summary>
    /// Builds one report per cash-register row and appends all their pages, in list order, to a
    /// single container report. For example, three rows that each render two pages produce a
    /// six-page document. An empty list yields an empty report.
    /// </summary>
    public async Task<XtraReport> BuildReportMergeData(
        IList<CashRegisterDataSourceRow> dataSources
    )
    {
        var reportMerge = new XtraReport();
        // Continuous page numbering is turned off, so each merged receipt keeps its own page
        // numbers instead of counting on from the previous receipt.
        reportMerge.PrintingSystem.ContinuousPageNumbering = false;
        // The empty container must have a generated document before ModifyDocument can add pages
        // to it.
        await reportMerge.CreateDocumentAsync();

        var reports = new List<XtraReport>();
        foreach (var dataSource in dataSources)
        {
            var report = new CloseCashRegisterReceiptReport
            {
                DataSource = new[]
                {
                    dataSource
                }
            };

            // Each receipt is rendered before it is collected, because its Pages collection is
            // empty until its document has been created.
            await report.CreateDocumentAsync();
            reports.Add(report);
        }

        reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));
        return reportMerge;
    }

    public async Task<bool> PrintCloseCashRegisterReceiptsReport(
        BaseChildControl window,
        IList<CloseCashRegisterDto> models
    )
    {
        var printerSettingModel = _printerSettingManager.Settings;
        var selectedPrinter = printerSettingModel.PaymentReceiptPrinter;

        var dataSources = new List<CashRegisterDataSourceRow>();
        // The data sources are created one at a time in input order, and that order sets the page
        // order of the merged report.
        foreach (var model in models)
        {
            var dataSource = await _reportDataSourceService.CreateCloseCashRegisterDataSource(
                model
            );

            dataSources.Add(dataSource);
        }

        var finalReport = await BuildReportMergeData(dataSources);

        // With no payment receipt printer configured, the merged report is shown in a preview
        // dialog, and the method still returns true.
        if (string.IsNullOrEmpty(selectedPrinter))
        {
            DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreviewDialog(
                System.Windows.Application.Current.MainWindow,
                finalReport
            );

            return true;
        }

        try
        {
            // Printing exceptions are caught, so this method returns false when the print job
            // fails.
            await finalReport.PrintAsync(selectedPrinter);
        }
        catch (Exception e) { return false; }

        return true;
    }

    public async Task<bool> PrintCloseCashRegisterReceiptReport(
        BaseChildControl window,
        CloseCashRegisterDto model
    )
    {
        var printerSettingModel = _printerSettingManager.Settings;
        var selectedPrinter = printerSettingModel.PaymentReceiptPrinter;

        // This single-receipt variant prints one report directly rather than merging pages.
        var dataSource = await _reportDataSourceService.CreateCloseCashRegisterDataSource(model);

        var report = new CloseCashRegisterReceiptReport
        {
            DataSource = new[]
            {
                dataSource
            }
        };

        if (string.IsNullOrEmpty(selectedPrinter))
        {
            DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreviewDialog(
                System.Windows.Application.Current.MainWindow,
                report
            );

            return true;
        }

        try
        {
            // Like the multi-receipt method, a failed print job returns false instead of throwing.
            await report.PrintAsync(selectedPrinter);
        }
        catch (Exception e) { return false; }

        return true;
    }

    public async Task<bool> PrintPayOutReport(BaseChildControl window, PayOutDto model)
    {
        var printerSettingModel = _printerSettingManager.Settings;
        var selectedPrinter = printerSettingModel.PayOutPrinter;

        var dataSource = await _reportDataSourceService.CreatePayOutDataSource(model);
        await _reportStreamManager.FillStream(dataSource);

        // The first custom report of the pay-out type is used. If there is none, the id is null.
        var reportId = (await _customReportService.Load(new CustomReportFilter
        {
            Type = ReportTypes.PayOutReport,
        })).FirstOrDefault()?.Id;

        // When the cache returns no layout for that id, the built-in PayOutReport is used. Either
        // way, the data source is assigned afterwards, so a custom layout receives the same data.
        var report = await _reportSettingsCacheManager.GetById(reportId, true) ?? new PayOutReport();
        report.DataSource = new[]
        {
            dataSource
        };

        // An empty pay-out printer setting opens a preview dialog instead of printing.
        if (string.IsNullOrEmpty(selectedPrinter))
        {
            DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreviewDialog(
                System.Windows.Application.Current.MainWindow,
                report
            );

            return true;
        }

        try
        {
            await report.PrintAsync(selectedPrinter);
        }
        catch (Exception e) { return false; }

        return true;
    }
}
