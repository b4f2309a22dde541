/*
 * Forwards label-report requests to a remote API and returns either a rendered report stream or
 * lists of carton and case data-source rows. When callers hold client-side ship order or pick
 * order models, the injected mappers convert them into DTOs before the request model is built.
 * When callers hold only ids, those ids are sent instead. Apart from the injected client, whose
 * root segments are set once in the constructor, no state is kept between calls, so each method is
 * one independent post to the endpoint named by its string.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Domain.Models.PickOrder;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.ItemReceipt.LabelInfo;
using OMS.Models.Shared.Pallet;
using OMS.Models.Shared.Reports.PickOrder;
using OMS.Models.Shared.Reports.ShipOrder;
using OMS.Models.Shared.ShipOrder;
using OMS.Remote.Mappers;
using OMS.Remote.Mappers.PickOrder;
using OMS.Reports.DataSources.Label.ShipOrder;
using OMS.Reports.DataSources.Label.ShipOrder.Carton;

namespace OMS.Remote.Services.Orders;

public class LabelReportService
{
    private readonly ShipOrderMapper _shipOrderMapper;
    private readonly PickOrderMapper _pickOrderMapper;
    private readonly HttpApiClient _httpClient;

    public LabelReportService(ShipOrderMapper shipOrderMapper, HttpApiClient httpClient, PickOrderMapper pickOrderMapper)
    {
        _shipOrderMapper = shipOrderMapper;
        _httpClient = httpClient;
        _pickOrderMapper = pickOrderMapper;
        // Set before any method runs, so every endpoint name used below is posted under the
        // Reports and LabelReports segments of this client.
        _httpClient.SetRootSegments("Reports", "LabelReports");
    }

    /// <summary>
    /// Returns the rendered report as a stream, while BuildGenericLabelsDataSources posts the same
    /// model type and asks for rows instead.
    /// </summary>
    public async Task<Stream> CreateGenericLabelsReport(BuildGenericLabelsReportModel model)
    {
        return await _httpClient.PostStream("CreateGenericLabelsReport", model, false);
    }

    public async Task<IList<ShipOrderCartonDataSource>> BuildGenericLabelsDataSources(BuildGenericLabelsReportModel model)
    {
        var result = (await _httpClient.PostList<BuildGenericLabelsReportModel, ShipOrderCartonDataSource>("BuildGenericLabelsDataSources", model, false)).List;
        // The null-conditional turns a response with no list into a null result rather than an
        // empty one; otherwise the rows are copied into a new List.
        return result?.ToList();
    }

    public async Task<IList<ShipOrderCartonDataSource>> BuildGenericLabelsDataSourcesByShipOrderIds(BuildGenericLabelsByShipOrderIdsReportModel model)
    {
        var result = (await _httpClient.PostList<BuildGenericLabelsByShipOrderIdsReportModel, ShipOrderCartonDataSource>("BuildGenericLabelsDataSourcesByShipOrderIds", model, false)).List;
        return result?.ToList();
    }

    public async Task<Stream> CreateCaseLabelsReport(IList<KeyValuePair<ShipOrderModel, IList<ShipOrderItemModel>>> orders, bool printCasesInBoxes, bool groupByItems, bool isReserveLabel, int labelsCount, CaseLabelSize caseLabelSize)
    {
        var shipOrders = new List<ShipOrderDto>();
        foreach (var order in orders)
        {
            // The order's own PackingItems are passed with it, so the mapper builds the DTO from
            // both.
            var dto = _shipOrderMapper.Map(order.Key, order.Key.PackingItems);
            // The pair's Value supplies the item lines and must be non-null here, since Select is
            // called on it directly; BuildShipOrderCaseDataSources accepts a null list.
            dto.ShipOrderItems = order.Value.Select(x => _shipOrderMapper.Map(x)).ToList();
            shipOrders.Add(dto);
        }

        var request = new BuildShipOrderCaseReportModel
        {
            ShipOrders = shipOrders,
            CaseLabelSize = caseLabelSize,
            GroupByItems = groupByItems,
            IsReserveLabel = isReserveLabel,
            LabelsCount = labelsCount,
            PrintCasesInBoxes = printCasesInBoxes
        };
        // Posts the same flags that BuildShipOrderCaseDataSources sends, except IsBlindPrint,
        // which is not set here.
        return await _httpClient.PostStream("CreateCaseLabelsReport", request, false);
    }

    /// <summary>
    /// Builds the DTOs the same way as CreateCaseLabelsReport, but returns case data-source rows
    /// and accepts an optional label size and a blind-print flag.
    /// </summary>
    public async Task<IList<ShipOrderCaseDataSource>> BuildShipOrderCaseDataSources(IList<KeyValuePair<ShipOrderModel, IList<ShipOrderItemModel>>> orders, bool printCasesInBoxes, bool groupByItems, bool isReserveLabel, int labelsCount, CaseLabelSize? caseLabelSize, bool isBlindPrint = false)
    {
        var shipOrders = new List<ShipOrderDto>();
        foreach (var order in orders)
        {
            var dto = _shipOrderMapper.Map(order.Key, order.Key.PackingItems);
            // With a null item list, the DTO's ShipOrderItems becomes null instead of the call
            // failing.
            dto.ShipOrderItems = order.Value?.Select(x => _shipOrderMapper.Map(x)).ToList();
            shipOrders.Add(dto);
        }

        // A null caseLabelSize becomes the enum's default, the member with value 0, through
        // GetValueOrDefault.
        var request = new BuildShipOrderCaseReportModel
        {
            ShipOrders = shipOrders,
            GroupByItems = groupByItems,
            IsReserveLabel = isReserveLabel,
            LabelsCount = labelsCount,
            PrintCasesInBoxes = printCasesInBoxes,
            CaseLabelSize = caseLabelSize.GetValueOrDefault(),
            IsBlindPrint = isBlindPrint
        };
        var result = (await _httpClient.PostList<BuildShipOrderCaseReportModel, ShipOrderCaseDataSource>("BuildShipOrderCaseDataSources", request, false)).List;
        return result?.ToList();
    }

    public async Task<IList<ShipOrderCaseDataSource>> BuildShipOrderCaseLabelByItemReceiptDataSources(BuildItemReceiptShipOrderCaseLabelDataSourceModel model)
    {
        // Posts the caller's item-receipt model unchanged and returns a copy of the rows.
        return (await _httpClient.PostList<BuildItemReceiptShipOrderCaseLabelDataSourceModel, ShipOrderCaseDataSource>("BuildShipOrderCaseLabelByItemReceiptDataSources", model, false)).List.ToList();
    }

    public async Task<IList<ShipOrderCaseDataSource>> BuildShipOrderCaseByPalletDataSources(IList<BulkAssignPalletItemModel> items, bool printCasesInBoxes, bool groupByItems, bool isReserveLabel, int labelsCount)
    {
        // Each pallet item becomes one request item, and a missing TotalQty is sent as 0. For
        // example, an item with TotalQty null and CasesQty 3 goes out with Qty 0.0 and CasesQty 3.
        var palletItems = items.Select(x => new BuildShipOrderCaseReportByPalletItemModel
        {
            ShipOrderItemId = x.ShipOrderItemId,
            ShipOrderId = x.ShipOrderId,
            Qty = x.TotalQty ?? 0.0m,
            CasesQty = x.CasesQty,
            UnitPerCase = x.UnitPerCase
        }).ToList();

        var request = new BuildShipOrderCaseReportByPalletModel
        {
            Items = palletItems,
            GroupByItems = groupByItems,
            IsReserveLabel = isReserveLabel,
            LabelsCount = labelsCount,
            PrintCasesInBoxes = printCasesInBoxes
        };
        var result = (await _httpClient.PostList<BuildShipOrderCaseReportByPalletModel, ShipOrderCaseDataSource>("BuildShipOrderCaseByPalletDataSources", request, false)).List;
        return result?.ToList();
    }

    /// <summary>
    /// Sends only the ship order ids and print flags, so the server builds the case rows without
    /// client-side DTOs or a label size.
    /// </summary>
    public async Task<IList<ShipOrderCaseDataSource>> BuildShipOrderCaseDataSourcesByIds(IList<long> shipOrderIds, bool printCasesInBoxes, bool groupByItems, bool isReserveLabel, int labelsCount)
    {
        var request = new BuildShipOrderCaseReportByIdsModel
        {
            Ids = shipOrderIds,
            GroupByItems = groupByItems,
            IsReserveLabel = isReserveLabel,
            LabelsCount = labelsCount,
            PrintCasesInBoxes = printCasesInBoxes
        };
        var result = (await _httpClient.PostList<BuildShipOrderCaseReportByIdsModel, ShipOrderCaseDataSource>("BuildShipOrderCaseDataSourcesByIds", request, false)).List;
        return result?.ToList();
    }

    public async Task<IList<ShipOrderCaseDataSource>> CreatePickOrderGroupedCasedLabelsDataSources(PickOrderModel model, IList<PickOrderItemModel> items, CaseLabelSize? caseLabelSize)
    {
        // The pick order header and its items are mapped separately, so the items posted are the
        // ones the caller passes; a null size falls back to the enum's default.
        var request = new BuildPickOrderCaseReportModel
        {
            Model = _pickOrderMapper.Map(model),
            Items = _pickOrderMapper.MapItems(items),
            CaseLabelSize = caseLabelSize.GetValueOrDefault()
        };
        return (await _httpClient.PostList<BuildPickOrderCaseReportModel, ShipOrderCaseDataSource>("CreatePickOrderGroupedCasedLabelsDataSources", request, false)).List.ToList();
    }

    /// <summary>
    /// Id-based variant of CreatePickOrderGroupedCasedLabelsDataSources: the server gets the ids
    /// and the size, and a null size again becomes the enum's default.
    /// </summary>
    public async Task<IList<ShipOrderCaseDataSource>> CreatePickOrderGroupedCasedLabelsDataSourcesByIds(IList<long> ids, CaseLabelSize? caseLabelSize)
    {
        var request = new BuildPickOrderCaseReportByIdsModel
        {
            Ids = ids,
            CaseLabelSize = caseLabelSize.GetValueOrDefault()
        };
        return (await _httpClient.PostList<BuildPickOrderCaseReportByIdsModel, ShipOrderCaseDataSource>("CreatePickOrderGroupedCasedLabelsDataSourcesByIds", request, false)).List.ToList();
    }
}
