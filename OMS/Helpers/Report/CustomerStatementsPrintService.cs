/*
 * Prints customer statement receipts on the payment receipt printer. Each method builds statement
 * data sources for a single customer, including closed items and proforma invoices, loads the
 * company logo streams, and binds them to the receipt report. One method prints for today's date
 * and reports only success. The other prints for a given period and returns the print error as a
 * result instead of throwing it.
 */
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using OMS.Core.Helpers;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Settings;
using OMS.Reports.Client.Services;
using OMS.Reports.Customer.CustomersStatements;
using OMS.Reports.DataSources;
using OMS.Utils.Settings;
using System;
using System.Linq;
using System.Threading.Tasks;
using OMS.Managers.Reports;

namespace OMS.Helpers.Report
{
    public class CustomerStatementsPrintService
    {
        private readonly ReportDataSourceService _reportDataSourceService;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly ReportStreamManager _reportStreamManager;
        
        public CustomerStatementsPrintService(ReportDataSourceService reportDataSourceService,
            PrinterSettingManager printerSettingManager,
            ReportStreamManager reportStreamManager)
        {
            _reportDataSourceService = reportDataSourceService;
            _printerSettingManager = printerSettingManager;
            _reportStreamManager = reportStreamManager;
        }
        
        /// <summary>
        /// A null id prints nothing and returns false. Otherwise the print call is not awaited and
        /// the method returns true.
        /// </summary>
        public async Task<bool> PrintStatementReceiptReport(long? id)
        {
            if (id == null)
            {
                return false;
            }
            //Get printer settings
            var printerSettings = _printerSettingManager.Settings;
            var selectedPrinter = printerSettings.PaymentReceiptPrinter;
            
            //Create data source
            var dataSources = await _reportDataSourceService.BuildCustomerStatementsDataSources(
                new CreateCustomerStatementModel
                {
                    CustomerIds = new []{id.Value },
                    OnlyOpen = false,
                    StatementDate = DateTime.Today,
                    IncludeProformaInvoices = true
                });
            
            await _reportStreamManager.FillStream(dataSources.ToList().Select(x => (ICompanyLogo)x).ToList());
            var report = new CustomersStatementsReceiptReport { DataSource = dataSources };
            PrintHelperEx.PrintReport(report, null, selectedPrinter);
            return true;
        }

        /// <summary>
        /// Prints the statement receipt of one customer for the period from start to end on the
        /// payment receipt printer; a failed print comes back with its message.
        /// </summary>
        public async Task<CustomerStatementPrintResult> PrintSingleStatementAsync(long id, DateTime start, DateTime end)
        {
            var selectedPrinter = _printerSettingManager.Settings.PaymentReceiptPrinter;

            var dataSources = await _reportDataSourceService.BuildCustomerStatementsDataSources(
                new CreateCustomerStatementModel
                {
                    CustomerIds = new[] { id },
                    OnlyOpen = false,
                    StatementDate = end,
                    StatementPeriodFrom = start,
                    StatementPeriodTo = end,
                    IncludeProformaInvoices = true
                });

            await _reportStreamManager.FillStream(dataSources.ToList().Select(x => (ICompanyLogo)x).ToList());
            var report = new CustomersStatementsReceiptReport { DataSource = dataSources };

            // Only print errors are turned into a result. Errors from building the data source or
            // loading the logos still propagate to the caller.
            try
            {
                await report.PrintReportAsync(null, selectedPrinter);
                return new CustomerStatementPrintResult { IsValid = true };
            }
            catch (Exception e)
            {
                return new CustomerStatementPrintResult { IsValid = false, Errors = e.Message };
            }
        }
    }

    /// <summary>
    /// The outcome of a statement print: IsValid is false when the print failed, with Errors
    /// holding the message shown to the user.
    /// </summary>
    public class CustomerStatementPrintResult
    {
        public bool IsValid { get; set; }

        public string Errors { get; set; }
    }
}
