/*
 * Prints, saves to PDF and emails item shipping order reports. Callers pass either an order model
 * with its items, or order ids. The injected report service builds one data source row per order,
 * the stream manager fills that row, and the row is bound to a new ItemShippingReport and
 * quick-printed. PDF export runs through CreatePdfReport, which picks a path, writes the report
 * stream to disk, then opens the file or hands it to a callback. Map and GetFileName give the base
 * order report service the email model and default file name it uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.XtraReports.UI;
using Microsoft.Win32;
using OMS.Domain.Models.ItemShippingOrder;
using OMS.Remote.Services.Orders.ItemShipping;
using OMS.Reports.DataSources.ItemShipping;
using OMS.Reports.ItemShipping;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Report.ItemShipping;
using OMS.Core.Base.Security;
using OMS.Managers.Reports;
using OMS.Utils.Helpers;
using OMS.Core.Managers.Interfaces;
using OMS.Domain.Base;
using OMS.Domain.Models.Email;
using OMS.Domain.Enums;
using OMS.Models.Shared.Files;
using OMS.Shared.Common.Enums.Storage;
using OMS.Core.Helpers;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.ViewModels.Core.Report;

namespace OMS.Helpers.Report;

public class ItemShippingPrintService : BaseOrderReportService<ItemShippingOrderModel, ItemShippingOrderItemModel, ItemShippingReportParam>
{
    private readonly ItemShippingReportService _itemShippingReportService;
    private readonly PrinterSettingManager _printerSettingManager;
    private readonly ReportStreamManager _reportStreamManager;
    private readonly UniqueFileNameChecker _uniqueFileNameChecker;
    private readonly SecurityManager _securityManager;

    public ItemShippingPrintService(DialogHelper dialogHelper, LoggerFactory loggerFactory,
        MireDex.Client.Utils.ViewParams viewParams, ISendEmailManager sendManager, ItemShippingReportService itemShippingReportService,
        PrinterSettingManager printerSettingManager, ReportStreamManager reportStreamManager, UniqueFileNameChecker uniqueFileNameChecker,
        SecurityManager securityManager) :
        base(dialogHelper, loggerFactory, viewParams, sendManager)
    {
        _itemShippingReportService = itemShippingReportService;
        _printerSettingManager = printerSettingManager;
        _reportStreamManager = reportStreamManager;
        _uniqueFileNameChecker = uniqueFileNameChecker;
        _securityManager = securityManager;
    }

    /// <summary>
    /// Builds the row from the in-memory model and items, not from ids. It returns true whenever
    /// the awaited calls finish, and any exception they throw reaches the caller.
    /// </summary>
    public async Task<bool> PrintReport(BaseChildControl window, ItemShippingOrderModel model, IList<ItemShippingOrderItemModel> items, bool quickPrint = false, string selectedPrinter = null)
    {
        var dataSource = await _itemShippingReportService.CreateDataSource(model, items);

        await PrintReportInternal(window, dataSource, quickPrint, selectedPrinter);

        return true;
    }

    public async Task<bool> PrintReportById(long itemShippingOrderId, string selectedPrinter = null, bool printByDeposit = false, long? saleOrderId = null)
    {
        var dataSource = await _itemShippingReportService.CreateDataSourceById(itemShippingOrderId, printByDeposit, saleOrderId);

        // The row's stream is filled before the report is bound to it, in the same order
        // PrintReportInternal uses.
        await _reportStreamManager.FillStream(dataSource);

        var report = new ItemShippingReport { DataSource = new[] { dataSource } };
        PrintHelperEx.QuickPrintReport(report, selectedPrinter: selectedPrinter);

        return true;
    }

    public async Task<bool> PrintReportByIds(IList<long> itemShippingOrderId, string selectedPrinter = null, bool printByDeposit = false, long? saleOrderId = null)
    {
        IList<ItemShippingDataSourceRow> dataSource = await _itemShippingReportService.CreateDataSourceByIds(itemShippingOrderId, printByDeposit, saleOrderId);

        // Each row becomes its own report and print job, so three ids give three separate jobs. An
        // empty result prints nothing and still returns true.
        foreach (var row in dataSource)
        {
            await _reportStreamManager.FillStream(row);

            var report = new ItemShippingReport { DataSource = new[] { row } };
            PrintHelperEx.QuickPrintReport(report, selectedPrinter: selectedPrinter);
        }

        return true;
    }

    /// <summary>
    /// Only delegates to the report service and returns its stream; nothing is printed here.
    /// </summary>
    public async Task<Stream> CreateOrderReportById(long itemShippingOrderId, string selectedPrinter = null, bool printByDeposit = false, long? saleOrderId = null)
    {
        return await _itemShippingReportService.CreateOrderReportById(itemShippingOrderId, printByDeposit, saleOrderId);
    }

    public async Task<Stream> CreateOrderReportByIds(IList<long> itemShippingOrderIds, string selectedPrinter = null, bool printByDeposit = false, long? saleOrderId = null)
    {
        return await _itemShippingReportService.CreateOrderReportByIds(itemShippingOrderIds, printByDeposit, saleOrderId);
    }

    protected override async Task<string> CreatePdfReport(string fileName, Func<ItemShippingOrderModel, string[], bool> afterSaveAction, ItemShippingReportParam param, bool ignoreShowDialog = false)
    {
        string path = null;
        // The dialog appears only when the parameters ask for it and the caller has not passed
        // ignoreShowDialog. If the user cancels, path stays null, no file is written and null is
        // returned.
        if (param.NeedShowDialog && !ignoreShowDialog)
        {
            var dialog = new SaveFileDialog()
            {
                FileName = fileName,
                Filter = "PDF|*.pdf",
            };
            if (dialog.ShowDialog() ?? false)
            {
                path = dialog.FileName;
            }
        }
        else if (!string.IsNullOrEmpty(fileName))
        {
            // Without a dialog, the checker turns fileName into the final path. If it throws, the
            // error is logged and path stays null, so the method returns null without writing.
            try
            {
                path = _uniqueFileNameChecker.CheckFile(fileName);
            }
            catch (Exception e)
            {
                LoggerFactory.Logger.Error(e);
            }
        }

        if (!string.IsNullOrWhiteSpace(path))
        {
            // The report is generated again from the parameter's model and items. The stream is
            // disposed when this block ends.
            await using var stream = await _itemShippingReportService.CreateReport(param.Model, param.Items, saleOrderId: param.SaleOrderId, printByDeposit: param.PrintByDeposit);
            // Rewinds the stream so the copy starts at the first byte even if the service left the
            // position at the end.
            stream.Seek(0, SeekOrigin.Begin);

            await using (Stream file = System.IO.File.Create(path))
            {
                StreamHelper.CopyStream(stream, file);
            }
            
            // With QuickSave the saved file is opened. Otherwise the callback gets the model and a
            // one-element path array, and the bool it returns is ignored.
            if (param.QuickSave)
            {
                FileHelperEx.OpenFile(path);
            }
            else
            {
                afterSaveAction(param.Model, new[] { path });
            }
        }
        return path;
    }

    protected override SendEmailModel Map(ItemShippingOrderModel model, string[] filePath, SendEmailExtModel ext = null, IList<KeyValuePair<long, StorageSourceType>> linkedSources = null)
    {
        // Writes the current user's name onto the caller's model itself, and that same object is
        // sent as TemplateOrder. If no user is signed in, the name is set to null.
        model.UserName = _securityManager.CurrentUser?.FullName;
        
        var email = model.Email;
        
        // A blank or whitespace email gives a null recipient list, not an array with one empty
        // entry. A null linkedSources also stays null.
        return new()
        {
            OrderId = model.Id,
            CustomerId = model.Customer?.Id,
            TemplateOrder = model,
            PageType = PageType.ItemShippingOrder,
            EmailTemplateActionType = EmailTemplateActionType.Send,
            FilePaths = filePath,
            Email = string.IsNullOrWhiteSpace(email) ? null : new[]{ email },
            LinkedAttachmentSources = linkedSources?.Select(x => new LinkedAttachmentSourceModel
            {
                LinkedSourceId = x.Key,
                SourceType = x.Value
            }).ToArray(),
        };
    }

    protected override string GetFileName(ItemShippingOrderModel model)
    {
        // For example, an order with Number 1005 gives "Item_Shipping_1005.pdf".
        return $"Item_Shipping_{model.Number}.pdf";
    }

    private async Task PrintReportInternal(BaseChildControl window, ItemShippingDataSourceRow dataSource, bool quickPrint = false, string selectedPrinter = null)
    {
        // A null or empty printer falls back to ItemShippingPdfPrinter from the printer settings.
        // This is the only print path that passes the window and quickPrint on to PrintHelperEx.
        if (string.IsNullOrEmpty(selectedPrinter))
        {
            var settings = _printerSettingManager.Settings;
            selectedPrinter = settings.ItemShippingPdfPrinter;
        }

        await _reportStreamManager.FillStream(dataSource);

        var report = new ItemShippingReport { DataSource = new[] { dataSource } };
        PrintHelperEx.QuickPrintReport(report, window, quickPrint, selectedPrinter);
    }
}
