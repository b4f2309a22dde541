/*
 * Prints box label rows using a report chosen by label size: a saved custom report for that size
 * if one is found, otherwise the built-in layout. PrintBoxLabels resolves the size and binds the
 * rows to the report. It then hands the report to the executor, either for preview or for direct
 * printing.
 */
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Reports;
using OMS.Reports.DataSources.Label.BoxLabel;
using OMS.Reports.ReportDesigner;
using OMS.Shared.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.Core.Providers.BoxLabel;

public class BoxLabelPrintProvider : IBoxLabelPrintProvider
{
    private readonly IBoxLabelCustomReportSource _customReportSource;
    private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
    private readonly ReportTypeInitializer _reportTypeInitializer;
    private readonly IBoxLabelReportPrintExecutor _printExecutor;
    /// <summary>
    /// The zero value of BoxLabelSize, used when the caller passes no size.
    /// </summary>
    private const BoxLabelSize DefaultSize = default;

    public BoxLabelPrintProvider(IBoxLabelCustomReportSource customReportSource,
        IReportSettingsCacheManager reportSettingsCacheManager,
        ReportTypeInitializer reportTypeInitializer,
        IBoxLabelReportPrintExecutor printExecutor)
    {
        _customReportSource = customReportSource;
        _reportSettingsCacheManager = reportSettingsCacheManager;
        _reportTypeInitializer = reportTypeInitializer;
        _printExecutor = printExecutor;
    }

    public async Task PrintBoxLabels(FrameworkElement ownerWindow, IList<BoxLabelDataSource> rows, BoxLabelSize? size,
        string selectedPrinter)
    {
        // Null or empty rows are rejected before any report is loaded.
        if (rows == null || rows.Count == 0)
        {
            throw new ArgumentException("Box Label printing requires at least one row.", nameof(rows));
        }

        var report = await GetReport(size ?? DefaultSize);
        // A copy of the list is bound, so later changes to the caller's list do not reach the
        // report.
        report.DataSource = rows.ToList();
        // When no printer is chosen, a preview window opens instead of printing directly.
        if (string.IsNullOrWhiteSpace(selectedPrinter))
        {
            await _printExecutor.ShowPreview(report, ownerWindow);
            return;
        }

        await _printExecutor.Print(report, selectedPrinter);
    }

    private async Task<XtraReport> GetReport(BoxLabelSize resolvedSize)
    {
        // The enum value doubles as the report sub type, both for the custom report search and for
        // the built-in fallback.
        var reportSubType = (int)resolvedSize;

        var labelReports = await _customReportSource.Load(new CustomReportFilter
        {
            Type = ReportTypes.BoxLabel,
            ReportSubType = reportSubType
        });
        // Only the first matching custom report is used; if none is found, the id is null.
        var reportId = labelReports?.FirstOrDefault()?.Id;
        // If the cache manager returns no report, the built-in box label for the same sub type is
        // used.
        return await _reportSettingsCacheManager.GetById(reportId, true)
               ?? _reportTypeInitializer.GetBoxLabel(reportSubType);
    }
}
