/*
 * Builds the inventory adjustment report, either as a print preview for several adjustments or as
 * a PDF for one, and maps an adjustment to an email model. Both report paths follow the same
 * steps. They fetch a data source by id from the report service and have the stream manager fill
 * the data source and then its items. They then bind that one data source as a one-element array
 * on an InventoryAdjustmentReport. After a PDF is exported, the file is either opened or handed to
 * the caller's after-save callback.
 */
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Printing;
using MireDex.Client.Utils;
using OMS.Core.Helpers;
using OMS.Core.Managers.Interfaces;
using OMS.Domain.Models.Email;
using OMS.Managers.Reports;
using OMS.Models.Shared.InventoryAdjustment;
using OMS.Remote.Services.Orders.InventoryAdjustment;
using OMS.Reports.DataSources;
using OMS.Reports.InventoryAdjustment;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Report;
using System.Linq;
using System.Collections.Generic;
using System;
using OMS.Core.Providers;
using Microsoft.Win32;

namespace OMS.Helpers.Report;

public class InventoryAdjustmentPrintService(DialogHelper dialogHelper, LoggerFactory loggerFactory, ViewParams viewParams, ISendEmailManager sendManager,
    InventoryAdjustmentReportService inventoryAdjustmentReportService,
    ReportStreamManager reportStreamManager,
    PrinterSettingManager printerSettingManager) : BaseOrderReportService<InventoryAdjustmentDto, InventoryAdjustmentItemDto, BaseOrderReportParam<InventoryAdjustmentDto, InventoryAdjustmentItemDto>>(dialogHelper, loggerFactory, viewParams, sendManager)
{
    private readonly InventoryAdjustmentReportService _inventoryAdjustmentReportService = inventoryAdjustmentReportService;
    private readonly ReportStreamManager _reportStreamManager = reportStreamManager;
    private readonly PrinterSettingManager _printerSettingManager = printerSettingManager;

    public async Task<bool> PrintMultiReport(BaseChildControl window, IList<long> ids)
    {
        // A null or empty id list returns false before any remote call is made, so the caller can
        // tell that no preview was shown.
        if (ids is null || ids.Count == 0)
        {
            return false;
        }

        // All ids go into a single data source, so several adjustments end up in one report bound
        // to a one-element array.
        var dataSource = await _inventoryAdjustmentReportService.CreateDataSource(ids);
        await _reportStreamManager.FillStream(dataSource);
        // The item rows are filled in a second call, separate from the header, with each item
        // viewed through IItemImage.
        await _reportStreamManager.FillStream(dataSource.Items.Select(x => (IItemImage)x).ToList());
        var report = new InventoryAdjustmentReport
        {
            DataSource = new[] { dataSource }
        };

        PrintHelper.ShowPrintPreview(window, report);
        return true;
    }

    /// <summary>
    /// Returns the saved path, or null when nothing was written: the dialog was cancelled or no
    /// file name was given.
    /// </summary>
    protected override async Task<string> CreatePdfReport(string fileName, Func<InventoryAdjustmentDto, string[], bool> afterSaveAction, BaseOrderReportParam<InventoryAdjustmentDto, InventoryAdjustmentItemDto> param, bool ignoreShowDialog = false)
    {
        var path = fileName;
        // The dialog appears only when the param asks for it and the caller has not suppressed it;
        // otherwise fileName is used as the path unchanged.
        if (param.NeedShowDialog && !ignoreShowDialog)
        {
            var saveFileDialog = new SaveFileDialog
            {
                FileName = fileName,
                Filter = "PDF|*.pdf"
            };
            // Cancelling the dialog leaves the path null, which the next check turns into a null
            // result.
            path = saveFileDialog.ShowDialog() == true ? saveFileDialog.FileName : null;
        }

        // A model without an Id also returns null, because the data source can only be fetched by
        // id.
        if (string.IsNullOrWhiteSpace(path) || !param.Model.Id.HasValue)
        {
            return null;
        }

        var dataSource = await _inventoryAdjustmentReportService.CreateDataSource(new List<long> { param.Model.Id.Value });
        await _reportStreamManager.FillStream(dataSource);
        await _reportStreamManager.FillStream(dataSource.Items.Select(x => (IItemImage)x).ToList());
        var report = new InventoryAdjustmentReport
        {
            DataSource = new[] { dataSource }
        };
        // The PDF is written straight to the chosen path before the file is opened or passed on.
        report.ExportToPdf(path);

        // QuickSave opens the saved file instead of running the callback, and the callback's bool
        // result is not used.
        if (param.QuickSave)
        {
            FileHelperEx.OpenFile(path);
        }
        else
        {
            afterSaveAction.Invoke(param.Model, new[] { path });
        }

        return path;
    }

    /// <summary>
    /// For example, Number 42 gives "InventoryAdjustment_42.pdf".
    /// </summary>
    protected override string GetFileName(InventoryAdjustmentDto model) => $"InventoryAdjustment_{model.Number}.pdf";

    /// <summary>
    /// An adjustment has no vendor or customer, so the email opens with no recipient; only the
    /// adjustment and the attached files are passed on.
    /// </summary>
    protected override SendEmailModel Map(InventoryAdjustmentDto model, string[] filePath, SendEmailExtModel ext = null, IList<KeyValuePair<long, StorageSourceType>> linkedSources = null)
    {
        return new SendEmailModel
        {
            OrderId = model.Id,
            TemplateOrder = model,
            EmailTemplateActionType = OMS.Shared.Common.Enums.EmailTemplate.EmailTemplateActionType.Send,
            FilePaths = filePath,
            LinkedAttachmentSources = linkedSources?.Select(x => new OMS.Models.Shared.Files.LinkedAttachmentSourceModel { LinkedSourceId = x.Key, SourceType = x.Value }).ToArray()
        };
    }
}
