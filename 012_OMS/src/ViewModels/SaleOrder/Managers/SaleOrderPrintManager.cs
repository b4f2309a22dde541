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

namespace OMS.ViewModels.SaleOrder.Managers;

/// <summary>
/// Объект для работы с отчетами
/// </summary>
public class SaleOrderPrintManager
{
    private readonly WarehouseService _warehouseService;
    private readonly SaleOrderSalesReportService _saleOrderSalesReportService;
    private readonly SaleOrderPrintService _saleOrderPrintService;
    private readonly SaleOrderReportService _saleOrderReportService;
    private readonly PrinterSettingManager _printerSettingManager;
    private readonly LabelPrintProvider _labelPrintProvider;
    private readonly DialogHelper _dialogHelper;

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
        LabelPrintProvider labelPrintProvider)
    {
        _warehouseService = warehouseService;
        _saleOrderSalesReportService = saleOrderSalesReportService;
        _saleOrderPrintService = saleOrderPrintService;
        _printerSettingManager = printerSettingManager;
        _dialogHelper = dialogHelper;
        _saleOrderReportService = saleOrderReportService;
        _labelPrintProvider = labelPrintProvider;
    }

    /// <summary>
    /// Сохранить отчет с баркодами
    /// </summary>
    public async Task SaveItemBarcodesReport(SaleOrderModel model)
    {
        var sfd = new SaveFileDialog
        {
            FileName = $"{model.Number}_Item_Barcodes_{DateTime.Now:yyyy-MM-dd}.xlsx",
            Filter = "XLSX|*.xlsx"
        };

        if (sfd.ShowDialog() != true)
        {
            return;
        }
        // Requires a saved order: Id is dereferenced with ! and throws if it is null. The report
        // is only built after the user confirms a path, so cancelling costs no request.
        var query = await _saleOrderReportService.BuildSaleOrderBarcodesExcelReportById(model.Id!.Value);

        // File.Create overwrites an existing file at the chosen path; the stream is disposed when
        // the method exits, after the copy completes.
        await using var fileStream = File.Create(sfd.FileName);
        // The returned stream may be positioned at its end after being written; rewinding ensures
        // the whole workbook is copied instead of an empty file.
        query.Seek(0, SeekOrigin.Begin);
        await query.CopyToAsync(fileStream);

        // Opens the containing folder with the saved file, only after the stream has been fully
        // written.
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

        if (sfd.ShowDialog() == true)
        {
            var query = await _saleOrderSalesReportService.SaveSalesReport(model, items);
            await using var fileStream = File.Create(sfd.FileName);
            // Unlike the barcode report, the stream is not rewound here, so this copy starts at
            // whatever position the service left it.
            await query.CopyToAsync(fileStream);
            _dialogHelper.OpenFolder(sfd.FileName, true);
        }
    }

    /// <summary>
    /// Печать отчета по указанной модели
    /// </summary>
    public async Task PrintTinyLabel(SaleOrderTinyLabelReportRequestModel model)
    {
        var dataSource = await _saleOrderReportService.CreateTinyLabelReportDataSource(model);
        // The label provider takes a collection, so the single data source is wrapped in a
        // one-element collection expression.
        await _labelPrintProvider.PrintTinyLabel([dataSource]);
    }

    /// <summary>
    /// Сохранить в xls
    /// </summary>
    public async Task SaveReport(SaleOrderModel model, IList<SaleOrderItemModel> items, BaseChildControl window)
    {
        // Flags are printCurrency, quickSave, combineToInvoice in that order; each save variant
        // differs only in which of them is true.
        var reportModel = GetReportParamModel(model, items, false, false, false);
        await _saleOrderPrintService.SaveReport(reportModel, false);
    }

    /// <summary>
    /// Сохранить в xls
    /// </summary>
    public async Task SaveCombineInvoiceReport(SaleOrderModel model, IList<SaleOrderItemModel> items, BaseChildControl window)
    {
        var reportModel = GetReportParamModel(model, items, false, false, true);
        await _saleOrderPrintService.SaveReport(reportModel, false);
    }

    /// <summary>
    /// Сохранить в xls Quick Save
    /// </summary>
    public async Task QuickSaveReport(SaleOrderModel model, IList<SaleOrderItemModel> items, BaseChildControl window)
    {
        var reportModel = GetReportParamModel(model, items, false, true, false);
        await _saleOrderPrintService.SaveReport(reportModel, false);
    }

    /// <summary>
    /// Сохранить в xls в валюте поставщика
    /// </summary>
    public async Task SaveCurrencyReport(SaleOrderModel model, IList<SaleOrderItemModel> items, BaseChildControl window)
    {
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
        // Opens as a preview; the result is always true regardless of what the user does in the
        // preview.
        await _saleOrderPrintService.PrintSaleOrderReceiptReport(window, model, items, null, false, 1, false,
            isPreview: true);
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
        // Ext is replaced, not merged, so any extension data on the param is limited to the change
        // notes passed in.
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
        // With no warehouse id the model keeps whatever WarehouseEmail it already had.
        if (warehouseId != null)
        {
            var warehouseDto = await _warehouseService.Get(warehouseId.Value);
            // Overwrites the order's warehouse e-mail with the current warehouse record before the
            // report is built, so the 3PL message goes to that address.
            model.WarehouseEmail = warehouseDto.Email;
        }

        // Создаем модель для отчета
        var reportModel = GetReportParamModel(model, items, false, false, false);
        reportModel.Ext = new()
        {
            Changes = changes
        };
        // The 3PL e-mail goes through the sales report service, while the customer e-mail uses the
        // print service.
        return await _saleOrderSalesReportService.EmailReport(reportModel);
    }
    
    /// <summary>
    /// Builds the shared report parameters; the items list is passed by reference, not copied.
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
