/*
 * Provides the shared flow for saving an order report as a PDF and then either revealing it in a
 * folder or handing it to the e-mail dialog. SaveReport and EmailReport both go through
 * SaveReportInternal, which builds the file name and calls the derived class's CreatePdfReport
 * with a callback taking the model and file paths. BaseOrderReportParam carries the model, lines
 * and options for one run, and PrintPostAction chooses between a print preview and direct
 * printing.
 */
using DevExpress.XtraReports.UI;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Managers.Interfaces;
using OMS.Domain.Models.Email;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Core.Report;

public class BaseOrderReportParam<TModel, TOrderItemModel>
    where TModel : class
    where TOrderItemModel : class
{
    public TModel Model { get; set; }
    public IList<TOrderItemModel> Items { get; set; }
    public IList<TOrderItemModel> Expenses { get; set; }
    public bool QuickSave { get; set; }
    public bool PrintCurrency { get; set; }
    /// <summary>
    /// True when Path is null or empty; a non-empty Path means the report is saved straight into
    /// that folder.
    /// </summary>
    public bool NeedShowDialog => string.IsNullOrEmpty(Path);
    public bool PrintByOrderQty { get; set; }
    public string Path { get; set; }
    public string[] AdditionalFiles { get; set; }
    public bool SortItems { get; set; }
    public SendEmailExtModel Ext { get; set; }
    /// <summary>
    /// The report is made for the e-mail view rather than for printing.
    /// </summary>
    public bool ForEmailView { get; set; }

    /// <summary>
    /// For linking emailed files to the Linked Sources. KeyValuePairs are Voucher ID and the Voucher Type
    /// </summary>
    public IList<KeyValuePair<long, StorageSourceType>> LinkedSources { get; set; }

    /// <summary>
    /// Prints straight to the report's printer instead of showing the print preview first.
    /// </summary>
    public bool QuickPrint { get; set; }
}

/// <summary>
/// The order report parameters of the report that marks its lines: TMarker names the mark and
/// TStatusAttribute the status attribute the marks are read from.
/// </summary>
public class MarkerBaseOrderReportParam<TModel, TOrderItemModel, TMarker, TStatusAttribute> : BaseOrderReportParam<TModel, TOrderItemModel>
    where TModel : class
    where TOrderItemModel : class
    where TStatusAttribute : Attribute
{
}

/// <summary>
/// The mark an order report puts on a line.
/// </summary>
public class Marker
{
}

/// <summary>
/// Marks the QC status values an order report marks lines by.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class OrderQCStatusAttribute : Attribute
{
}

public abstract class BaseOrderReportService<TModel, TShortModel, TParam>
    where TModel : class
    where TShortModel : class
    where TParam : BaseOrderReportParam<TModel, TShortModel>
{
    protected readonly LoggerFactory LoggerFactory;
    protected readonly DialogHelper DialogHelper;
    protected readonly ViewParams ViewParams;
    protected readonly ISendEmailManager SendManager;

    #region Abstract

    /// <summary>
    /// Receives the full file name and the after-save callback; ignoreShowDialog is forwarded from
    /// SaveReport, and EmailReport always passes true.
    /// </summary>
    protected abstract Task<string> CreatePdfReport(string fileName, Func<TModel, string[], bool> afterSaveAction, TParam param, bool ignoreShowDialog = false);
    protected abstract SendEmailModel Map(TModel model, string[] filePath, SendEmailExtModel ext = null, IList<KeyValuePair<long, StorageSourceType>> linkedSources = null);
    protected abstract string GetFileName(TModel model);

    #endregion

    #region Ctor

    protected BaseOrderReportService(DialogHelper dialogHelper, LoggerFactory loggerFactory, ViewParams viewParams, ISendEmailManager sendManager)
    {
        DialogHelper = dialogHelper;
        LoggerFactory = loggerFactory;
        ViewParams = viewParams;
        SendManager = sendManager;
    }

    #endregion

    #region Methods

    public virtual Task<string> SaveReport(TParam param, bool ignoreShowDialog = false) => SaveReportInternal(
        (m, filePath) =>
        {
            // Any non-null Path, even an empty one, skips opening the folder, so only reports
            // saved with Path left null are revealed afterwards.
            if (param.Path != null)
                return true;

            return OpenReportAction(param.Model, filePath);
        }, param, ignoreShowDialog);

    public virtual async Task<bool> EmailReport(TParam param)
    {
        // The returned path is discarded and ignoreShowDialog is passed as true; the method
        // returns true whenever the save does not throw, whatever the e-mail dialog returned.
        _ = await SaveReportInternal(
            (m, filePath) =>
            {
                var files = new List<string>(filePath);

                // Extra attachments are appended after the report files and go through the same
                // delayed deletion in EmailReportAction.
                if (param.AdditionalFiles?.Length > 0)
                {
                    files.AddRange(param.AdditionalFiles);
                }

                return EmailReportAction(param.Model, files.ToArray(), param.Ext, param.LinkedSources);
            }, param, true);

        return true;
    }

    protected virtual async Task<string> SaveReportInternal(Func<TModel, string[], bool> afterSaveAction, TParam param, bool ignoreShowDialog = false)
    {
        var fileName = GetFileName(param.Model);

        // Example: a Path of "Out" and a file name of "SO-1.pdf" give "Out\SO-1.pdf" via
        // Path.Combine on Windows; with Path null or empty, the bare file name is passed on.
        if (!param.NeedShowDialog && param.Path != null)
        {
            fileName = Path.Combine(param.Path, fileName);
        }

        var result = await CreatePdfReport(fileName, afterSaveAction, param, ignoreShowDialog);

        return result;
    }

    protected bool OpenReportAction(TModel model, string[] filePath)
    {
        // Only the first file's folder is opened, and an empty array still returns true.
        if (filePath.Any())
        {
            DialogHelper.OpenFolder(filePath[0], true);
        }
        return true;
    }

    protected bool EmailReportAction(TModel model, string[] filePath, SendEmailExtModel ext = null, IList<KeyValuePair<long, StorageSourceType>> linkedSources = null)
    {
        var emailModel = Map(model, filePath, ext, linkedSources);

        // ShowSendEmailDialog takes no arguments, so the mapped model is stored in ViewParams
        // under this key before the call.
        ViewParams["SendEmailModel"] = emailModel;

        var sendResult = SendManager.ShowSendEmailDialog();

        // Deletion starts only after the dialog call returns and is not awaited, so the files are
        // removed about five seconds later.
        PostDeleteFilesAfterEmail(filePath).Forget();

        return sendResult;
    }

    protected async Task PostDeleteFilesAfterEmail(string[] filePath)
    {
        // The 5000 ms wait comes before any file is touched; each path is then deleted through
        // SafeFileDelete, one after another.
        await Task.Delay(5000);
        foreach (var path in filePath)
        {
            FileHelperEx.SafeFileDelete(path);
        }
    }

    /// <summary>
    /// The post action for PrintPreview Dialog
    /// </summary>
    protected Action<XtraReport> PrintPostAction(BaseChildControl window, string selectedPrinter = null)
    {
        try
        {
            // A null or empty printer name returns an action that shows the print preview over
            // window; any other name returns one that prints the report to that printer without
            // awaiting.
            return string.IsNullOrEmpty(selectedPrinter)
                ? report =>
                {
                    DevExpress.Xpf.Printing.PrintHelper.ShowPrintPreview(window, report);
                }
                : report =>
                {
                    report.PrintAsync(selectedPrinter).Forget();
                };
        }
        catch (Exception)
        {
            throw;
        }
    }

    #endregion
}
