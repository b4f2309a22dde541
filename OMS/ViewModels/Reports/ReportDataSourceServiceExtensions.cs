using System;
using System.IO;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Filter.Reports.QuickBooks;
using OMS.Models.Shared.Reports.QuickBooks;
using OMS.Reports.Client.Services;
using OMS.ViewModels.Reports.QbReports;
using OMS.Shared.Common.DateRange;
using OMS.ViewModels.Core.ColumnPicker;

namespace OMS.ViewModels.Reports;

/// <summary>
/// The report service's call forms that take the screens' own types, handed on to the service's
/// methods.
/// </summary>
public static class ReportDataSourceServiceExtensions
{
    /// <summary>
    /// The report's workbook with the columns the picker shows.
    /// </summary>
    public static Task<Stream> GenerateCustomReportExcelStream(this ReportDataSourceService service, string className, object filter,
        ColumnSelectorViewModel columnSelector, DateRangePreset dateRangeType, DateTime? dateFrom, DateTime? dateTo)
    {
        return service.GenerateCustomReportExcelStream(className, filter, columnSelector.GetSelectedColumns(), dateRangeType, dateFrom, dateTo);
    }

    /// <summary>
    /// The workbook of the QuickBooks report for the filter. The caller writes it to the file;
    /// fileName and the data source folder name the target and do not change the workbook.
    /// </summary>
    public static Task<Stream> GetReport(this ReportDataSourceService service, QbReport report, string fileName, string dataSources,
        QbChartOfAccountReportFilter filter)
    {
        return report switch
        {
            QbReport.ChartOfAccounts => service.BuildQbChartOfAccountExcelReport(filter),
            _ => throw new ArgumentOutOfRangeException(nameof(report), report, null)
        };
    }

    /// <summary>
    /// The columns of the picker as the server takes them, in the picker's order.
    /// </summary>
    public static ExposedItemDto[] GetColumns(this ReportDataSourceService service, IEnumerable<ColumnSelectorItemViewModel> columns)
    {
        return columns?.Select((column, index) => new ExposedItemDto
        {
            Name = column.ColumnKey,
            Caption = column.DisplayName,
            Visible = column.IsVisible,
            Index = column.Index ?? index
        }).ToArray() ?? Array.Empty<ExposedItemDto>();
    }
}
