/*
 * Prints the production pick-list report. Each PrintPickReport overload gets one pick-list data
 * source row from ProductionScheduleReportService, from either BOM pick info or assembly order
 * item ids. It then awaits ReportStreamManager.FillStream on that row and hands it to Print. Print
 * reads the company settings on every call, builds the report and either prints directly or opens
 * a preview owned by the window.
 */
using OMS.Core.Providers;
using OMS.Managers.Reports;
using OMS.Models.Schedule.Common;
using OMS.Reports.DataSources.ProductionSchedule;
using OMS.Reports.ProductionSchedule;
using OMS.Schedule.Production.Services;
using OMS.Shared.Common.Enums.Settings;
using OMS.View.Core.UserControls.Base;
using DevExpress.Xpf.Printing;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Schedule.Helpers.Report;

public class ProductionSchedulePrintService
{
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly ProductionScheduleReportService _productionScheduleReportService;
    private readonly ReportStreamManager _reportStreamManager;

    public ProductionSchedulePrintService(
        CompanySettingsProvider companySettingsProvider,
        ProductionScheduleReportService productionScheduleReportService,
        ReportStreamManager reportStreamManager
    )
    {
        _companySettingsProvider = companySettingsProvider;
        _productionScheduleReportService = productionScheduleReportService;
        _reportStreamManager = reportStreamManager;
    }

    public async Task<bool> PrintPickReport(
        BaseChildControl window,
        IList<ScheduleItemBOMPickInfoDto> selectedItems,
        bool quickPrint = false
    )
    {
        // The two overloads differ only in how the data source is created; FillStream is awaited
        // on it before the report is built.
        var dataSource = await _productionScheduleReportService.CreateDataSource(selectedItems);
        await _reportStreamManager.FillStream(dataSource);

        return await Print(window, dataSource, quickPrint);
    }

    public async Task<bool> PrintPickReport(
        BaseChildControl window,
        IList<long> assemblyOrderItemIds,
        bool quickPrint = false
    )
    {
        var dataSource = await _productionScheduleReportService.CreateDataSource(assemblyOrderItemIds);
        await _reportStreamManager.FillStream(dataSource);

        return await Print(window, dataSource, quickPrint);
    }

    private async Task<bool> Print(
        BaseChildControl window,
        ProductionSchedulePickListDataSourceRow dataSource,
        bool quickPrint
    )
    {
        var companySettings = await _companySettingsProvider.Get();
        // The report binds to a single row wrapped in an array. The item name is hidden only when
        // the company item-name display mode is NotShowSkuOrItemName.
        var report = new ProductionSchedulePickListReport
        {
            DataSource = new[] { dataSource },
            HideItemName = companySettings.CustomerItemNameDisplayMode == ItemNameDisplayMode.NotShowSkuOrItemName
        };

        // quickPrint sends the report straight to the printer and leaves window unused; otherwise
        // a preview opens owned by window. Either way the method returns true.
        if (quickPrint)
        {
            PrintHelper.Print(report);
        }
        else
        {
            PrintHelper.ShowPrintPreview(window, report);
        }

        return true;
    }
}
