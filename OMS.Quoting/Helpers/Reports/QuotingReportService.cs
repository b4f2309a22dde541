/*
 * Produces the vendor quote report and delivers it by printing, print preview, saving as PDF or
 * attaching it to the send-email dialog. Every public path ends in BuildReport, which loads the
 * data through QuotingService, fills a VendorQuoteWebReport and passes it to a callback that
 * prints or exports it. Saving and emailing go through SaveReportInternal and CreatePdfReport,
 * which pick the file location and then run an after-save callback with the written path. Emailing
 * shares state through ViewParams: the mapped SendEmailModel is stored there before the dialog is
 * opened.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpf.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using OMS.Core.Base.Security;
using OMS.Core.Managers.Interfaces;
using OMS.Domain.Enums;
using OMS.Domain.Models.Email;
using OMS.Quoting.Models.VendorQuote;
using OMS.Quoting.Services;
using OMS.Reports.DataSources.VendorQuoteReport.Web;
using OMS.Reports.VendorQuote;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using MireDex.Client.Utils;
using OMS.View.Core.UserControls.Base;
using Microsoft.Win32;

namespace OMS.Quoting.Helpers.Reports;

[AutoGenerateConstructor]
public partial class QuotingReportService
{
    private readonly QuotingService _quotingService;
    private readonly LoggerFactory _loggerFactory;
    private readonly UniqueFileNameChecker _uniqueFileNameChecker;
    private readonly ViewParams _viewParams;
    private readonly ISendEmailManager _sendManager;
    private readonly DialogHelper _dialogHelper;
    private readonly SecurityManager _securityManager;
        
    /// <summary>
    /// The returned task is true when the report was built and handed to the printer or preview,
    /// and false when BuildReport logged an error.
    /// </summary>
    public Task<bool> PrintReport(BaseChildControl window, long vendorQuoteId, VendorQuoteType quoteType, bool showCost, bool showUnquotedSoItems, bool quickPrint = false)
    {
        if (quickPrint)
        {
            return BuildReport(report => PrintHelper.Print(report), vendorQuoteId, quoteType, showCost, showUnquotedSoItems);
        }

        return BuildReport(report => PrintHelper.ShowPrintPreview(window, report), vendorQuoteId, quoteType, showCost, showUnquotedSoItems);
    }

    /// <summary>
    /// With no path a save dialog is shown and afterwards the saved file or its folder is opened,
    /// depending on quickSave; with a path the file is written silently and nothing is opened,
    /// because the callback short-circuits to true.
    /// </summary>
    public virtual Task<string> SaveReport(long vendorQuoteId, VendorQuoteType quoteType, bool showCost, bool showUnquotedSoItems, bool quickSave, string? path = null)
    {
        // The path argument is passed on, so a given path becomes the target folder.
        return SaveReportInternal(path == null, filePath => path != null || OpenReportAction(filePath, quickSave), 
            vendorQuoteId, quoteType, showCost, showUnquotedSoItems, path); 
    }

    /// <summary>
    /// Returns false when saving or building the report failed and was only logged.
    /// </summary>
    public virtual async Task<bool> EmailReport(VendorQuoteEmailInfoModel model, string[]? additionalFiles = null)
    {
        // No dialog and no folder are used here, so the PDF goes to the path CheckFile gives for
        // the bare file name, and the callback attaches it first, followed by any extra files.
        var savedPath = await SaveReportInternal(false, filePath =>
        {
            var filePaths = new List<string>(filePath);
            if (additionalFiles?.Length > 0)
            {
                filePaths.AddRange(additionalFiles);
            }

            return EmailReportAction(model, filePaths.ToArray());
        }, model.QuoteId, model.VendorQuoteType, model.ShowCost, model.ShowUnquotedSoItems);

        // CreatePdfReport ignores the callback's result, so true means the PDF was written even
        // when the email dialog returned false.
        return savedPath != null;
    }

    private bool EmailReportAction(VendorQuoteEmailInfoModel model, string[] filePath)
    {
        SendEmailModel sendEmailModel = Map(model, filePath);

        _viewParams[nameof(SendEmailModel)] = sendEmailModel;

        var result = _sendManager.ShowSendEmailDialog();

        // The delay is not awaited: the method returns at once, and about five seconds later each
        // listed file that still exists, extra files included, is deleted in the background.
        Task.Delay(5000).ContinueWith(_ =>
        {
            foreach (string file in filePath)
            {
                if (System.IO.File.Exists(file))
                {
                    FileHelperEx.SafeFileDelete(file);
                }
            }
        });
        return result;
    }

    private bool OpenReportAction(string[] filePath, bool quickSave)
    {
        // An empty list counts as success with nothing opened.
        if (!filePath.Any()) return true;

        if (quickSave)
        {
            FileHelperEx.OpenFile(filePath[0]);
        }
        else
        {
            _dialogHelper.OpenFolder(filePath[0], true);
        }

        return true;
    }

    private async Task<string> SaveReportInternal(bool needShowDialog, Func<string[], bool> afterSaveAction,
        long vendorQuoteId, VendorQuoteType quoteType, bool showCost, bool showUnquotedSoItems, string? path = null)
    {
        // GetFileName uses the current local time, so saves made at different seconds get
        // different names.
        var fileName = GetFileName(vendorQuoteId);

        // A folder is joined only for silent saves; in dialog mode the bare name is just the
        // suggested file name.
        if (needShowDialog == false && path != null)
            fileName = Path.Combine(path, fileName);

        return await CreatePdfReport(fileName, needShowDialog, afterSaveAction, vendorQuoteId, quoteType, showCost, showUnquotedSoItems);
    }

    /// <summary>
    /// Returns null when the dialog is cancelled, the report cannot be built or a silent save throws.
    /// </summary>
    private async Task<string?> CreatePdfReport(string fileName, bool needShowDialog, Func<string[], bool> afterSaveAction,
        long vendorQuoteId, VendorQuoteType quoteType, bool showCost, bool showUnquotedSoItems)
    {
        if (needShowDialog)
        {
            var sfd = new SaveFileDialog
            {
                FileName = fileName,
                Filter = "PDF|*.pdf",
            };

            if (sfd.ShowDialog() == true)
            {
                // A cancelled dialog skips this block and reaches the final return null; the
                // callback runs only after the export succeeded.
                if (!await BuildReport(report => report.ExportToPdf(sfd.FileName), vendorQuoteId, quoteType, showCost, showUnquotedSoItems)) return null;
                afterSaveAction([sfd.FileName]);
                return sfd.FileName;
            }
        }
        else
        {
            // Unlike the dialog branch, failures in CheckFile or in the after-save callback are
            // caught here, logged and turned into null.
            try
            {
                var fullPath =  _uniqueFileNameChecker.CheckFile(fileName);
                if (!await BuildReport(report => report.ExportToPdf(fullPath), vendorQuoteId, quoteType, showCost, showUnquotedSoItems)) return null;
                afterSaveAction([fullPath]);
                return fullPath;
            }
            catch (Exception ex)
            {
                _loggerFactory.Logger.Error(ex);
            }
        }

        return null;
    }

    /// <summary>
    /// Errors are logged and false is returned, so callers can tell whether
    /// the report was produced.
    /// </summary>
    private async Task<bool> BuildReport(Action<XtraReport> postProcessAction, long vendorQuoteId, VendorQuoteType quoteType, bool showCost, bool showUnquotedSoItems)
    {
        try
        {
            var rowDataSource = await _quotingService.BuildVendorQuoteDataSource(vendorQuoteId);
            // HideItemName is set when the data source's display mode is VendorAndHideCustomer,
            // and the single row is wrapped in a one-element array for DataSource.
            var report = new VendorQuoteWebReport
            {
                DataSource = new[] { rowDataSource },
                HideItemName = rowDataSource.ItemNameDisplayMode == ItemNameDisplayMode.VendorAndHideCustomer,
                IsRateQuote = quoteType == VendorQuoteType.RateQuote,
                ShowCost = showCost,
                ShowUnquotedSoItems = showUnquotedSoItems
            };
            // Running the callback inside the try means print and export failures are also logged
            // and reported as false.
            postProcessAction(report);
        }
        catch (Exception e)
        {
            _loggerFactory.Logger.Error(e);
            return false;
        }

        return true;
    }

    private SendEmailModel Map(VendorQuoteEmailInfoModel model, string[] filePath)
    {
        // This writes the current user's name onto the caller's model, which is then passed on as
        // TemplateOrder.
        model.UserName = _securityManager.CurrentUser?.FullName;

        var sendEmailModel = new SendEmailModel()
        {
            OrderId = model.QuoteId,
            VendorId = model.VendorId,
            TemplateOrder = model,
            PageType = model.VendorQuoteType == VendorQuoteType.AvailableOrder ? PageType.AvailableOrder : PageType.RateQuote,
            EmailTemplateActionType = EmailTemplateActionType.VendorQuote,
            FilePaths = filePath,
            Email = [model.VendorEmail!],
        };
        return sendEmailModel;
    }

    private string GetFileName(long vendorQuoteId)
    {
        // The hh specifier is the 12-hour clock, so id 42 saved at 15:05:12 gives a name ending in
        // _030512.pdf after the yyyyMMdd date part.
        return $"Vendor-Quote-{vendorQuoteId}-{DateTime.Now:yyyyMMdd_hhmmss}.pdf";
    }
}
