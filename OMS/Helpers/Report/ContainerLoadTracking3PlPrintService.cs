/*
 * Writes a container load tracking order's 3Pl Excel report to disk and prepares an e-mail that
 * carries it. The CreatePdfReport override builds the workbook through the report service. It
 * writes the workbook to a path from the unique-file-name checker, never showing a dialog, and
 * only then hands that path to the after-save callback. Map addresses the e-mail to the order's
 * warehouse and hides the envelope buttons and the template choice. File names end in ".xlsx" and
 * carry the current local date.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Managers.Interfaces;
using OMS.Domain.Enums;
using OMS.Domain.Models.ContainerLoadTracking;
using OMS.Remote.Services.Orders.ContainerLoadOrder;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Report;
using OMS.Domain.Models.Email;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Storage;

namespace OMS.Helpers.Report;

public class ContainerLoadTracking3PlPrintService : BaseOrderReportService<ContainerLoadTrackingModel, ContainerLoadTrackingItemModel, BaseOrderReportParam<ContainerLoadTrackingModel, ContainerLoadTrackingItemModel>>
{
    private readonly UniqueFileNameChecker _uniqueFileNameChecker;
    private readonly ContainerLoadOrderReportService _containerLoadOrderReportService;

    public ContainerLoadTracking3PlPrintService(DialogHelper dialogHelper, LoggerFactory loggerFactory, ViewParams viewParams, ISendEmailManager sendManager, UniqueFileNameChecker uniqueFileNameChecker, ContainerLoadOrderReportService containerLoadOrderReportService)
        : base(dialogHelper, loggerFactory, viewParams, sendManager)
    {
        _uniqueFileNameChecker = uniqueFileNameChecker;
        _containerLoadOrderReportService = containerLoadOrderReportService;
    }

    public async Task<Stream> Create3PlExcelReport(ContainerLoadTrackingModel model, IList<ContainerLoadTrackingItemModel> items)
    {
        var excelReport = await _containerLoadOrderReportService.Create3PlExcelReport(model, items);
        return excelReport;
    }

    /// <summary>
    /// Both the dialog flag and the parameter's dialog setting are ignored here. The items come
    /// from param.Model.Items, not param.Items.
    /// </summary>
    protected override async Task<string> CreatePdfReport(string fileName, Func<ContainerLoadTrackingModel, string[], bool> afterSaveAction, BaseOrderReportParam<ContainerLoadTrackingModel, ContainerLoadTrackingItemModel> param, bool ignoreShowDialog = false)
    {
        try
        {
            var fullPath = _uniqueFileNameChecker.CheckFile(fileName);
            using var excelReportStream = await Create3PlExcelReport(param.Model, param.Model.Items);

            // CreateNew throws when the file already exists; the catch below then logs the error
            // and the method returns null. The stream is opened for asynchronous writes with an
            // 8192-byte buffer.
            using (var fs = new FileStream(fullPath, FileMode.CreateNew, FileAccess.Write, FileShare.None, 8192, true))
            {
                await excelReportStream.CopyToAsync(fs);
            }

            // Runs only after the workbook is fully written and the file is closed.
            afterSaveAction(param.Model, new[] { fullPath });

            return fullPath;
        }
        catch (Exception ex)
        {
            // Any failure in checking the name, building the report, writing the file or running
            // the callback is logged and turns into a null result.
            LoggerFactory.Logger.Error(ex);
        }

        return null;
    }

    protected override SendEmailModel Map(ContainerLoadTrackingModel model, string[] filePath, SendEmailExtModel ext = null, IList<KeyValuePair<long, StorageSourceType>> linkedSources = null)
    {
        var email = new SendEmailModel
        {
            OrderId = model.Id,
            TemplateOrder = model,
            EmailTemplateActionType = EmailTemplateActionType.PurchaseOrderCreateUpdate,
            FilePaths = filePath,
            Email = !string.IsNullOrEmpty(model.Warehouse?.Email) ? new[] { model.Warehouse?.Email } : Array.Empty<string>(),
            HideEnvelopeButtons = true,
            HideEmailTemplate = true,
            PageType = PageType.BillManagement
        };
        return email;
    }

    protected override string GetFileName(ContainerLoadTrackingModel model)
    {
        // The name is the order number, an underscore and today's local date in yyyy-MM-dd form,
        // e.g. "CL7_" followed by that date and ".xlsx".
        return $"{model.Number}_{DateTime.Now:yyyy-MM-dd}.xlsx";
    }
}
