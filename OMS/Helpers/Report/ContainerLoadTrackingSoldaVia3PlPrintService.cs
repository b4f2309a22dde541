/*
 * Produces the Solda Via 3PL Excel workbook for a container load order, saves it under a unique
 * file name, and prepares an email to the order's warehouse. The workbook stream comes from the
 * container load order report service. The CreatePdfReport override writes that workbook to disk
 * and hands the path to afterSaveAction. Map addresses the email to the warehouse instead of the
 * vendor.
 */
using DevExpress.XtraReports.UI;
using MireDex.Client.Utils;
using OMS.Core.Helpers;
using OMS.Core.Managers.Interfaces;
using OMS.Core.Providers;
using OMS.Domain;
using OMS.Domain.Enums;
using OMS.Domain.Models.ContainerLoadTracking;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Settings;
using OMS.Models.Shared.Auth;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Orders.ContainerLoadOrder;
using OMS.Remote.Services.Reports;
using OMS.Reports;
using OMS.Reports.ContainerLoadTracking;
using OMS.Reports.Core;
using OMS.Reports.Core.Helpers;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.ContainerLoadTrackingReport;
using OMS.Reports.ReportDesigner;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Report;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Files;
using OMS.Shared.Common.Enums.Files;
using System.IO;


namespace OMS.Helpers.Report;

public class ContainerLoadTrackingSoldaVia3PlPrintService : BaseOrderReportService<ContainerLoadTrackingModel, ContainerLoadTrackingItemModel, BaseOrderReportParam<ContainerLoadTrackingModel, ContainerLoadTrackingItemModel>>
{
    private readonly UniqueFileNameChecker _uniqueFileNameChecker;
    private readonly ContainerLoadOrderReportService _containerLoadOrderReportService;

    public ContainerLoadTrackingSoldaVia3PlPrintService(DialogHelper dialogHelper,
        LoggerFactory loggerFactory,
        ViewParams viewParams,
        ISendEmailManager sendManager,
        UniqueFileNameChecker uniqueFileNameChecker,
        ContainerLoadOrderReportService containerLoadOrderReportService)
        : base(dialogHelper,
            loggerFactory,
            viewParams,
            sendManager)
    {
        _uniqueFileNameChecker = uniqueFileNameChecker;
        _containerLoadOrderReportService = containerLoadOrderReportService;
    }

    /// <summary>
    /// Returns the workbook stream as built by the report service; the caller disposes it.
    /// </summary>
    public async Task<Stream> Create3PlExcelReport(ContainerLoadTrackingModel model, IList<ContainerLoadTrackingItemModel> items)
    {
        return await _containerLoadOrderReportService.CreateSoldaVia3PlExcelReport(model, items);
    }

    /// <summary>
    /// Ignores the dialog flags and always saves without asking. Items are taken from
    /// param.Model.Items, not param.Items. Any failure is logged and returns null.
    /// </summary>
    protected override async Task<string> CreatePdfReport(string fileName, Func<ContainerLoadTrackingModel, string[], bool> afterSaveAction, BaseOrderReportParam<ContainerLoadTrackingModel, ContainerLoadTrackingItemModel> param, bool ignoreShowDialog = false)
    {
        try
        {
            var fullPath = _uniqueFileNameChecker.CheckFile(fileName);

            using var stream = await Create3PlExcelReport(param.Model, param.Model.Items);

            // CreateNew throws if the file already exists, which ends in the catch block and
            // returns null, with afterSaveAction not called.
            using (var fs = new FileStream(fullPath, FileMode.CreateNew, FileAccess.Write, FileShare.None, 8192, useAsync: true))
            {
                await stream.CopyToAsync(fs);
            }

            // Runs only after the file stream is closed, so the file is complete when the callback
            // sees the path; the callback's result is ignored.
            afterSaveAction(param.Model, [fullPath]);

            return fullPath;
        }
        catch (Exception e)
        {
            LoggerFactory.Logger.Error(e);
        }

        return null;
    }

    protected override SendEmailModel Map(ContainerLoadTrackingModel model, string[] filePath, SendEmailExtModel ext = null, IList<KeyValuePair<long, Shared.Common.Enums.Storage.StorageSourceType>> linkedSources = null)
    {
        // Always uses the New template action, hides the envelope buttons and template picker, and
        // has no vendor. A missing warehouse email gives an empty address array instead of null.
        var emailModel = new SendEmailModel
        {
            OrderId = model.Id,
            TemplateOrder = model,
            EmailTemplateActionType = EmailTemplateActionType.New,
            FilePaths = filePath,
            Email = string.IsNullOrEmpty(model.Warehouse?.Email) ? [] : [model.Warehouse?.Email],
            HideEnvelopeButtons = true,
            HideEmailTemplate = true,
            PageType = PageType.ContainerLoadOrder
        };

        return emailModel;
    }

    protected override string GetFileName(ContainerLoadTrackingModel model)
    {
        // The name is the order number plus the current local date in yyyy-MM-dd form, so files
        // for the same order on different days do not share a name.
        return $"{model.Number}_{DateTime.Now:yyyy-MM-dd}.xlsx";
    }
}
