using System;
using System.IO;
using System.Threading.Tasks;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Reports.Client.Services;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.Reports.SalesByCustomerDetailReport
{
    /// <summary>
    /// The settings a report screen exports with, kept under the screen's id.
    /// </summary>
    public class ReportSettings
    {
        public object ReportId { get; set; }
    }

    /// <summary>
    /// Gives a report screen its settings, by the screen's id.
    /// </summary>
    public class ReportSettingsManager
    {
        public ReportSettingsManager(object reportId)
        {
            Settings = new ReportSettings { ReportId = reportId };
        }

        public ReportSettings Settings { get; }
    }

    /// <summary>
    /// Decides the settings an export uses where the screen's own settings leave them open. The
    /// default one leaves them as the server has them.
    /// </summary>
    public class ReportSettingsResolver
    {
    }

    public static class SettingsResolvers
    {
        public static ReportSettingsResolver CreateDefaultSettingsResolver() => new ReportSettingsResolver();
    }

    /// <summary>
    /// The rows of the sales by customer detail export.
    /// </summary>
    public class CustomerSalesRepItemDetailReportDataSource : CustomerSalesRepItemDetailListItemDto
    {
    }

    /// <summary>
    /// The settings resolver of the sales by customer detail export.
    /// </summary>
    public class CustomerSalesRepItemDetailReportSettingsResolver : ReportSettingsResolver
    {
    }

    /// <summary>
    /// Builds a report's workbook for its filter through the report service.
    /// </summary>
    public static class ExcelGenerator
    {
        /// <summary>
        /// The workbook of the report the filter belongs to; the data source and resolver types
        /// name the rows and the settings the export is made with.
        /// </summary>
        public static Task<Stream> ExportReport<TDataSource, TResolver, TFilter>(ReportSettings reportSettings, ReportSettingsResolver resolver, TFilter filter)
            where TResolver : ReportSettingsResolver
        {
            var service = DependencyLocatorBase.Resolve<ReportDataSourceService>();

            return filter switch
            {
                CustomerSalesRepItemDetailFilter detailFilter => service.BuildSalesByCustomerDetailExcelReport(detailFilter),
                _ => throw new NotSupportedException($"No workbook is built for {typeof(TFilter).Name}.")
            };
        }
    }
}
