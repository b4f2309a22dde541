/*
 * Shows DevExpress print previews of customer open-balance reports. Each method gets data from
 * ReportDataSourceService, wraps each data source in a CustomerOpenBalanceReport, and passes it to
 * PrintHelper.ShowPrintPreview. The two single-customer methods differ only in where the customer
 * and options come from and which window owns the preview. The by-ids method renders one report
 * per customer and merges their pages into a single preview.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Reports;
using OMS.Reports.Client.Services;
using OMS.Reports.Customer.OpenBalance;
using OMS.Reports.DataSources.Customer.OpenBalance;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Enums.Customer;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.Managers.Print
{
    public class OpenBalancePrintManager
    {
        private readonly ReportDataSourceService _reportDataSourceService;

        public OpenBalancePrintManager(ReportDataSourceService reportDataSourceService)
        {
            _reportDataSourceService = reportDataSourceService;
        }

        public async Task PrintOpenBalanceReport(long customerId, bool includeOpenSo, bool includeInReviewInvoices)
        {
            var dataSource = await _reportDataSourceService.BuildCustomerOpenBalanceDataSource(customerId, includeOpenSo, includeInReviewInvoices);
            var report = new CustomerOpenBalanceReport()
            {
                DataSource = new[] { dataSource }
            };

            // No owner window is passed, unlike PrintHandle.
            PrintHelper.ShowPrintPreview(null, report);
        }

        /// <summary>
        /// Previews the open balance of the filter's customer, with the filter's open-order and
        /// in-review options, over the given window; without a customer in the filter nothing is printed.
        /// </summary>
        public async Task PrintHandle(CustomerTransactionTabs tab, BaseChildControl window, CustomerTransactionFilterModel filter)
        {
            if (filter?.CustomerId is null)
            {
                return;
            }

            var dataSource = await _reportDataSourceService.BuildCustomerOpenBalanceDataSource(filter.CustomerId.Value, filter.IncludeOpenSo, filter.IncludeInReviewInvoices);
            var report = new CustomerOpenBalanceReport()
            {
                DataSource = new[] { dataSource }
            };

            PrintHelper.ShowPrintPreview(window, report);
        }

        public async Task<bool> PrintOpenBalanceReportByIds(IList<long> customerIds, bool includeOpenSo, bool includeInReviewInvoices)
        {
            var dataSources = await _reportDataSourceService.BuildBulkCustomerOpenBalanceDataSource(customerIds, includeOpenSo, includeInReviewInvoices);

            var reportMerge = new XtraReport();
            // With this off, each merged customer report keeps its own page numbering instead of
            // counting across the whole document.
            reportMerge.PrintingSystem.ContinuousPageNumbering = false;
            // The empty merge report is rendered first so that ModifyDocument has a document to
            // add pages to.
            await reportMerge.CreateDocumentAsync();

            var reports = new List<XtraReport>();
            foreach (var dataSource in dataSources)
            {
                var report = new CustomerOpenBalanceReport()
                {
                    DataSource = new[] { dataSource }
                };

                // Each report is rendered before its Pages are read for the merge.
                await report.CreateDocumentAsync();
                reports.Add(report);
            }

            reportMerge.ModifyDocument(x =>
            {
                // Pages are appended in the order the service returned the data sources.
                x.AddPages(reports.SelectMany(r => r.Pages));

            });
            
            PrintHelper.ShowPrintPreview(null, reportMerge);

            // True is returned whenever the preview was reached; failures surface as exceptions
            // instead.
            return true;
        }
    }
}
