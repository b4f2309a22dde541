/*
 * Builds the payment receipt report for a list of sale order receipt rows. A custom receipt stored
 * for the receipt size is looked up through CustomReportService and its report is taken from the
 * report settings cache; when the cache yields nothing, the built-in receipt for that size from
 * ReportTypeInitializer is used instead. The rows become the report's data source. The gift and
 * hide-account-balance flags reach only reports that implement ISaleOrderReceiptReport.
 */
namespace OMS.Core.Providers
{
    using DevExpress.XtraReports.UI;
    using OMS.Models.Shared.Base;
    using OMS.Models.Shared.Enums;
    using OMS.Models.Shared.Enums.LabelSize;
    using OMS.Models.Shared.Reports;
    using OMS.Remote.Services.Reports;
    using OMS.Reports.DataSources.SaleOrderReport;
    using OMS.Reports.ReportDesigner;
    using OMS.Reports.SaleOrder.Interfaces;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public class ReceiptPrintProvider
    {
        private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
        private readonly CustomReportService _customReportService;
        private readonly ReportTypeInitializer _reportTypeInitializer;

        public ReceiptPrintProvider(
            IReportSettingsCacheManager reportSettingsCacheManager,
            CustomReportService customReportService,
            ReportTypeInitializer reportTypeInitializer)
        {
            this._reportSettingsCacheManager = reportSettingsCacheManager;
            this._customReportService = customReportService;
            this._reportTypeInitializer = reportTypeInitializer;
        }

        public async Task<XtraReport> CreatePaymentReceipt(
          IList<SaleOrderReceiptDataSourceRow> dataSources,
          PaymentReceiptSize? receiptSizeSize,
          bool hideAccountBalanceOnReceipt = false,
          bool isGiftReceipt = false)
        {
            // The size is passed as its int value as the sub type, or 0 when no size is given. The
            // first matching custom report supplies the id, which stays null when nothing matches.
            long? id = ((BaseDto)(await this._customReportService.Load(new CustomReportFilter()
            {
                Type = ReportTypes.PaymentReceipt,
                ReportSubType = (int?)receiptSizeSize ?? 0
            })).FirstOrDefault<CustomReportDto>())?.Id;
            // A null size is passed on as null here, while the lookup above used 0 for it.
            XtraReport xtraReport = await this._reportSettingsCacheManager.GetById(id, true) ?? this._reportTypeInitializer.GetPaymentReceipt(receiptSizeSize.HasValue ? new int?((int)receiptSizeSize.GetValueOrDefault()) : null);
            xtraReport.DataSource = dataSources.ToArray<SaleOrderReceiptDataSourceRow>();
            ISaleOrderReceiptReport orderReceiptReport = xtraReport as ISaleOrderReceiptReport;
            if (orderReceiptReport != null)
            {
                orderReceiptReport.IsGiftReceipt = isGiftReceipt;
                orderReceiptReport.HideAccountBalance = hideAccountBalanceOnReceipt;
            }
            return xtraReport;
        }
    }
}
