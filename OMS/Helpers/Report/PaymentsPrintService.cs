/*
 * Builds, prints, saves and e-mails payment receipt PDFs for customer and vendor payments. The
 * print paths get report data sources from the payment report service and fill their stream
 * through the report stream manager. They then bind the data to a report layout, either cached
 * settings or a default PaymentReceiptReport, and print it or show a preview. The save paths
 * choose a file path from a save dialog or the unique file-name checker, copy the generated PDF
 * stream into that file, then open the file or its folder. The e-mail paths check for payment
 * lines flagged SendEmail and copy the model keeping only those lines. CreatePdfReport then writes
 * the PDF and calls a callback that puts a SendEmailModel into ViewParams["SendEmailModel"], opens
 * the send dialog and deletes the attachments five seconds later.
 */
using System.IO;
using System.Windows;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using Microsoft.Win32;
using NLog;
using OMS.Core.Base.Security;
using OMS.Core.Managers.Interfaces;
using OMS.Domain.Enums;
using OMS.Domain.Models;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.Vendor;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Managers.Reports;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.Payment;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Payment;
using OMS.Remote.Services.Reports;
using OMS.Reports;
using OMS.Reports.DataSources.Payments;
using OMS.Reports.Payments;
using OMS.Reports.ReportDesigner;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Report;

namespace OMS.Helpers.Report;

/// <summary>
/// The generic arguments bind the base report service to PaymentReportModel receipts with
/// OrderForPaymentDto lines; the second CreatePdfReport overload, GetFileName and Map override base
/// members for that model.
/// </summary>
public class PaymentsPrintService :
    BaseOrderReportService<PaymentReportModel, OrderForPaymentDto, BaseOrderReportParam<PaymentReportModel, OrderForPaymentDto>>
{
    #region Fields

    /// <summary>
    /// Turns a base file name into a full file path; used for quick saves and for e-mail
    /// attachments when no dialog is shown.
    /// </summary>
    private readonly UniqueFileNameChecker _uniqueFileNameChecker;
    /// <summary>
    /// Produces both the report data sources used for printing and the finished PDF streams used
    /// for saving and e-mailing.
    /// </summary>
    private readonly PaymentReportService _paymentReportService;
    private readonly ReportStreamManager _reportStreamManager;
    private readonly SecurityManager _securityManager;
    private readonly CustomerService _customerService;
    private readonly VendorService _vendorService;
    private readonly CustomReportService _customReportService;
    /// <summary>
    /// Returns a stored report layout by settings id; a null result makes the print methods fall
    /// back to a new PaymentReceiptReport.
    /// </summary>
    private readonly IReportSettingsCacheManager _reportSettingsCacheManager;

    #endregion

    #region Constructors

    /// <summary>
    /// The first four dependencies go to the base class, which exposes them as DialogHelper,
    /// LoggerFactory, ViewParams and SendManager; the rest are kept for this class.
    /// </summary>
    public PaymentsPrintService(
        DialogHelper dialogHelper,
        LoggerFactory loggerFactory,
        MireDex.Client.Utils.ViewParams viewParams,
        ISendEmailManager sendManager,
        UniqueFileNameChecker uniqueFileNameChecker,
        PaymentReportService paymentReportService,
        ReportStreamManager reportStreamManager,
        SecurityManager securityManager,
        CustomerService customerService,
        VendorService vendorService,
        CustomReportService customReportService,
        IReportSettingsCacheManager reportSettingsCacheManager)
        : base(dialogHelper, loggerFactory, viewParams, sendManager)
    {
        _uniqueFileNameChecker = uniqueFileNameChecker;
        _paymentReportService = paymentReportService;
        _reportStreamManager = reportStreamManager;
        _securityManager = securityManager;
        _customerService = customerService;
        _vendorService = vendorService;
        _customReportService = customReportService;
        _reportSettingsCacheManager = reportSettingsCacheManager;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns false without doing anything when CheckForOpenSendEmail rejects the input; otherwise
    /// returns CreatePdfReport's result, which does not carry the dialog's answer because that
    /// method returns true after invoking the callback.
    /// </summary>
    public async Task<bool> EmailReport(
        ReceivePaymentModel model,
        long? customerId,
        IList<string> paths = null,
        IList<NameDto> documents = null,
        PageType? selectedPageType = null)
    {
        if (!CheckForOpenSendEmail(model, paths))
        {
            return false;
        }

        // From here on model is a copy holding only the SendEmail-flagged cash, card and check
        // lines, with documents set as its Documents; a null model stays null.
        model = MapPaymentForSend(model, documents);

        const string fileName = "Payment_Receipt.pdf";

        var pageType = selectedPageType ?? PageType.PaymentMade;
        // The order id comes from the payment's Id, or from the first document when the model is
        // null.
        var orderId = model?.Id ?? documents?.FirstOrDefault()?.Id;
        var currentUser = _securityManager.CurrentUser;
        // customerId must have a value: casting a null long? throws InvalidOperationException.
        var customer = await _customerService.LoadById((long)customerId, false);
        // Receives the written PDF path, or null when CreatePdfReport decided no receipt PDF is
        // needed.
        var prepareAndSendFunc = new Func<string, bool>(filePath =>
        {
            var filePaths = new List<string>();
            if (!string.IsNullOrWhiteSpace(filePath))
            {
                filePaths.Add(filePath);
            }

            // Caller-supplied paths are appended after the generated receipt, so the receipt is
            // always the first attachment when present.
            if (paths != null)
            {
                filePaths.AddRange(paths);
            }

            // Stays null when the model or its Amount is null; otherwise it is formatted with the
            // shared currency format.
            var paymentAmount = model?.Amount == null ? null : string.Format(RoundConstants.TotalWithCurrencySymbolStringFormat, model?.Amount);

            PaymentType? type = null;

            // The method is set only when exactly one line of a kind remains after filtering,
            // checked in the order cash, check, card: one cash line plus one check line gives
            // Cash, two cash lines plus one card line gives CreditCard, and two cash lines alone
            // give no method.
            if (model?.InCash.Count == 1)
            {
                type = PaymentType.Cash;
            }
            else if (model?.WithChecks.Count == 1)
            {
                type = PaymentType.Check;
            }
            else if (model?.ByCards.Count == 1)
            {
                type = PaymentType.CreditCard;
            }

            // InvoiceNumber joins every document name with ", ", so documents A and B give "A, B";
            // the payment date uses a 12-hour clock with AM/PM.
            var templateOrder = new EmailPaymentModel
            {
                CustomerId = customer?.Id,
                CustomerCompanyName = customer?.CompanyName,
                CustomerDisplayName = customer?.DisplayName,
                CustomerFirstName = customer?.FirstName,
                CustomerLastName = customer?.LastName,
                UserId = currentUser?.Id,
                UserEmail = currentUser?.Email,
                UserName = currentUser?.FullName,
                PaymentNumber = model?.Number,
                AmountPaid = paymentAmount,
                PaymentDate = model?.PaymentDate?.ToString("MM/dd/yyyy hh:mm tt"),
                InvoiceNumber = documents == null ? null : string.Join(", ", documents.Select(x => x.Name)),
                PaymentMethod = type?.GetEnumDescription()
            };

            // Recipients are the customer's sending e-mail addresses, or an empty array when the
            // customer or that list is null.
            var sendEmailModel = new SendEmailModel
            {
                OrderId = orderId,
                CustomerId = customerId,
                PageType = pageType,
                EmailTemplateActionType = EmailTemplateActionType.Manual,
                Email = customer?.SendingEmails?.Select(x => x.Email).ToArray() ?? [],
                FilePaths = filePaths.ToArray(),
                TemplateOrder = templateOrder
            };

            // The model is placed in ViewParams under this key before the dialog opens, so it must
            // be set first.
            ViewParams["SendEmailModel"] = sendEmailModel;
            // The dialog's boolean result becomes the callback's return value.
            var dialogJobResult = SendManager.ShowSendEmailDialog();

            // remove existing file if needed
            Task.Delay(5000).ContinueWith(x =>
            {
                // Runs on a pool thread five seconds after the dialog returns and is not awaited;
                // it deletes every attachment, including the caller-supplied paths, not only the
                // generated receipt.
                foreach (var path in filePaths)
                {
                    if (System.IO.File.Exists(path))
                    {
                        FileHelperEx.SafeFileDelete(path);
                    }
                }
            });

            return dialogJobResult;
        });

        // When the filtered model has no flagged lines, for example only extra paths were passed,
        // CreatePdfReport skips the PDF and invokes the callback with null, so only those paths
        // are attached.
        return await CreatePdfReport(fileName, prepareAndSendFunc, model, customerId);
    }

    /// <summary>
    /// Prints a customer's payment receipt from the payment model, with the stored receipt report
    /// settings as PrintReport uses them.
    /// </summary>
    public async Task<bool> PrintReport(
        BaseChildControl window,
        ReceivePaymentModel model,
        long? customerId,
        bool quickPrint = false)
    {
        // Builds the receipt data sources for the customer side of the payment.
        var dataSources = await this._paymentReportService.CreatePaymentReceiptDataSource(
            model,
            customerId,
            UserType.Customer);

        // Only the first data source is passed to FillStream, and this happens before the sources
        // are bound to the report.
        await this._reportStreamManager.FillStream(dataSources.FirstOrDefault());

        // Takes the id of the first stored PaymentReceipt custom report; the id is null when none
        // is stored.
        var reportSettingsId = (await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.PaymentReceipt }))
            .FirstOrDefault()?.Id;

        var report = await _reportSettingsCacheManager.GetById(reportSettingsId, true) ??
                     new PaymentReceiptReport();

        // Every data source is bound, although only the first had its stream filled.
        report.DataSource = dataSources.ToArray();

        // Quick print sends the report straight to the printer; otherwise a preview is shown over
        // the given window. The method returns true in both cases.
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

    /// <summary>
    /// Saves a customer's payment receipt as PDF, as VendorSaveReport does for vendors.
    /// </summary>
    public async Task<bool> SaveReport(
        BaseChildControl window,
        ReceivePaymentModel model,
        long? customerId,
        bool quickSave = false)
    {
        var fileName = "payment-receipt.pdf";
        var path = string.Empty;

        // With a dialog, cancelling returns false before any report is generated.
        if (!quickSave)
        {
            var saveFileDialog = new SaveFileDialog { FileName = fileName, Filter = "PDF|*.pdf" };

            if (saveFileDialog.ShowDialog() is true)
            {
                path = saveFileDialog.FileName;
            }
            else
            {
                return false;
            }
        }
        else
        {
            // If the checker throws, the error is logged and path stays empty, so File.Create
            // below throws ArgumentException.
            try
            {
                path = _uniqueFileNameChecker.CheckFile(fileName);
            }
            catch (Exception ex)
            {
                LoggerFactory.Logger.Error(ex);
            }
        }

        // The PDF is generated only after a target path is known.
        var stream = await _paymentReportService.CreatePaymentReceiptReport(model, customerId);

        await using (var fileStream = File.Create(path))
        {
            StreamHelper.CopyStream(stream, fileStream);
        }

        // Quick save opens the new file directly; otherwise the containing folder is opened
        // through DialogHelper.
        if (quickSave)
        {
            FileHelperEx.OpenFile(path);
        }
        else
        {
            DialogHelper.OpenFolder(path, true);
        }

        return true;
    }

    /// <summary>
    /// Same flow as the customer PrintReport, but it always uses a new default PaymentReceiptReport
    /// layout rather than stored report settings.
    /// </summary>
    public async Task<bool> VendorPrintReport(
        BaseChildControl window,
        ReceivePaymentModel model,
        long? vendorId,
        bool quickPrint = false,
        string selectedPrinter = null)
    {
        var dataSources = await this._paymentReportService.CreatePaymentReceiptDataSource(
            model,
            vendorId,
            UserType.Vendor);

        await this._reportStreamManager.FillStream(dataSources.FirstOrDefault());

        var report = new PaymentReceiptReport { DataSource = dataSources.ToArray() };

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

    public async Task<bool> VendorSaveReport(
        BaseChildControl window,
        ReceivePaymentModel model,
        long? vendorId,
        bool quickSave = false)
    {

        // The file name is a non-empty constant, so the quick-save branch below always calls the
        // checker.
        var fileName = "payment-receipt.pdf";
        var path = string.Empty;
        Stream stream;

        if (!quickSave)
        {
            var saveFileDialog = new SaveFileDialog { FileName = fileName, Filter = "PDF|*.pdf" };

            if (saveFileDialog.ShowDialog() is true)
            {
                path = saveFileDialog.FileName;
            }
            else
            {
                return false;
            }
        }
        else if (!string.IsNullOrEmpty(fileName))
        {
            try
            {
                path = _uniqueFileNameChecker.CheckFile(fileName);
            }
            catch (Exception ex)
            {
                LoggerFactory.Logger.Error(ex);
            }
        }

        stream = await _paymentReportService.CreateVendorPaymentReceiptReport(model, vendorId);
        // Rewinds so the copy starts at the first byte of the generated PDF.
        stream.Seek(0, SeekOrigin.Begin);

        // Both the report stream and the file stream are disposed when this block ends.
        await using (stream)
        await using (var fileStream = File.Create(path))
        {
            StreamHelper.CopyStream(stream, fileStream);
        }

        if (quickSave)
        {
            FileHelperEx.OpenFile(path);
        }
        else
        {
            DialogHelper.OpenFolder(path, true);
        }

        return true;
    }

    /// <summary>
    /// forceEmail skips the flagged-line check; skipSendEmailCheck keeps every cash, card and check
    /// line and makes CreatePdfReport produce the PDF even when no line is flagged.
    /// </summary>
    public virtual async Task<bool> VendorEmailReport(
        ReceivePaymentModel model, 
        long? vendorId, 
        bool forceEmail = false, 
        bool skipSendEmailCheck = false)
    {
        if (!forceEmail && !CheckForOpenSendEmail(model))
        {
            return false;
        }

        // With forceEmail set the model must be non-null, because model.Documents is read here;
        // without it, a null model has already returned false.
        model = MapPaymentForSend(model, model.Documents, skipSendEmailCheck);

        // Without a vendor id the recipient list stays empty and the vendor info stays null.
        IList<VendorContactCardModel> contactCards = new List<VendorContactCardModel>();

        VendorModel vendor = null;
        if (vendorId != null)
        {
            contactCards = await _vendorService.GetContactCards((long)vendorId);
            vendor = await _vendorService.Get((long)vendorId);
        }

        const string fileName = "Payment_Receipt.pdf";

        var currentUser = _securityManager.CurrentUser;

        // Receives the written PDF path, or null when no receipt PDF was made.
        var prepareAndSendFunc = new Func<string, bool>(filePath =>
        {
            var filePaths = new List<string>();
            if (!string.IsNullOrWhiteSpace(filePath))
            {
                filePaths.Add(filePath);
            }

            // Recipients are the vendor's contact-card addresses with blank ones dropped; the
            // template holds vendor and current-user details instead of payment details.
            var sendEmailModel = new SendEmailModel
            {
                OrderId = model?.Id,
                VendorId = vendorId,
                PageType = PageType.VendorPaymentReceipt,
                EmailTemplateActionType = EmailTemplateActionType.Manual,
                FilePaths = filePaths.ToArray(),
                Email = contactCards?.Where(c => !string.IsNullOrWhiteSpace(c.Email)).Select(c => c.Email).ToArray(),
                TemplateOrder = new VendorUserInfo
                {
                    VendorId = vendorId,
                    VendorCompanyName = vendor?.CompanyName,
                    VendorDisplayName = vendor?.DisplayName,
                    VendorFirstName = vendor?.FirstName,
                    VendorLastName = vendor?.LastName,
                    UserId = currentUser?.Id,
                    UserEmail = currentUser?.Email,
                    UserName = currentUser?.FullName,
                }
            };
            
            // Uses the same ViewParams handover and delayed attachment deletion as EmailReport.
            ViewParams["SendEmailModel"] = sendEmailModel;
            var dialogJobResult = SendManager.ShowSendEmailDialog();

            // remove existing file if needed
            Task.Delay(5000).ContinueWith(x =>
            {
                foreach (var path in filePaths)
                {
                    if (System.IO.File.Exists(path))
                    {
                        FileHelperEx.SafeFileDelete(path);
                    }
                }
            });

            return dialogJobResult;
        });

        // Passes no customer id and sets printByVendor, so CreatePdfReport uses the vendor receipt
        // generator.
        return await CreatePdfReport(fileName, prepareAndSendFunc, model, null, vendorId, skipSendEmailCheck, true);
    }

    /// <summary>
    /// Prints from a PaymentReportModel and its order lines, which produce a single data source
    /// instead of a list.
    /// </summary>
    public async Task<bool> PrintReport(
        BaseChildControl window,
        PaymentReportModel model,
        IList<OrderForPaymentDto> items,
        bool quickPrint = false,
        string selectedPrinter = null)
    {
        
        var dataSource = await this._paymentReportService.CreatePaymentReceiptDataSource(model, items);
        
        await this._reportStreamManager.FillStream(dataSource);

        // get report settings for Payment Receipt
        var reportSettingsId = (await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.PaymentReceipt }))
            .FirstOrDefault()?.Id;

        // try to find cached report settings and create default one if needed
        var report = await _reportSettingsCacheManager.GetById(reportSettingsId, true) ??
                     new PaymentReceiptReport();

        // The report is bound to a one-element array holding that data source.
        report.DataSource = new[] { dataSource };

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

    /// <summary>
    /// Writes the receipt PDF to a unique path and hands the path to afterSaveAction; it returns
    /// false only when the generator yields no stream.
    /// </summary>
    protected async Task<bool> CreatePdfReport(
        string fileName,
        Func<string, bool> afterSaveAction,
        ReceivePaymentModel param,
        long? customerId,
        long? vendorId = null,
        bool skipSendEmailCheck = false,
        bool printByVendor = false)
    {
        // Example: a non-null model with no flagged lines and skipSendEmailCheck false takes this
        // branch, so the callback runs with null and nothing is written.
        if (param == null ||
            (!param.ByCards.Any(x => x.SendEmail) &&
             !param.InCash.Any(x => x.SendEmail) &&
             !param.WithChecks.Any(x => x.SendEmail) &&
             !skipSendEmailCheck))
        {
            afterSaveAction.Invoke(null);

            return true;
        }

        string path = null;

        try
        {
            // On failure the error is logged and path stays null, so no file is written, the
            // callback is not invoked, and the method still returns true.
            path = _uniqueFileNameChecker.CheckFile(fileName);
        }
        catch (Exception ex)
        {
            LoggerFactory.Logger.Error(ex);
        }

        if (!string.IsNullOrWhiteSpace(path))
        {
            Stream ms = null;

            // printByVendor chooses between the vendor and the customer receipt generators.
            if (printByVendor)
            {
                ms = await _paymentReportService.CreateVendorPaymentReceiptReport(param, vendorId);
            }
            else
            {
                ms = await _paymentReportService.CreatePaymentReceiptReport(param, customerId);
            }

            // A missing stream returns false before the callback is invoked.
            if (ms == null)
            {
                return false;
            }

            // Rewinds so the whole PDF is copied into the file.
            ms.Seek(0, SeekOrigin.Begin);

            using (var inputStream = File.Create(path))
            {
                StreamHelper.CopyStream(ms, inputStream);
            }

            afterSaveAction.Invoke(path);
        }

        return true;
    }

    /// <summary>
    /// Overrides the base member for PaymentReportModel receipts: it returns the written path, or
    /// null when the dialog was cancelled or no path could be made, and in that case nothing is
    /// written.
    /// </summary>
    protected override async Task<string> CreatePdfReport(
        string fileName,
        Func<PaymentReportModel, string[], bool> afterSaveAction,
        BaseOrderReportParam<PaymentReportModel, OrderForPaymentDto> param,
        bool ignoreShowDialog = false)
    {
        string path = null;

        // The dialog is shown only when the parameter asks for it and the caller has not
        // suppressed it; cancelling leaves path null.
        if (param.NeedShowDialog && !ignoreShowDialog)
        {
            var saveFileDialog = new SaveFileDialog { FileName = fileName, Filter = "PDF|*.pdf" };

            if (saveFileDialog.ShowDialog() is true)
            {
                path = saveFileDialog.FileName;
            }
        }
        else if (!string.IsNullOrEmpty(fileName))
        {
            try
            {
                path = _uniqueFileNameChecker.CheckFile(fileName);
            }
            catch (Exception ex)
            {
                LoggerFactory.Logger.Error(ex);
            }
        }

        if (!string.IsNullOrWhiteSpace(path))
        {
            var ms = await _paymentReportService.CreatePaymentReceiptReport(param.Model, param.Items);

            ms.Seek(0, SeekOrigin.Begin);

            await using (var inputStream = File.Create(path))
            {
                StreamHelper.CopyStream(ms, inputStream);
            }

            // Quick save opens the file instead of running afterSaveAction, so the callback never
            // sees quick-saved files.
            if (param.QuickSave)
            {
                FileHelperEx.OpenFile(path);
            }
            else
            {
                afterSaveAction.Invoke(param.Model, [path]);
            }
        }

        return path;
    }

    /// <summary>
    /// Returns a new model rather than changing the caller's instance; only the cash, card and
    /// check lists are filtered, while all other copied members refer to the original values and
    /// Documents is replaced by the argument.
    /// </summary>
    private static ReceivePaymentModel MapPaymentForSend(ReceivePaymentModel model, IList<NameDto> documents, bool skipSendEmailCheck = false)
    {
        if (model == null)
        {
            return model;
        }

        // SendEmail == true drops lines whose flag is false or unset.
        model = new ReceivePaymentModel
        {
            Id = model.Id,
            InCash = skipSendEmailCheck ? model.InCash : model.InCash.Where(x => x.SendEmail == true).ToList(),
            ByCards = skipSendEmailCheck ? model.ByCards : model.ByCards.Where(x => x.SendEmail == true).ToList(),
            WithChecks = skipSendEmailCheck ? model.WithChecks : model.WithChecks.Where(x => x.SendEmail == true).ToList(),
            ByGiftCards = model.ByGiftCards,
            CanShowMerchantPayment = model.CanShowMerchantPayment,
            CheckRefunds = model.CheckRefunds,
            CreditAmount = model.CreditAmount,
            CreditAmounts = model.CreditAmounts,
            CustomerCredits = model.CustomerCredits,
            IsCustomerCreditPayment = model.IsCustomerCreditPayment,
            IsDepositedPayment = model.IsDepositedPayment,
            IsJournalEntryPayment = model.IsJournalEntryPayment,
            Memo = model.Memo,
            MerchantPaymentAmount = model.MerchantPaymentAmount,
            MerchantPaymentStatus = model.MerchantPaymentStatus,
            MerchantTransactionInfo = model.MerchantTransactionInfo,
            PayOpenInvoices = model.PayOpenInvoices,
            PaymentDate = model.PaymentDate,
            PutOnBalance = model.PutOnBalance,
            RealAmount = model.RealAmount,
            Refund = model.Refund,
            RefundAmount = model.RefundAmount,
            SavedCheckRefunds = model.SavedCheckRefunds,
            SplitPayments = model.SplitPayments,
            Transactions = model.Transactions,
            UsedByCreditPayments = model.UsedByCreditPayments,
            VendorCreditsChartOfAccount = model.VendorCreditsChartOfAccount,
            WithCashBack = model.WithCashBack,
            WriteOffAmount = model.WriteOffAmount,
            WriteOffAmounts = model.WriteOffAmounts,
            WriteOffChartOfAccount = model.WriteOffChartOfAccount,
            Documents = documents,
            ReceivePaymentIds = model.ReceivePaymentIds,
            Number = model.Number
        };

        return model;
    }

    /// <summary>
    /// Returns true when any cash, card or check line is flagged SendEmail, or when extra paths are
    /// supplied; for example, no flagged lines with one path still returns true.
    /// </summary>
    public bool CheckForOpenSendEmail(ReceivePaymentModel model, IList<string> paths = null)
    {
        if (model == null || (
                !model.ByCards.Any(x => x.SendEmail) &&
                !model.InCash.Any(x => x.SendEmail) &&
                !model.WithChecks.Any(x => x.SendEmail)))
        {
            if (paths == null || paths.Count == 0)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// A PaymentNumber of 1024 gives "Payment_Receipt_1024.pdf"; a null number gives
    /// "Payment_Receipt_.pdf".
    /// </summary>
    protected override string GetFileName(PaymentReportModel model)
    {
        return "Payment_Receipt_" + model.PaymentNumber + ".pdf";
    }

    /// <summary>
    /// Only the ids, page type, manual action, file paths and the model as template are set; no
    /// recipient addresses are filled in here.
    /// </summary>
    protected override SendEmailModel Map(PaymentReportModel model, string[] filePath, SendEmailExtModel ext = null,
        IList<KeyValuePair<long, OMS.Shared.Common.Enums.Storage.StorageSourceType>> linkedSources = null)
    {
        // Same e-mail shape as EmailReport above: the payment receipt page, sent manually.
        return new SendEmailModel
        {
            OrderId = model.PaymentId,
            CustomerId = model.CustomerId,
            PageType = PageType.PaymentMade,
            EmailTemplateActionType = EmailTemplateActionType.Manual,
            FilePaths = filePath,
            TemplateOrder = model
        };
    }

    #endregion
}
