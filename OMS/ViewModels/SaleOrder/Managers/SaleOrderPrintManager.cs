/*
 * Gathers the printing, saving and emailing actions for a sale order in one object that holds the
 * injected order, warehouse, report and label services. Bill-of-lading printing turns sale orders
 * into their ship orders and builds one report per data-source row, from a cached custom layout or
 * a built-in one. It merges their pages into a single document, sends it to a printer and may
 * follow it with labels. The Excel exports ask for a path with a save dialog, write the service's
 * stream to that file and pass the path to the dialog helper. The other save, print and email
 * methods either pack the order and its items into a SaleOrderReportParam through one helper or
 * pass them straight to the print service.
 */
using Microsoft.Win32;
using OMS.Domain.Models.SaleOrders;
using OMS.Helpers.Report;
using OMS.Helpers.Report.Models;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Report;
using OMS.Models.Shared.Reports.SaleOrder;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using OMS.Core.Providers;
using OMS.Domain.Models.SaleOrders.Cost;
using OMS.Reports.DataSources.Label.TinyLabel;
using OMS.Utils.Helpers;
using OMS.Utils.Settings;
using DevExpress.XtraReports.UI;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Reports;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Reports;
using OMS.Reports.ReportDesigner;
using OMS.Models.Shared.Enums;
using OMS.Reports.Core.Helpers;
using OMS.Core.Helpers;

namespace OMS.ViewModels.SaleOrder.Managers;

/// <summary>
/// Объект для работы с отчетами
/// </summary>
public class SaleOrderPrintManager
{
    /// <summary>
    /// Every service is assigned once in the constructor and shared by all the methods below.
    /// </summary>
    private readonly WarehouseService _warehouseService;
    private readonly SaleOrderSalesReportService _saleOrderSalesReportService;
    private readonly SaleOrderPrintService _saleOrderPrintService;
    private readonly SaleOrderReportService _saleOrderReportService;
    private readonly PrinterSettingManager _printerSettingManager;
    private readonly LabelPrintProvider _labelPrintProvider;
    private readonly DialogHelper _dialogHelper;
    private readonly SaleOrderService _saleOrderService;
    private readonly ShipOrderReportService _shipOrderReportService;
    private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
    private readonly CustomReportService _customReportService;
    private readonly ReportTypeInitializer _reportTypeInitializer;

    /// <summary>
    /// См. тж. класс SaleOrderPrintManager
    /// </summary>
    public SaleOrderPrintManager(
        WarehouseService warehouseService,
        SaleOrderSalesReportService saleOrderSalesReportService,
        SaleOrderPrintService saleOrderPrintService,
        PrinterSettingManager printerSettingManager,
        DialogHelper dialogHelper,
        SaleOrderReportService saleOrderReportService,
        LabelPrintProvider labelPrintProvider,
        SaleOrderService saleOrderService,
        ShipOrderReportService shipOrderReportService,
        IReportSettingsCacheManager reportSettingsCacheManager,
        CustomReportService customReportService,
        ReportTypeInitializer reportTypeInitializer)
    {
        _warehouseService = warehouseService;
        _saleOrderSalesReportService = saleOrderSalesReportService;
        _saleOrderPrintService = saleOrderPrintService;
        _printerSettingManager = printerSettingManager;
        _dialogHelper = dialogHelper;
        _saleOrderReportService = saleOrderReportService;
        _labelPrintProvider = labelPrintProvider;
        _saleOrderService = saleOrderService;
        _shipOrderReportService = shipOrderReportService;
        _reportSettingsCacheManager = reportSettingsCacheManager;
        _customReportService = customReportService;
        _reportTypeInitializer = reportTypeInitializer;
    }

    /// <summary>
    /// Whether the order labels are printed along with the bills of lading.
    /// </summary>
    public bool ShouldPrintLabels { get; set; }

    /// <summary>
    /// Prints, when printing reports is on, the bills of lading of the ship orders of the given
    /// sale orders on the given printer, on the company's bill-of-lading layout when one is stored
    /// and on the built-in one otherwise. The report is named after reportName, or the title when
    /// one is given. Duplex and colour follow the printer's own settings; the flags tell what the
    /// printer setting asks for. The print runs in the background.
    /// </summary>
    public void Print(string title, IList<long> saleOrderIds, string reportName, bool printReports, string printer, bool duplexReport = false, bool colorReport = false)
    {
        // Returns with nothing printed when printing is off or there are no ids; the null check
        // runs before Count, so a null list is never dereferenced.
        if (!printReports || saleOrderIds == null || saleOrderIds.Count == 0)
        {
            return;
        }

        // A null or empty title falls back to reportName, so title "" with reportName "BOL" gives
        // the display name "BOL". Forget discards the task, so Print returns at once and its
        // caller sees neither completion nor exceptions of the background print.
        PrintAsync(string.IsNullOrEmpty(title) ? reportName : title, saleOrderIds, printer).Forget();
    }

    /// <summary>
    /// Runs the whole chain in order: sale order ids to ship order ids, then data sources, then one
    /// report per row, then one merged document, then the printer, then optional labels.
    /// </summary>
    private async Task PrintAsync(string reportName, IList<long> saleOrderIds, string printer)
    {
        var shipOrderIds = new List<long>();
        // Distinct makes each repeated sale order id be fetched only once; the fetches run one
        // after another, not in parallel.
        foreach (var saleOrderId in saleOrderIds.Distinct())
        {
            var order = await _saleOrderService.Get(saleOrderId);
            // An order that comes back null, or that has null ShipOrderIds, adds nothing instead
            // of throwing.
            shipOrderIds.AddRange(order?.ShipOrderIds ?? new List<long>());
        }

        // Nothing is printed when none of the orders has ship orders.
        if (shipOrderIds.Count == 0)
        {
            return;
        }

        // Ship order ids listed under more than one sale order are passed once, so [5, 7, 5]
        // becomes [5, 7].
        var dataSources = await _shipOrderReportService.CreateBillOfLadingDataSources(shipOrderIds.Distinct().ToList());

        // Only the first stored custom bill-of-lading layout is used; when none is stored,
        // customVersion is null and a null id goes to the cache lookup.
        var customVersion = (await _customReportService.Load(new CustomReportFilter { Type = ReportTypes.BillOfLadingReport })).FirstOrDefault();
        var cachedReport = await _reportSettingsCacheManager.GetById(customVersion?.Id, true);

        // The merged report starts as an empty named container; its document is created before
        // pages are appended to it.
        var reportMerge = new XtraReport { DisplayName = reportName };
        await reportMerge.CreateDocumentAsync();

        var reports = new List<XtraReport>();
        foreach (var row in dataSources)
        {
            // Each row gets its own report instance, either a clone of the cached layout or a
            // fresh built-in one, so binding one row does not change another row's report.
            var report = cachedReport != null ? cachedReport.Clone() : _reportTypeInitializer.GetReportByType(ReportTypes.BillOfLadingReport);
            // A one-element array as data source makes the report render only this row.
            report.DataSource = new[] { row };
            await report.CreateDocumentAsync();
            reports.Add(report);
        }

        // Pages are appended in the order of the data sources, report by report.
        reportMerge.ModifyDocument(x => x.AddPages(reports.SelectMany(r => r.Pages)));
        await reportMerge.PrintReportAsync(null, printer);

        if (ShouldPrintLabels)
        {
            // ShouldPrintLabels is read only after the print has finished, so a change made while
            // printing still takes effect; labels use the same deduplicated ship order ids.
            await _labelPrintProvider.PrintGenericLabelsByShipOrderIds(shipOrderIds.Distinct().ToList());
        }
    }

    /// <summary>
    /// Сохранить отчет с баркодами
    /// </summary>
    public async Task SaveItemBarcodesReport(SaleOrderModel model)
    {
        // The suggested name follows the pattern "<Number>_Item_Barcodes_yyyy-MM-dd.xlsx", using
        // today's date.
        var sfd = new SaveFileDialog
        {
            FileName = $"{model.Number}_Item_Barcodes_{DateTime.Now:yyyy-MM-dd}.xlsx",
            Filter = "XLSX|*.xlsx"
        };

        // ShowDialog returns bool?, so a cancelled or closed dialog (false or null) ends the
        // method before the report is built.
        if (sfd.ShowDialog() != true)
        {
            return;
        }
        // The order must already have an Id; on a null Id, .Value throws
        // InvalidOperationException.
        var query = await _saleOrderReportService.BuildSaleOrderBarcodesExcelReportById(model.Id!.Value);

        // File.Create overwrites an existing file at the chosen path; await using disposes it
        // after the copy.
        await using var fileStream = File.Create(sfd.FileName);
        // Rewinding makes the copy start at the beginning of the stream even if the service left
        // its position at the end.
        query.Seek(0, SeekOrigin.Begin);
        await query.CopyToAsync(fileStream);

        _dialogHelper.OpenFolder(sfd.FileName, true);
    }

    /// <summary>
    /// Сохранить отчет с продажами по заказу
    /// </summary>
    public async Task SaveSalesReport(SaleOrderModel model, IList<SaleOrderItemModel> items, BaseChildControl window)
    {
        var sfd = new SaveFileDialog
        {
            FileName = $"Sales_Report_{model.Number}_{DateTime.Now:yyyy-MM-dd}.xlsx",
            Filter = "XLSX|*.xlsx"
        };

        // On cancel the sales report is never requested and no file is written.
        if (sfd.ShowDialog() == true)
        {
            // This stream is copied from its current position as returned, with no rewind.
            var query = await _saleOrderSalesReportService.SaveSalesReport(model, items);
            await using var fileStream = File.Create(sfd.FileName);
            await query.CopyToAsync(fileStream);
            _dialogHelper.OpenFolder(sfd.FileName, true);
        }
    }

    /// <summary>
    /// Печать отчета по указанной модели
    /// </summary>
    public async Task PrintTinyLabel(SaleOrderTinyLabelReportRequestModel model)
    {
        // A single data source is built and passed on as a one-element collection.
        var dataSource = await _saleOrderReportService.CreateTinyLabelReportDataSource(model);
        await _labelPrintProvider.PrintTinyLabel([dataSource]);
    }

    /// <summary>
    /// Сохранить в xls
    /// </summary>
    public async Task SaveReport(SaleOrderModel model, IList<SaleOrderItemModel> items, BaseChildControl window)
    {
        // The helper's flags are, in order, printCurrency, quickSave and combineToInvoice; here
        // all three are off.
        var reportModel = GetReportParamModel(model, items, false, false, false);
        // The four save methods differ only in the flags passed to the helper; the second argument
        // is false in all of them.
        await _saleOrderPrintService.SaveReport(reportModel, false);
    }

    /// <summary>
    /// Сохранить в xls
    /// </summary>
    public async Task SaveCombineInvoiceReport(SaleOrderModel model, IList<SaleOrderItemModel> items, BaseChildControl window)
    {
        // Same as SaveReport except combineToInvoice is on.
        var reportModel = GetReportParamModel(model, items, false, false, true);
        await _saleOrderPrintService.SaveReport(reportModel, false);
    }

    /// <summary>
    /// Сохранить в xls Quick Save
    /// </summary>
    public async Task QuickSaveReport(SaleOrderModel model, IList<SaleOrderItemModel> items, BaseChildControl window)
    {
        // Same as SaveReport except quickSave is on.
        var reportModel = GetReportParamModel(model, items, false, true, false);
        await _saleOrderPrintService.SaveReport(reportModel, false);
    }

    /// <summary>
    /// Сохранить в xls в валюте поставщика
    /// </summary>
    public async Task SaveCurrencyReport(SaleOrderModel model, IList<SaleOrderItemModel> items, BaseChildControl window)
    {
        // Same as SaveReport except printCurrency is on.
        var reportModel = GetReportParamModel(model, items, true, false, false);
        await _saleOrderPrintService.SaveReport(reportModel, false);
    }

    /// <summary>
    /// Печать отчета по указанной модели Quick Print
    /// </summary>
    public async Task QuickPrintReport(SaleOrderModel model, IList<SaleOrderItemModel> items, BaseChildControl window)
    {
        await _saleOrderPrintService.QuickPrintReport(window, model, items, false);
    }

    /// <summary>
    /// Печать отчета по указанной модели Combine to invoice
    /// </summary>
    public async Task PrintCombineInvoiceReport(SaleOrderModel model, IList<SaleOrderItemModel> items, BaseChildControl window)
    {
        await _saleOrderPrintService.PrintReport(window, model, items, false, false, combineToInvoice: true);
    }

    /// <summary>
    /// Печать отчета по указанной модели
    /// </summary>
    public async Task<bool> PrintSalesReceipt(SaleOrderModel model, IList<SaleOrderItemModel> items, BaseChildControl window)
    {
        // Opens the receipt with isPreview set; the remaining arguments are passed as fixed
        // values.
        await _saleOrderPrintService.PrintSaleOrderReceiptReport(window, model, items, null, false, 1, false,
            isPreview: true);
        // Returns true whenever the call completes without throwing; the service's outcome is not
        // inspected.
        return true;
    }

    /// <summary>
    /// Печать отчета по указанной модели
    /// </summary>
    public async Task<bool> PrintReport(SaleOrderModel model, IList<SaleOrderItemModel> items, BaseChildControl window)
    {
        await _saleOrderPrintService.PrintReport(window, model, items, false);
        return true;
    }

    /// <summary>
    /// Печать отчета по указанной модели
    /// </summary>
    public async Task<bool> PrintCurrencyReport(SaleOrderModel model, IList<SaleOrderItemModel> items, BaseChildControl window)
    {
        await _saleOrderPrintService.PrintReport(window, model, items, true);
        return true;
    }

    /// <summary>
    /// Отправить на почту customer
    /// </summary>
    public async Task<bool> EmailReport(SaleOrderModel model, IList<SaleOrderItemModel> items, bool printCurrency = false, string changes = null)
    {
        // Создаем модель для отчета
        var reportModel = GetReportParamModel(model, items, printCurrency, false, false);
        // Ext is replaced by a new object holding only Changes, which may be null.
        reportModel.Ext = new()
        {
            Changes = changes
        };
        return await _saleOrderPrintService.EmailReport(reportModel);
    }

    /// <summary>
    /// Отправить на почту 3Pl
    /// </summary>
    public async Task<bool> EmailTo3Pl(SaleOrderModel model, IList<SaleOrderItemModel> items, long? warehouseId, string changes = null)
    {
        // The warehouse email is written onto the caller's model, so it stays there after this
        // call; without a warehouse id, any earlier WarehouseEmail is kept.
        if (warehouseId != null)
        {
            var warehouseDto = await _warehouseService.Get(warehouseId.Value);
            model.WarehouseEmail = warehouseDto.Email;
        }

        // Создаем модель для отчета
        var reportModel = GetReportParamModel(model, items, false, false, false);
        reportModel.Ext = new()
        {
            Changes = changes
        };
        // Unlike EmailReport, this goes through the sales report service with currency printing
        // off.
        return await _saleOrderSalesReportService.EmailReport(reportModel);
    }
    
    /// <summary>
    /// Plain mapping of the order, its items and three flags into the parameter object shared by
    /// the save and email methods.
    /// </summary>
    private SaleOrderReportParam GetReportParamModel(SaleOrderModel model, IList<SaleOrderItemModel> items, bool printCurrency,
        bool quickSave, bool combineToInvoice)
    {
        return new SaleOrderReportParam
        {
            Model = model,
            Items = items,
            PrintCurrency = printCurrency,
            QuickSave = quickSave,
            CombineToInvoice = combineToInvoice
        };
    }
}
