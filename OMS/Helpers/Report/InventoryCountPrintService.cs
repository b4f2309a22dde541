/*
 * Prints, exports to Excel, saves as PDF and maps for email the inventory count orders. Company
 * settings control whether item images are loaded and shown when printing. SaveReportInternal also
 * copies the company name onto the model before handing off to the base save. The PDF path comes
 * either from a save dialog or from the unique-file-name checker. The PDF bytes come as a stream
 * from the report service and are copied into a new file, which is then opened or passed to the
 * after-save callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Xpf.Printing;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Helpers;
using OMS.Core.Managers.Interfaces;
using OMS.Core.Providers;
using OMS.Domain.Models.Email;
using OMS.Managers.Reports;
using OMS.Models.Shared.InventoryCount.Edit;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Orders.InventoryCount;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.InventoryCountReport;
using OMS.Reports.InventoryCount;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Report;

namespace OMS.Helpers.Report;

public class InventoryCountPrintService(DialogHelper dialogHelper, LoggerFactory loggerFactory, ViewParams viewParams, ISendEmailManager sendManager, UniqueFileNameChecker uniqueFileNameChecker,
    CompanySettingsProvider companySettingsProvider, InventoryCountReportService inventoryCountReportService, ReportStreamManager reportStreamManager,
    PrinterSettingManager printerSettingManager) : BaseOrderReportService<InventoryCountOrderDto, InventoryCountOrderItemDto, BaseOrderReportParam<InventoryCountOrderDto, InventoryCountOrderItemDto>>(dialogHelper, loggerFactory, viewParams, sendManager)
{
    private readonly UniqueFileNameChecker _uniqueFileNameChecker = uniqueFileNameChecker;
    private readonly CompanySettingsProvider _companySettingsProvider = companySettingsProvider;
    private readonly InventoryCountReportService _inventoryCountReportService = inventoryCountReportService;
    private readonly ReportStreamManager _reportStreamManager = reportStreamManager;
    private readonly PrinterSettingManager _printerSettingManager = printerSettingManager;

    public async Task<bool> PrintReport(BaseChildControl window, InventoryCountOrderDto model, IList<InventoryCountOrderItemDto> items, bool quickPrint = false)
    {
        var settings = await _companySettingsProvider.Get();
        var printerSettingsManagerSettings = _printerSettingManager.Settings;
        // The printer comes from the per-user printer settings and is passed on for quick
        // printing.
        var selectedPrinter = printerSettingsManagerSettings.PhysicalInventoryCountPdfPrinter;
        var dataSource = await _inventoryCountReportService.CreateDataSource(model, items);
        await _reportStreamManager.FillStream(dataSource);
        // Images are filled only when the company setting is on, and the same flag is set on the
        // report so loading and display stay in step.
        if (settings.ShowItemImageOnInventoryCountPdf)
        {
            await _reportStreamManager.FillStream(dataSource.Items.Select(x => (IItemImage)x).ToList());
        }
        var report = new InventoryCountReport
        {
            DataSource = new[] { dataSource },
            ShowItemImage = settings.ShowItemImageOnInventoryCountPdf
        };
        // The method returns true whatever happens inside the print helper.
        PrintHelperEx.QuickPrintReport(report, window, quickPrint, selectedPrinter);
        return true;
    }

    public async Task<Stream> CreateExcelReport(InventoryCountOrderDto model, List<InventoryCountOrderItemDto> items)
    {
        // Excel export goes straight to the report service, with no dialog and no file written
        // here.
        return await _inventoryCountReportService.CreateExcelReport(model, items);
    }

    protected override async Task<string?> CreatePdfReport(string? fileName, Func<InventoryCountOrderDto, string[], bool> afterSaveAction, BaseOrderReportParam<InventoryCountOrderDto, InventoryCountOrderItemDto> param, bool ignoreShowDialog = false)
    {
        // The path starts null, so it stays null when the dialog is cancelled or when there is
        // neither a dialog nor a file name.
        string? path = null;

        if (param.NeedShowDialog && !ignoreShowDialog)
        {
            var saveFileDialog = new SaveFileDialog
            {
                FileName = fileName,
                Filter = "PDF|*.pdf"
            };
            if (saveFileDialog.ShowDialog() == true)
            {
                path = saveFileDialog.FileName;
            }
        }
        else if (!string.IsNullOrEmpty(fileName))
        {
            try
            {
                // Without a dialog, the given name goes through the unique-name checker; if it
                // throws, the error is logged and the path stays null, so nothing is written and
                // null is returned.
                path = _uniqueFileNameChecker.CheckFile(fileName);
            }
            catch (Exception e)
            {
                LoggerFactory.Logger.Error(e);
            }
        }

        if (!string.IsNullOrWhiteSpace(path))
        {
            // The report stream is disposed when the method exits.
            await using var stream = await _inventoryCountReportService.CreateReport(param.Model, param.Items);
            // This rewinds the stream so the copy starts from its first byte, whatever position
            // the service left it at.
            stream.Seek(0, SeekOrigin.Begin);
            // File.Create overwrites any existing file at the path, and the inner block closes it
            // before it is opened or handed to the callback.
            await using (var outStream = File.Create(path))
            {
                StreamHelper.CopyStream(stream, outStream);
            }

            if (param.QuickSave)
            {
                FileHelperEx.OpenFile(path);
            }
            else
            {
                afterSaveAction.Invoke(param.Model, new[] { path });
            }
        }

        // The result is the written path, or null when no file was created.
        return path;
    }

    protected override string GetFileName(InventoryCountOrderDto model)
    {
        // For example, Number 7 with no company name gives "InventoryCount_7.pdf"; with a name,
        // the formatted company name is appended after "_from_".
        if (string.IsNullOrEmpty(model.CompanyNameSettings))
        {
            return $"InventoryCount_{model.Number}.pdf";
        }

        return $"InventoryCount_{model.Number}_from_{StringHelper.GetEmailFormattedCompanyName(model.CompanyNameSettings)}.pdf";
    }

    /// <summary>
    /// An inventory count has no vendor or customer, so the email opens with no recipient; only
    /// the order and the attached files are passed on.
    /// </summary>
    protected override SendEmailModel Map(InventoryCountOrderDto model, string[] filePath, SendEmailExtModel ext = null, IList<KeyValuePair<long, StorageSourceType>> linkedSources = null)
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

    protected override async Task<string?> SaveReportInternal(Func<InventoryCountOrderDto, string[], bool> afterSaveAction, BaseOrderReportParam<InventoryCountOrderDto, InventoryCountOrderItemDto> param, bool ignoreShowDialog = false)
    {
        var settings = await _companySettingsProvider.Get();
        // GetFileName reads this field, so it is refreshed from the current company settings
        // before the base save works with the model.
        param.Model.CompanyNameSettings = settings.CompanyName;
        return await base.SaveReportInternal(afterSaveAction, param, ignoreShowDialog);
    }
}
