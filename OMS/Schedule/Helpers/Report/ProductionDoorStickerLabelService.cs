/*
 * Builds label data through ReportDataSourceService and opens DevExpress print previews for door
 * sticker labels and marker labels. The sticker overloads turn different selections (BOM pick
 * infos, schedule items, sale order items, receipt items) into id lists. They then fetch rows,
 * reduce creation dates to local dates and preview ProductionDoorStickerLabel when rows exist.
 * Marker label methods check the company setting PrintMarkerLabelsAsFullSheets: when it is on, the
 * service builds sheet rows and the report gets the sheet layout, and when it is off, rows are
 * repeated by quantity locally. The sticker methods return true whenever they finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.XtraReports.UI;
using DevExpress.Xpf.Printing;
using OMS.Core.Providers;
using OMS.Models.Schedule.Common;
using OMS.Models.Shared;
using OMS.Models.Shared.Reports;
using OMS.Reports.Client.Services;
using OMS.Reports.DataSources.Label.ProductionDoorStickerLabel;
using OMS.Reports.Label.ProductionDoorStickerLabel;
using OMS.Shared.Common.Enums;
using OMS.View.Core.UserControls.Base;

namespace OMS.Schedule.Helpers.Report;

public class ProductionDoorStickerLabelService
{
    private readonly ReportDataSourceService _reportDataSourceService;
    private readonly CompanySettingsProvider _companySettingsProvider;

    public ProductionDoorStickerLabelService(ReportDataSourceService reportDataSourceService,
        CompanySettingsProvider companySettingsProvider)
    {
        _reportDataSourceService = reportDataSourceService;
        _companySettingsProvider = companySettingsProvider;
    }

    public async Task<bool> PrintStickerLabel(
        BaseChildControl window,
        IList<ScheduleItemBOMPickInfoDto> selectedItems
    )
    {
        // Rows whose AssemblyOrderItemIds is null or empty are dropped, and the rest are flattened
        // into one id list; ids repeated across rows are kept.
        var items = selectedItems
            .Where(x => x.AssemblyOrderItemIds?.Count > 0)
            .SelectMany(x => x.AssemblyOrderItemIds)
            .ToList();

        var dataSource = await _reportDataSourceService.BuildProductionDoorStickerLabelDataSource(
            new BuildProductionDoorStickerLabelDataSourceModel
            {
                AssemblyOrderItemIds = items
            }
        );

        // Each creation date is shifted to local time and cut to its date, so the label shows the
        // local calendar day; rows without a date are left as they are.
        foreach (var item in dataSource.Where(x => x.LabelCreationDate.HasValue))
        {
            item.LabelCreationDate = item.LabelCreationDate.Value.ToLocalTime().Date;
        }

        // With no rows no preview opens, and the method still returns true either way.
        if (dataSource.Count > 0)
        {
            var report = new OMS.Reports.Label.ProductionDoorStickerLabel.ProductionDoorStickerLabel { DataSource = dataSource };
            // The preview is owned by the calling window; PrintStickerLabelInternal passes null
            // instead.
            PrintHelper.ShowPrintPreview(window, report);
        }

        return true;
    }

    public async Task<bool> PrintStickerLabel(IList<ScheduleItemDto> selectedItems)
    {
        var orderItems = new List<OrderItemIdsModel>();

        foreach (var item in selectedItems)
        {
            // Adds one entry per schedule item and order pair, each carrying the item's full Qty;
            // an item of Qty 4 linked to two orders yields two entries of Qty 4. Id!.Value throws
            // InvalidOperationException when an item or order has no Id.
            foreach (var order in item.Orders)
            {
                orderItems.Add(new OrderItemIdsModel
                {
                    ItemId = item.Id!.Value,
                    OrderId = order.Id!.Value,
                    Qty = item.Qty,
                    BusinessObjectType = order.BusinessObjectType
                });
            }
        }

        return await PrintStickerLabelInternal(orderItems);
    }

    public async Task<bool> PrintStickerLabel(long saleOrderId, IList<OMS.Domain.Models.SaleOrders.SaleOrderItemModel> selectedItems)
    {
        List<OrderItemIdsModel> orderItems = new();

        foreach (var item in selectedItems)
        {
            // Every entry uses the given saleOrderId and the SaleOrderItem object type, and a null
            // Qty becomes 0.
            orderItems.Add(new OrderItemIdsModel
            {
                ItemId = item.Item.Id!.Value,
                OrderId = saleOrderId,
                Qty = item.Qty.GetValueOrDefault(),
                BusinessObjectType = BusinessObjectType.SaleOrderItem
            });
        }

        return await PrintStickerLabelInternal(orderItems);
    }

    public async Task<bool> PrintStickerLabel(IList<OMS.Domain.Models.ItemReceipt.ItemReceiptItemModel> selectedItems)
    {
        var orderItems = new List<OrderItemIdsModel>();

        // Only receipt lines with sale-order quantity info produce entries, one per sale order,
        // using that sale order's quantity rather than the line's; a line split 2 and 3 across two
        // sale orders gives entries of Qty 2 and 3.
        foreach (var item in selectedItems.Where(x => x.SaleOrderQtyInfo?.Count > 0))
        {
            foreach (var saleOrder in item.SaleOrderQtyInfo)
            {
                orderItems.Add(new OrderItemIdsModel
                {
                    ItemId = item.Item.Id!.Value,
                    OrderId = saleOrder.Id!.Value,
                    Qty = saleOrder.Qty.GetValueOrDefault(),
                    BusinessObjectType = BusinessObjectType.SaleOrderItem
                });
            }
        }

        return await PrintStickerLabelInternal(orderItems);
    }

    /// <summary>
    /// The three id-list overloads end here. The list is sent as OrderItems rather than
    /// AssemblyOrderItemIds, then the same date and preview steps as the pick-info overload follow,
    /// with no owner window.
    /// </summary>
    public async Task<bool> PrintStickerLabelInternal(IList<OrderItemIdsModel> orderItems)
    {
        var model = new BuildProductionDoorStickerLabelDataSourceModel
        {
            OrderItems = orderItems,
        };
        
        var dataSource = await _reportDataSourceService.BuildProductionDoorStickerLabelDataSource(model);

        foreach (var item in dataSource.Where(x => x.LabelCreationDate.HasValue))
        {
            item.LabelCreationDate = item.LabelCreationDate.Value.ToLocalTime().Date;
        }

        if (dataSource.Count > 0)
        {
            var report = new OMS.Reports.Label.ProductionDoorStickerLabel.ProductionDoorStickerLabel { DataSource = dataSource };
            PrintHelper.ShowPrintPreview(null, report);
        }

        return true;
    }

    /// <summary>
    /// Asks whether the marker labels of the items print with or without prices and runs the
    /// printer the user picks; with no items, or when the question is closed, nothing prints.
    /// </summary>
    public async Task PrintLabelA(IList<KeyValuePair<long, decimal>> items, Func<Task> printWithPrice, Func<Task> printWithoutPrice)
    {
        if (items == null || items.Count == 0)
        {
            return;
        }

        // Items is used only for the empty check; what gets printed depends entirely on the two
        // callbacks.
        var answer = new OMS.ViewModels.Core.Helpers.MessageDialog().Show("Print the labels with prices?", System.Windows.MessageBoxButton.YesNoCancel);

        if (answer == System.Windows.MessageBoxResult.Yes)
        {
            await printWithPrice();
        }
        else if (answer == System.Windows.MessageBoxResult.No)
        {
            await printWithoutPrice();
        }
    }

    public async Task PrintLabelWithPrice(IList<KeyValuePair<long, decimal>> items,
        OMS.Reports.DataSources.Label.ProductionAssemblyLabel.ProductionMarkerLabelAprContext aprContext = null)
    {
        // These wrappers only fix needsPrice; aprContext matters only on the full-sheet path.
        await PrintMarkerLabel(items, aprContext, true);
    }

    public async Task PrintLabelWithoutPrice(IList<KeyValuePair<long, decimal>> items,
        OMS.Reports.DataSources.Label.ProductionAssemblyLabel.ProductionMarkerLabelAprContext aprContext = null)
    {
        await PrintMarkerLabel(items, aprContext, false);
    }

    private async Task PrintMarkerLabel(IList<KeyValuePair<long, decimal>> items,
        OMS.Reports.DataSources.Label.ProductionAssemblyLabel.ProductionMarkerLabelAprContext aprContext, bool needsPrice)
    {
        // The company setting is fetched on each call. When it is on, the data source service
        // builds sheet rows from the raw items and aprContext.
        if (await UseFullMarkerLabelSheets())
        {
            var sheetRows = await _reportDataSourceService.CreateProductionMarkerLabelSheetDataSources(
                new OMS.Reports.DataSources.Label.ProductionAssemblyLabel.ProductionMarkerLabelSheetRequestModel
                {
                    Items = items,
                    AprContext = aprContext,
                }
            );

            ShowMarkerLabelPreview(sheetRows, needsPrice, useFullSheets: true);
            return;
        }

        // When the setting is off, rows are fetched per item id and repeated locally by quantity,
        // and aprContext is not used.
        var rows = await BuildLegacyRows(items);
        ShowMarkerLabelPreview(rows, needsPrice, useFullSheets: false);
    }

    private async Task<IList<OMS.Reports.DataSources.Label.ProductionAssemblyLabel.ProductionAssemblyLabelDataSourceRow>>
        BuildLegacyRows(IList<KeyValuePair<long, decimal>> itemsInput)
    {
        // Duplicate ids are merged with their quantities summed, in the order each id first
        // appears; (7, 2) and (7, 1.5) become (7, 3.5).
        var items = itemsInput.GroupBy(x => x.Key).Select(x => new KeyValuePair<long, decimal>(x.Key, x.Sum(c => c.Value)))
            .ToList();
        var ids = items.Select(x => x.Key).ToList();

        var dataSources = await _reportDataSourceService.CreateProductionAssemblyLabelsDataSources(ids);
        var dataSourcesToPrint = new List<OMS.Reports.DataSources.Label.ProductionAssemblyLabel.ProductionAssemblyLabelDataSourceRow>();

        foreach (var item in items)
        {
            // Ids for which the service returns no row are skipped.
            var dataSource = dataSources.FirstOrDefault(x => x.Id == item.Key);
            if (dataSource == null) continue;

            // The fetched row itself is the first label and copies make the rest, one per whole i
            // with 1 ≤ i < quantity. So 3.5 gives 4 rows, 2 gives 2, and 0 or a negative value
            // still gives 1.
            dataSourcesToPrint.Add(dataSource);

            for (int i = 1; i < item.Value; i++)
            {
                dataSourcesToPrint.Add(dataSource.Copy());
            }
        }

        return dataSourcesToPrint;
    }

    /// <summary>
    /// Asks the provider for company settings on every call; nothing is stored in this class.
    /// </summary>
    public async Task<bool> UseFullMarkerLabelSheets()
    {
        var companySettings = await _companySettingsProvider.Get();
        return companySettings.PrintMarkerLabelsAsFullSheets;
    }

    public async Task PrintMarkerLabelByBarcodeVariants(
        IList<OMS.Reports.DataSources.Label.ProductionAssemblyLabel.ProductionMarkerLabelBarcodeVariantModel> variants,
        bool needsPrice)
    {
        // Barcode variants always go through the sheet data source and always get the full-sheet
        // layout, whatever the company setting says.
        var rows = await _reportDataSourceService.CreateProductionMarkerLabelSheetDataSources(
            new OMS.Reports.DataSources.Label.ProductionAssemblyLabel.ProductionMarkerLabelSheetRequestModel
            {
                BarcodeVariantItems = variants,
            }
        );

        ShowMarkerLabelPreview(rows, needsPrice, useFullSheets: true);
    }

    private void ShowMarkerLabelPreview(
        IList<OMS.Reports.DataSources.Label.ProductionAssemblyLabel.ProductionAssemblyLabelDataSourceRow> dataSources,
        bool needsPrice,
        bool useFullSheets)
    {
        XtraReport report;

        // needsPrice picks OutlineLabelReport, otherwise PrinerexLabelReport; both bind the same
        // row type.
        if (needsPrice)
        {
            report = new OMS.Reports.Label.OutlineLabel.OutlineLabelReport { DataSource = dataSources };
        }
        else
        {
            report = new OMS.Reports.Label.PrinerexLabel.PrinerexLabelReport { DataSource = dataSources };
        }

        if (useFullSheets)
        {
            // The sheet layout is applied after the data source is set and before the preview
            // opens.
            OMS.Reports.Label.Helpers.MarkerLabelSheetLayoutHelper.Apply(report);
        }

        PrintHelper.ShowPrintPreview(null, report);
    }

    public async Task PrintMarkerLabelByPurchaseOrderIds(
        IList<long> purchaseOrderIds,
        bool needsPrice)
    {
        // Works like PrintMarkerLabel. With the setting on, the service builds sheet rows from the
        // purchase order ids; with it off, it returns rows paired with quantities that are
        // expanded locally.
        if (await UseFullMarkerLabelSheets())
        {
            var rows = await _reportDataSourceService.CreateProductionMarkerLabelSheetDataSources(
                new OMS.Reports.DataSources.Label.ProductionAssemblyLabel.ProductionMarkerLabelSheetRequestModel
                {
                    PurchaseOrderIds = purchaseOrderIds,
                }
            );

            ShowMarkerLabelPreview(rows, needsPrice, useFullSheets: true);
            return;
        }

        var rowsQty =
            await _reportDataSourceService.CreateProductionAssemblyLabelsByPurchaseOrderIdsDataSources(
                purchaseOrderIds);
        PrintMarkerLabelByQtyDataSourceModel(rowsQty, needsPrice);
    }

    public async Task PrintMarkerLabelByItemReceiptIds(
        IList<long> itemReceiptIds,
        bool needsPrice)
    {
        // Same branching as the purchase order path, keyed by item receipt ids instead.
        if (await UseFullMarkerLabelSheets())
        {
            var rows = await _reportDataSourceService.CreateProductionMarkerLabelSheetDataSources(
                new OMS.Reports.DataSources.Label.ProductionAssemblyLabel.ProductionMarkerLabelSheetRequestModel
                {
                    ItemReceiptIds = itemReceiptIds,
                }
            );

            ShowMarkerLabelPreview(rows, needsPrice, useFullSheets: true);
            return;
        }

        var rowsQty =
            await _reportDataSourceService.CreateProductionAssemblyLabelsByItemReceiptIdsDataSources(
                itemReceiptIds);

        PrintMarkerLabelByQtyDataSourceModel(rowsQty, needsPrice);
    }


    private void PrintMarkerLabelByQtyDataSourceModel(
        IList<OMS.Reports.DataSources.Label.ProductionAssemblyLabel.ProductionAssemblyLabelQtyDataSourcesModel>
            qtyDataSourcesModels,
        bool needsPrice)
    {
        // Unlike BuildLegacyRows, every printed row here is a copy and Qty counts copies from
        // zero: Qty 3 gives three rows and Qty 0 gives none.
        var dataSourceToPrints =
            new List<OMS.Reports.DataSources.Label.ProductionAssemblyLabel.ProductionAssemblyLabelDataSourceRow>();

        foreach (var itemModel in qtyDataSourcesModels)
        {
            for (int i = 0; i < itemModel.Qty; i++)
            {
                dataSourceToPrints.Add(itemModel.DataSource.Copy());
            }
        }

        // Uses the same report choice as ShowMarkerLabelPreview but never applies the full-sheet
        // layout, and always previews with no owner window.
        if (needsPrice)
        {
            var outlineReport = new OMS.Reports.Label.OutlineLabel.OutlineLabelReport();
            outlineReport.DataSource = dataSourceToPrints;

            PrintHelper.ShowPrintPreview(null, outlineReport);
        }
        else
        {
            var plainReport = new OMS.Reports.Label.PrinerexLabel.PrinerexLabelReport
            {
                DataSource = dataSourceToPrints
            };

            PrintHelper.ShowPrintPreview(null, plainReport);
        }


    }
}
