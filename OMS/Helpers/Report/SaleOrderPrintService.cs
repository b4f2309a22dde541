/*
 * Turns sale orders into printable and saveable documents and prepares the e-mail dialog for them.
 * Each path builds report data sources through the sale-order report services, fills logo,
 * item-image and signature streams through the stream manager, and only then builds the output.
 * Order reports and in-memory receipts are rendered one report per data source, merged into a
 * single document and handed to a post-processing action; receipts loaded by id are printed one at
 * a time; PDF paths write to a file chosen by a save dialog or by the unique file name checker.
 * The in-memory receipt path also computes refund, balance and credit figures on the model and
 * data source before rendering. Apart from the injected services, no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Win32;
using DevExpress.XtraReports.UI;
using MireDex.Client.Utils;
using OMS.Core.Base.Offline;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers.Interfaces;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.SaleOrders.Cost;
using OMS.Helpers.Report.Models;
using OMS.Managers.Reports;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Extensions;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.SaleOrder.Filters;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Storage;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Reports;
using OMS.Reports.Client.Offline.SaleOrder;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.SaleOrderReport;
using OMS.Reports.ReportDesigner;
using OMS.Reports.SaleOrder;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Report;
using SaleOrderDataSourceItemRow = OMS.Reports.DataSources.SaleOrderDataSourceItemRow;
using SaleOrderDataSourceRow = OMS.Reports.DataSources.SaleOrderDataSourceRow;
using SaleOrderStatus = OMS.Shared.Common.Enums.SaleOrder.SaleOrderStatus;

namespace OMS.Helpers.Report
{
    /// <summary>
    /// Sale-order flavour of the base order report service: four dependencies go to the base
    /// constructor and the rest are kept in the read-only fields below.
    /// </summary>
    public class SaleOrderPrintService(
        DialogHelper dialogHelper,
        LoggerFactory loggerFactory,
        CompanySettingsProvider companySettingsProvider,
        ViewParams viewParams,
        UniqueFileNameChecker uniqueFileNameChecker,
        ISendEmailManager sendManager,
        PrinterSettingManager printerSettingManager,
        SaleOrderReportService saleOrderReportService,
        ReportStreamManager reportStreamManager,
        InvoiceService invoiceService,
        SecurityManager securityManager,
        OfflineSaleOrderReportService offlineSaleOrderReportService,
        IOfflineManager offlineManager,
        SaleOrderService saleOrderService,
        ReceiptPrintProvider receiptPrintProvider,
        CustomerService customerService,
        CustomReportService customReportService,
        IReportSettingsCacheManager reportSettingsCacheManager,
        FileStorageService fileStorageService) : BaseOrderReportService<
        SaleOrderModel,
        SaleOrderItemModel,
        Models.SaleOrderReportParam>(dialogHelper, loggerFactory, viewParams, sendManager)
    {
        private readonly CompanySettingsProvider _companySettingsProvider = companySettingsProvider;
        private readonly UniqueFileNameChecker _uniqueFileNameChecker = uniqueFileNameChecker;
        private readonly PrinterSettingManager _printerSettingManager = printerSettingManager;
        private readonly SaleOrderReportService _saleOrderReportService = saleOrderReportService;
        private readonly ReportStreamManager _reportStreamManager = reportStreamManager;
        private readonly InvoiceService _invoiceService = invoiceService;
        private readonly SecurityManager _securityManager = securityManager;
        private readonly OfflineSaleOrderReportService _offlineSaleOrderReportService = offlineSaleOrderReportService;
        private readonly IOfflineManager _offlineManager = offlineManager;
        private readonly SaleOrderService _saleOrderService = saleOrderService;
        private readonly ReceiptPrintProvider _receiptPrintProvider = receiptPrintProvider;
        private readonly CustomerService _customerService = customerService;
        private readonly CustomReportService _customReportService = customReportService;
        private readonly IReportSettingsCacheManager _reportSettingsCacheManager = reportSettingsCacheManager;
        private readonly FileStorageService _fileStorageService = fileStorageService;

        /// <summary>
        /// Returns false without opening anything when no order id is given; otherwise reloads the
        /// order so the e-mail template gets current data.
        /// </summary>
        public async Task<bool> SendEmailFromList(long? saleOrderId, long? customerId,
            IList<string> paths = null)
        {
            if (!saleOrderId.HasValue)
            {
                return false;
            }

            var saleOrder = await _saleOrderService.Get(saleOrderId.Value);
            // Formats the amount due as dollars, e.g. 1234.5 becomes "$1,234.50"; a null amount
            // leaves the string null.
            saleOrder.AmountDueString = saleOrder.AmountDue?.ToString("$#,##0.00");
            // Without a customer id no contacts are loaded, so Email stays null; with one,
            // contacts whose Email is blank are skipped.
            var contacts = customerId.HasValue ? await _customerService.GetContactCards(customerId.Value) : null;

            var model = new SendEmailModel
            {
                OrderId = saleOrderId,
                CustomerId = customerId,
                PageType = PageType.SalesOrders,
                EmailTemplateActionType = EmailTemplateActionType.SaleOrderAdded,
                FilePaths = paths?.ToArray(),
                Email = contacts?
                    .Where(c => !string.IsNullOrWhiteSpace(c.Email))
                    .Select(c => c.Email)
                    .ToArray(),
                TemplateOrder = saleOrder
            };

            // The model is stored under the key "SendEmailModel" before the dialog is shown, so it
            // is already in place when the dialog opens.
            ViewParams[nameof(SendEmailModel)] = model;
            SendManager.ShowSendEmailDialog();
            return true;
        }

        /// <summary>
        /// Renders one order from the in-memory model and items, passing the profit-and-loss model
        /// and the invoice-combining flag through to the data source.
        /// </summary>
        public async Task<bool> PrintReport(
            BaseChildControl window,
            SaleOrderModel model,
            IList<SaleOrderItemModel> items,
            bool printCurrency,
            bool showItemCost = false,
            SaleOrderProfitAndLossModel profitAndLossModel = null, bool combineToInvoice = false)
        {
            var printerSettings = _printerSettingManager.Settings;
            var selectedPrinter = printerSettings.SaleOrderPdfPrinter;
            var dataSource = await _saleOrderReportService.CreateOrderDataSource(model, items, profitAndLossModel, printCurrency, combineToInvoice);
            // Streams are filled before the report is built because the report reads them from the
            // data source.
            await _reportStreamManager.FillStream(dataSource);

            // Item images are loaded only when the form builder shows an image column; a null
            // FormBuilderFields counts as false.
            if(dataSource.FormBuilderFields?.ShowImageColumn ?? false) {
                await _reportStreamManager.FillStream(dataSource.Items.Select(x => (IItemImage)x).ToList());
            }
            
            if (dataSource.SignatureImageFileId.HasValue)
            {
                // The signature is fetched only when the data source already names a signature
                // file.
                dataSource.SignatureStream = await _reportStreamManager.FillMediumStream(dataSource.SignatureImageFileId.Value);
            }
            return await BuildReport(PrintPostAction(window, selectedPrinter), dataSource);
        }

        /// <summary>
        /// Same pipeline as PrintReport, but with no profit-and-loss model and invoice combining
        /// switched off.
        /// </summary>
        public async Task<bool> QuickPrintReport(
            BaseChildControl window,
            SaleOrderModel model,
            IList<SaleOrderItemModel> items,
            bool printCurrency)
        {
            var printerSettings = _printerSettingManager.Settings;
            var selectedPrinter = printerSettings.SaleOrderPdfPrinter;
            var dataSource = await _saleOrderReportService.CreateOrderDataSource(model, items, null, printCurrency, false);
            await _reportStreamManager.FillStream(dataSource);

            if(dataSource.FormBuilderFields?.ShowImageColumn ?? false) {
                await _reportStreamManager.FillStream(dataSource.Items.Select(x => (IItemImage)x).ToList());
            }
            
            if (dataSource.SignatureImageFileId.HasValue)
            {
                dataSource.SignatureStream = await _reportStreamManager.FillMediumStream(dataSource.SignatureImageFileId.Value);
            }
            return await BuildReport(PrintPostAction(window, selectedPrinter), dataSource);
        }

        /// <summary>
        /// Renders several stored orders by id into one merged document sent to the sale-order
        /// printer.
        /// </summary>
        public async Task<bool> PrintReport(
            BaseChildControl window,
            IList<long> saleOrderIds,
            bool printCurrency,
            bool showItemCost = false,
            int copiesCount = 1,
            bool isPosDraft = false)
        {
            var printerSettings = _printerSettingManager.Settings;
            var selectedPrinter = printerSettings.SaleOrderPdfPrinter;

            var dataSources = await _saleOrderReportService.CreateOrderDataSources(saleOrderIds, printCurrency, showItemCost, isPosDraft);
            // The list is cast to ICompanyLogo so all logos are filled in one call.
            await _reportStreamManager.FillStream(dataSources.Select(x => (ICompanyLogo)x).ToList());

            // Whether images are loaded is decided by the first order's setting alone, and then
            // applied to the items of every order; an empty list skips it.
            if(dataSources.FirstOrDefault()?.FormBuilderFields?.ShowImageColumn ?? false) {
                await _reportStreamManager.FillStream(dataSources.SelectMany(x => x.Items).Select(x => (IItemImage)x).ToList());
            }
            
            // Signatures are fetched one order at a time, awaiting each before the next.
            foreach (var dataSource in dataSources)
            {
                if (dataSource.SignatureImageFileId.HasValue)
                {
                    dataSource.SignatureStream = await _reportStreamManager.FillMediumStream(dataSource.SignatureImageFileId.Value);
                }
            }

            if (copiesCount > 1)
            {
                // Each order is repeated in place, so orders A and B with 2 copies become A, A, B,
                // B; the copies are the same object, so they share streams.
                dataSources = dataSources.SelectMany(t => Enumerable.Repeat(t, copiesCount)).ToList();
            }
            return await BuildReport(PrintPostAction(window, selectedPrinter), dataSources.ToArray());
        }

        /// <summary>
        /// Returns null when the order has no id; otherwise saves by its generated file name
        /// without a dialog or printed currency.
        /// </summary>
        public async Task<string> SaveReportById(SaleOrderModel model)
        {
            if (!model.Id.HasValue)
            {
                return await Task.FromResult<string>(null);
            }

            var fileName = GetFileName(model);
            return await CreateReport(new List<long> { model.Id.Value }, false, fileName);
        }

        /// <summary>
        /// Resolves a path and writes the orders' PDF to it, returning that path or null.
        /// </summary>
        public async Task<string> CreateReport(IList<long> saleOrderIds, bool printCurrency, string fileName,
            bool showItemCost = false, bool needShowDialog = false, 
            bool ignoreShowDialog = true, bool isPosDraft = false)
        {
            string path = null;
            // With the default ignoreShowDialog of true the dialog never opens; the caller must
            // pass needShowDialog true and ignoreShowDialog false to get it.
            if (needShowDialog && !ignoreShowDialog)
            {
                SaveFileDialog dialog = new()
                {
                    FileName = fileName,
                    Filter = "PDF|*.pdf"
                };
                // ShowDialog returns a nullable bool, and GetValueOrDefault treats null like a
                // cancel, which leaves path null.
                if (dialog.ShowDialog().GetValueOrDefault())
                {
                    path = dialog.FileName;
                }
            }
            else if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    // A failing name check is logged and leaves path null, so nothing is written
                    // and null is returned.
                    path = _uniqueFileNameChecker.CheckFile(fileName);
                }
                catch (Exception exc)
                {
                    LoggerFactory.Logger.Error(exc);
                }
            }

            if (!string.IsNullOrWhiteSpace(path))
            {
                // The report stream and the new file are both disposed when the block ends;
                // File.Create replaces any file already at the path.
                await using var stream = await _saleOrderReportService.CreateOrderReport(saleOrderIds, printCurrency, showItemCost, isPosDraft);
                await using Stream fileStream = File.Create(path);
                StreamHelper.CopyStream(stream, fileStream);
            }

            return path;
        }

        /// <summary>
        /// Builds a receipt from the in-memory order, working out refund and balance figures before
        /// rendering and, when online, loading the logo and signature.
        /// </summary>
        public async Task<bool> PrintSaleOrderReceiptReport(
            BaseChildControl window,
            SaleOrderModel model,
            IList<SaleOrderItemModel> items,
            CompanySettingsDto companySettings = null,
            bool isGiftReceipt = false,
            int copiesCount = 1,
            bool isPos = false,
            bool decreaseGiftCardBalance = true,
            bool isPreview = false)
        {
            var printerSettings = _printerSettingManager.Settings;
            // No printer: the receipt opens in the preview.
            var selectedPrinter = isPreview ? null : printerSettings.PaymentReceiptPrinter;
            // Company settings are loaded only when the caller did not supply them.
            companySettings ??= await _companySettingsProvider.Get();
            // With cash back, the refund is everything tendered minus the total: 100 paid, no
            // credits, total 85 gives 15. A null ReceivePayment counts as no cash back.
            if (model.ReceivePayment?.WithCashBack ?? false)
            {
                model.Refund = model.ReceivePayment.Amount +
                               (model.ReceivePayment?.CreditAmount ?? 0) +
                               (model.ReceivePayment?.CreditAmounts?.Sum(x => x.Amount) ?? 0) -
                               model.Total;
            }
            var isBillToCustomerWithoutBalance = false;
            // The balance is hidden when the company setting asks for it or the customer is
            // anonymous; a null customer counts as not anonymous.
            if (companySettings.HideAccountBalanceOnReceipt || (model.Customer?.IsAnonymous ?? false))
            {
                isBillToCustomerWithoutBalance = true;
            }
            var saleOrderReceipt = await _offlineSaleOrderReportService.CreateOrderReceiptDataSource(model, items, companySettings, decreaseGiftCardBalance, isPos);

            if (!isBillToCustomerWithoutBalance)
            {
                if (!_offlineManager.IsOffline)
                {
                    // Online only, and needs both the order id and the customer id; either being
                    // null throws here. Offline, the value set by the data source is kept.
                    saleOrderReceipt.PreviousAccountBalance = await _saleOrderService.GetSaleOrderPreviousBalance(model.Id!.Value, model.Customer!.Id!.Value);
                }

                // The check refund sum is made positive whatever its sign, so -20 and 20 both add
                // 20.
                var totalCheckRefund = Math.Abs(model.ReceivePayment?.CheckRefunds?.Sum(x => x.Amount) ?? 0);
                if (saleOrderReceipt.PreviousAccountBalance is not null)
                {
                    // Account balance = previous + total - payment + card charges + check refunds;
                    // previous 50, total 100, payment 80 and card charges 3 give 73. It is
                    // computed only when a previous balance is known.
                    saleOrderReceipt.AccountBalance = ((saleOrderReceipt.PreviousAccountBalance + model.Total - saleOrderReceipt.PaymentAmount) + (model.ReceivePayment?.ByCards?.Sum(x => x.CreditCardChargeAmount) ?? 0)) + totalCheckRefund;
                }

                // The same sum without the previous balance: 100 - 80 + 3 = 23.
                saleOrderReceipt.OnAccount = model.Total - saleOrderReceipt.PaymentAmount + (model.ReceivePayment?.ByCards?.Sum(x => x.CreditCardChargeAmount) ?? 0) + totalCheckRefund;
            }

            // True only for a credit (negative previous balance) at least as large as the total:
            // previous -200 and total 150 give true. A null previous balance compares as false.
            bool hasPreviousBalance = saleOrderReceipt.PreviousAccountBalance < 0 && saleOrderReceipt.Total <= Math.Abs(saleOrderReceipt.PreviousAccountBalance ?? 0);
            // Applies only in on-account mode, and not when any item has a negative quantity.
            if (model.OnAccountMode && !items.Any(x => x.Qty < 0) && hasPreviousBalance)
            {
                // The unpaid part is shown as paid from credit: total 150 and payment 0 add a
                // "Credit" line of 150 and raise both the applied and payment amounts by 150.
                // Nothing is added when the difference is zero or negative.
                var creditBalance = (saleOrderReceipt.Total ?? 0) - saleOrderReceipt.PaymentAmount;
                if (creditBalance > 0)
                {
                    saleOrderReceipt.PaymentParts.Add(new SaleOrderPaymentPartRow()
                    {
                        Name = "Credit",
                        Amount = creditBalance,
                    });

                    saleOrderReceipt.AppliedAmount += creditBalance;
                    saleOrderReceipt.PaymentAmount += creditBalance;
                }
            }

            // Offline, no logo or signature is loaded and the receipt is rendered without them.
            if (!_offlineManager.IsOffline)
            {
                await _reportStreamManager.FillStream(saleOrderReceipt);

                // Gift receipts skip the signature lookup; otherwise the first stored signature
                // file that has an id is used.
                var files = isGiftReceipt ? null : await _fileStorageService.List(model.Id, StorageSourceType.SaleOrder, null, [AttachmentDocumentType.Signature]);
                saleOrderReceipt.SignatureImageFileId = files?.FirstOrDefault(x => x.Id is not null)?.Id;

                if (saleOrderReceipt.SignatureImageFileId is not null)
                {
                    saleOrderReceipt.SignatureStream = await _reportStreamManager.FillMediumStream(saleOrderReceipt.SignatureImageFileId.Value);
                }
            }

            // The hidden-balance decision made above becomes the hideAccountBalance argument of
            // the receipt builder.
            return await BuildReceiptReport(PrintPostAction(window, selectedPrinter), [saleOrderReceipt], isBillToCustomerWithoutBalance, isGiftReceipt, copiesCount);
        }

        /// <summary>
        /// Reprints the last processed receipt, always to the receipt printer, with the balance
        /// hidden only by the company setting.
        /// </summary>
        public async Task<bool> PrintLastProcessedSaleOrderReceiptReport(BaseChildControl window)
        {
            var companySettings = await _companySettingsProvider.Get();
            var printerSettings = _printerSettingManager.Settings;
            var selectedPrinter = printerSettings.PaymentReceiptPrinter;
            var dataSource = await _saleOrderReportService.GetLastProcessedSaleOrderReceiptDataSource();

            await _reportStreamManager.FillStream(dataSource);

            if (dataSource.SignatureImageFileId.HasValue)
            {
                dataSource.SignatureStream = await _reportStreamManager.FillMediumStream(dataSource.SignatureImageFileId.Value);
            }

            return await BuildReceiptReport(PrintPostAction(window, selectedPrinter), [dataSource], companySettings.HideAccountBalanceOnReceipt);
        }

        /// <summary>
        /// Prints receipts for stored orders, one print job per receipt rather than one merged
        /// document; any failure is logged and returns false.
        /// </summary>
        public async Task<bool> PrintSaleOrderReceiptReport(
            BaseChildControl window,
            IList<long> saleOrderIds,
            ReceivePaymentModel payment,
            bool isGiftReceipt = false,
            int copiesCount = 1,
            bool isPos = false)
        {
            try
            {
                var companySettings = await _companySettingsProvider.Get();
                var printerSettings = _printerSettingManager.Settings;
                var selectedPrinter = printerSettings.PaymentReceiptPrinter;
                PaymentReceiptSize? selectedSize = printerSettings.PaymentReceiptSize;
                var dataSources = await _saleOrderReportService.CreateOrderReceiptDataSourceByIds(saleOrderIds, payment, isPos);
                await _reportStreamManager.FillStream(dataSources.Select(x => (ICompanyLogo)x).ToList());

                if (dataSources.Any(x => x.SignatureImageFileId.HasValue))
                {
                    // Only data sources with a signature id are passed on, cast to
                    // ISignatureImage.
                    await _reportStreamManager.FillStream(dataSources.Where(x => x.SignatureImageFileId.HasValue).Select(x => x as ISignatureImage).ToList());
                }

                if (copiesCount > 1)
                {
                    // Copies are repeated in place, so two orders with 2 copies print four
                    // separate jobs: A, A, B, B.
                    dataSources = dataSources.SelectMany(t => Enumerable.Repeat(t, copiesCount)).ToList();
                }
                
                foreach (SaleOrderReceiptDataSourceRow dataSource in dataSources)
                {
                    var report = await _receiptPrintProvider.CreatePaymentReceipt([dataSource], selectedSize, companySettings.HideAccountBalanceOnReceipt, isGiftReceipt);
                    // The window is cast to FrameworkElement; a control that is not one throws and
                    // ends in the catch. Receipts already sent before a failure stay printed.
                    await report.PrintReportAsync((System.Windows.FrameworkElement)window, selectedPrinter);
                }

                return true;
            }
            catch (Exception exc)
            {
                LoggerFactory.Logger.Error(exc);
                return false;
            }
        }

        /// <summary>
        /// Writes the receipts of several orders into one PDF, using the same path rules as
        /// CreateReport; data is loaded only after a path has been resolved.
        /// </summary>
        public async Task<string> CreateSaleOrderReceiptReport(
            BaseChildControl window,
            IList<long> saleOrderIds, 
            ReceivePaymentModel payment,
            string fileName, 
            bool isGiftReceipt = false,
            bool needShowDialog = false,
            bool ignoreShowDialog = true,
            bool isPos = false)
        {
            string path = null;
            if (needShowDialog && !ignoreShowDialog)
            {
                SaveFileDialog dialog = new()
                {
                    FileName = fileName,
                    Filter = "PDF|*.pdf"
                };
                if (dialog.ShowDialog().GetValueOrDefault())
                {
                    path = dialog.FileName;
                }
            }
            else if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    path = _uniqueFileNameChecker.CheckFile(fileName);
                }
                catch (Exception exc)
                {
                    LoggerFactory.Logger.Error(exc);
                }
            }

            if (!string.IsNullOrWhiteSpace(path))
            {
                var dataSources = await _saleOrderReportService.CreateOrderReceiptDataSourceByIds(saleOrderIds, payment, isPos);
                await _reportStreamManager.FillStream(dataSources.Select(x => (ICompanyLogo)x).ToList());

                if (dataSources.Any(x => x.SignatureImageFileId.HasValue))
                {
                    await _reportStreamManager.FillStream(dataSources.Where(x => x.SignatureImageFileId.HasValue).Select(x => x as ISignatureImage).ToList());
                }

                var companySettings = await _companySettingsProvider.Get();
                PaymentReceiptSize? selectedSize = _printerSettingManager.Settings.PaymentReceiptSize;
                // Unlike the print path, all data sources go into a single receipt report.
                var report = await _receiptPrintProvider.CreatePaymentReceipt(dataSources, selectedSize, companySettings.HideAccountBalanceOnReceipt, isGiftReceipt);

                await using MemoryStream reportStream = new();
                await report.ExportToPdfAsync(reportStream);
                // Export leaves the memory stream's position at its end, so it is rewound; without
                // this the copy would write an empty file.
                reportStream.Seek(0, SeekOrigin.Begin);
                await using Stream fileStream = File.Create(path);
                StreamHelper.CopyStream(reportStream, fileStream);
            }

            return path;
        }

        /// <summary>
        /// Both Excel methods pass the filter straight to the report service and return its stream.
        /// </summary>
        public async Task<Stream> CreateSaleOrderListExcelReport(SaleOrderReportFilter filter)
        {
            return await _saleOrderReportService.CreateSaleOrderListExcelReport(filter);
        }

        public async Task<Stream> BuildSaleOrderBarcodesExcelReport(SaleOrderReportFilter filter)
        {
            return await _saleOrderReportService.BuildSaleOrderBarcodesExcelReport(filter);
        }

        /// <summary>
        /// Strips a trailing "-D" from the number: "SO1001-D" gives "Receipt_SO1001.pdf", and a
        /// company name adds "_from_" plus its formatted form. A null Number throws.
        /// </summary>
        public string GetReceiptFileName(SaleOrderModel model)
        {
            var title = "Receipt";
            var modelNumber = model.Number.EndsWith("-D") ? model.Number.Substring(0, model.Number.Length - 2) : model.Number;
            if (string.IsNullOrEmpty(model.CompanyNameSettings))
            {
                return $"{title}_{modelNumber}.pdf";
            }

            return $"{title}_{modelNumber}_from_{model.CompanyNameSettings.GetEmailFormattedCompanyName()}.pdf";
        }

        #region Protected

        /// <summary>
        /// Builds the file name, resolves a path and writes the order's PDF, then opens the file or
        /// reports it through afterSaveAction.
        /// </summary>
        protected override async Task<string> CreatePdfReport(string fileName, Func<SaleOrderModel, string[], bool> afterSaveAction, Models.SaleOrderReportParam param, bool ignoreShowDialog = false)
        {
            string path = null;

            string name;
            if (param.CombineToInvoice)
            {
                // When combining, up to 50 invoices linked to the order are read, and "-D" is
                // removed from each number in the results.
                var invoices = await _invoiceService.Search(new InvoiceFilter { Skip = 0, Take = 50, LinkedSaleOrderId = param.Model.Id });
                foreach (var invoiceItem in invoices)
                {
                    invoiceItem.InvoiceNumber = invoiceItem.InvoiceNumber.EndsWith("-D") ? invoiceItem.InvoiceNumber.Substring(0, invoiceItem.InvoiceNumber.Length - 2) : invoiceItem.InvoiceNumber;
                }
                
                // Invoices "INV1" and "INV2" give "Invoices_INV1_INV2.pdf"; with no invoices the
                // name is "Invoices_.pdf".
                name = "Invoices_" + String.Join("_", invoices.Select(x => x.InvoiceNumber)) + ".pdf";
            }
            else
            {
                name = fileName;
            }

            // Here ignoreShowDialog defaults to false, so param.NeedShowDialog alone opens the
            // dialog unless the caller sets it.
            if (param.NeedShowDialog && !ignoreShowDialog)
            {
                SaveFileDialog dialog = new()
                {
                    FileName = name,
                    Filter = "PDF|*.pdf"
                };
                if (dialog.ShowDialog().GetValueOrDefault())
                {
                    path = dialog.FileName;
                }
            }
            else if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    path = _uniqueFileNameChecker.CheckFile(name);
                }
                catch (Exception exc)
                {
                    LoggerFactory.Logger.Error(exc);
                }
            }

            if (!string.IsNullOrWhiteSpace(path))
            {
                try
                {
                    await using var stream = await _saleOrderReportService.CreateOrderReport(
                        param.Model,
                        param.Items,
                        null,
                        param.PrintCurrency, param.CombineToInvoice
                    );
                    // The report stream is rewound before copying so the whole PDF is written.
                    stream.Seek(0, SeekOrigin.Begin);
                    await using Stream fileStream = File.Create(path);
                    StreamHelper.CopyStream(stream, fileStream);

                    // A quick save opens the file and does not call afterSaveAction; otherwise the
                    // action receives the saved path.
                    if (param.QuickSave)
                    {
                        FileHelperEx.OpenFile(path);
                    }
                    else
                    {
                        afterSaveAction(param.Model, [path]);
                    }
                }
                catch (Exception exc)
                {
                    LoggerFactory.Logger.Error(exc);
                    if (!param.QuickSave)
                    {
                        // On failure the action gets an empty array instead of a path, and the
                        // path is still returned.
                        afterSaveAction(param.Model, Array.Empty<string>());
                    }
                }
            }

            return path;
        }

        /// <summary>
        /// Sets the changes from ext (null when ext is null) and the current user's full name on
        /// the model itself before mapping it.
        /// </summary>
        protected override SendEmailModel Map(
            SaleOrderModel model,
            string[] filePath,
            SendEmailExtModel ext = null,
            IList<KeyValuePair<long, StorageSourceType>> linkedSources = null)
        {
            model.OrderModifications = ext?.Changes;
            model.UserName = _securityManager.CurrentUser?.FullName;

            return new SendEmailModel
            {
                OrderId = model.Id,
                CustomerId = model.Customer?.Id,
                TemplateOrder = model,
                PageType = model.IsEstimate ? PageType.Estimate : PageType.SalesOrders,
                EmailTemplateActionType = model.Status.IsNotProcessed() ? EmailTemplateActionType.SaleOrderAdded : EmailTemplateActionType.SaleOrderProcessed,
                FilePaths = filePath,
                Email = model.ContactCards?
                    .Where(c => !string.IsNullOrWhiteSpace(c.Email))
                    .Select(c => c.Email)
                    .ToArray()
            };
        }

        /// <summary>
        /// Builds the order file name from the report title, falling back to the order type's
        /// display name when the title is empty.
        /// </summary>
        protected override string GetFileName(SaleOrderModel model)
        {
            string title = ReportTitleHelper.CreateSaleOrderReportTitle(model.SaleOrderType, model.Status.GetValueOrDefault(), model.SaleOrderPdfTitle, model.ProcessedSaleOrderPdfTitle);
            var fileTitle = string.IsNullOrEmpty(title) ? AttributeHelper.GetDisplayName<SaleOrderType>(model.SaleOrderType).Replace(" ", "_") : title;
            // All spaces are then removed, so a title "Sale Order" becomes "SaleOrder", giving
            // e.g. "SaleOrder_1001.pdf"; a null Status uses the enum's default value.
            fileTitle = fileTitle.Replace(" ", String.Empty);
            var modelNumber = model.Number.EndsWith("-D") ? model.Number.Substring(0, model.Number.Length - 2) : model.Number;
            if (string.IsNullOrEmpty(model.CompanyNameSettings))
            {
                return $"{fileTitle}_{modelNumber}.pdf";
            }

            return $"{fileTitle}_{modelNumber}_from_{model.CompanyNameSettings.GetEmailFormattedCompanyName()}.pdf";
        }

        #endregion

        #region Private

        /// <summary>
        /// Renders every data source as its own report and appends all their pages, in order, to
        /// one merged report passed to postProcessAction.
        /// </summary>
        private async Task<bool> BuildReport(Action<XtraReport> postProcessAction, params SaleOrderDataSourceRow[] dataSources)
        {
            try
            {
                var settings = await _companySettingsProvider.Get();
                var reportMerge = new XtraReport
                {
                    PrintingSystem = { ContinuousPageNumbering = false }
                };

                await reportMerge.CreateDocumentAsync();
                var reports = new List<XtraReport>();

                // Uses the first custom report of the sale-order type if one exists; reportId is
                // null when none is found.
                long? reportId = (await _customReportService.Load(new CustomReportFilter{Type = ReportTypes.SaleOrders })).FirstOrDefault()?.Id;
                var cachedReport = await _reportSettingsCacheManager.GetById(reportId, true);

                foreach (var dataSource in dataSources)
                {
                    // Each order gets its own clone, or a new built-in report, so data and
                    // settings set below do not carry over between orders.
                    var report = cachedReport != null
                        ? cachedReport.Clone()
                        : new SaleOrderReport();

                    report.DataSource = new [] { dataSource };
                    // Company settings apply only when the report is a SaleOrderReport; other
                    // report types are rendered as loaded.
                    if (report is SaleOrderReport reportSettings)
                    {
                        reportSettings.PrintWithoutRep = settings.PrintSoPdfWithoutRep;
                        reportSettings.HideTerm = settings.HideSaleOrderTermFromPdf;
                        reportSettings.ShowUser = settings.ShowUserOnTheSaleOrderPdf;
                        reportSettings.ShowQtyColumnAfterItemName = settings.ShowQtyColumnAfterItemNameSaleOrder;
                        reportSettings.HideWatermark = settings.HidePendingEstimateWatermarkOnSaleOrderPdf;
                    }
                    
                    await report.CreateDocumentAsync();
                    // The watermark is assigned after the document has been created.
                    ReportWatermarkHelper.AssignWatermarkToReport(report);
                    reports.Add(report);
                }

                reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));

                postProcessAction(reportMerge);
            }
            catch (Exception exc)
            {
                // Failures are logged and the method still returns true, unlike
                // BuildReceiptReport, which returns false.
                LoggerFactory.Logger.Error(exc);
            }

            return true;
        }

        /// <summary>
        /// Same merge pattern for receipts: copies are repeated in place, each receipt is rendered
        /// at the configured size, and the merged document goes to postProcessAction.
        /// </summary>
        private async Task<bool> BuildReceiptReport(
            Action<XtraReport> postProcessAction,
            IList<SaleOrderReceiptDataSourceRow> dataSources,
            bool hideAccountBalance,
            bool isGiftReceipt = false,
            int copiesCount = 1
        )
        {
            try
            {
                var printerSettings = _printerSettingManager.Settings;
                PaymentReceiptSize? selectedSize = printerSettings.PaymentReceiptSize;
                var reportMerge = new XtraReport
                {
                    PrintingSystem = { ContinuousPageNumbering = false }
                };

                await reportMerge.CreateDocumentAsync();
                var reports = new List<XtraReport>();
                if (copiesCount > 1)
                {
                    dataSources = dataSources.SelectMany(t => Enumerable.Repeat(t, copiesCount)).ToList();
                }
                foreach (SaleOrderReceiptDataSourceRow dataSource in dataSources)
                {
                    var report = await _receiptPrintProvider.CreatePaymentReceipt([dataSource], selectedSize, hideAccountBalance, isGiftReceipt);
                    await report.CreateDocumentAsync();
                    reports.Add(report);
                }

                reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));

                postProcessAction(reportMerge);
            }
            catch (Exception exc)
            {
                LoggerFactory.Logger.Error(exc);
                return false;
            }

            return true;
        }

        #endregion
    }
}
