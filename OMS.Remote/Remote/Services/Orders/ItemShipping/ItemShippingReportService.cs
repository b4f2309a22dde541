/*
 * Requests item-shipping order report data and documents from a remote reports API. The
 * constructor sets the client's root segments to "Reports" and "ItemShippingReports". Model-based
 * methods map the order and its lines with ItemShippingOrderMapper and attach the local UTC
 * offset. Id-based methods send order ids with an optional sale order id and a print-by-deposit
 * flag. Each method passes its own name as the action and returns either typed rows or a Stream.
 */
using OMS.Core.Base;
using OMS.Domain.Models.ItemShippingOrder;
using OMS.Models.Shared.Reports.ItemShipping;
using OMS.Reports.DataSources.ItemShipping;
using OMS.Remote.Mappers;
using OMS.Shared.Common.Helpers;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Orders.ItemShipping;

public class ItemShippingReportService
{
    private readonly HttpApiClient _httpClient;
    private readonly ItemShippingOrderMapper _itemShippingOrderMapper;

    public ItemShippingReportService(HttpApiClient httpClient, ItemShippingOrderMapper itemShippingOrderMapper)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Reports", "ItemShippingReports");

        _itemShippingOrderMapper = itemShippingOrderMapper;
    }

    public async Task<ItemShippingDataSourceRow> CreateDataSource(ItemShippingOrderModel model, IList<ItemShippingOrderItemModel> items)
    {
        // The order goes through MapDto and each line through MapItemDto, in input order. Unlike
        // CreateReport, this request sets no SaleOrderId or PrintByDeposit.
        var mapModel = _itemShippingOrderMapper.MapDto(model);
        var mapItems = items.Select(_itemShippingOrderMapper.MapItemDto).ToList();

        var report = new ItemShippingReportRequestModel
        {
            Model = mapModel,
            Items = mapItems,
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        };

        return await _httpClient.Post<ItemShippingReportRequestModel, ItemShippingDataSourceRow>(nameof(CreateDataSource), report);
    }

    public async Task<ItemShippingDataSourceRow> CreateDataSourceById(long itemShippingId, bool printByDeposit = false, long? saleOrderId = default)
    {
        // With the defaults, the request has PrintByDeposit false and a null SaleOrderId, and no
        // id-based request carries a time zone offset.
        var request = new ItemShippingReportRequestByIdModel
        {
            ItemShippingOrderId = itemShippingId,
            SaleOrderId = saleOrderId,
            PrintByDeposit = printByDeposit
        };

        return await _httpClient.Post<ItemShippingReportRequestByIdModel, ItemShippingDataSourceRow>(nameof(CreateDataSourceById), request);
    }

    public async Task<IList<ItemShippingDataSourceRow>> CreateDataSourceByIds(IList<long> itemShippingIds, bool printByDeposit = false, long? saleOrderId = default)
    {
        var request = new ItemShippingReportRequestByIdsModel
        {
            ItemShippingOrderIds = itemShippingIds,
            SaleOrderId = saleOrderId,
            PrintByDeposit = printByDeposit
        };

        // The client's List is returned as is, without the ToList that most list methods in these
        // services apply.
        return (await _httpClient.PostList<ItemShippingReportRequestByIdsModel, ItemShippingDataSourceRow>(nameof(CreateDataSourceByIds), request)).List;
    }

    public async Task<Stream> CreateOrderReportById(long itemShippingId, bool printByDeposit = false, long? saleOrderId = default)
    {
        var request = new ItemShippingReportRequestByIdModel
        {
            ItemShippingOrderId = itemShippingId,
            SaleOrderId = saleOrderId,
            PrintByDeposit = printByDeposit
        };

        // This is the same request as CreateDataSourceById, but the result is the rendered
        // document as a Stream.
        return await _httpClient.PostStream(nameof(CreateOrderReportById), request);
    }

    /// <summary>
    /// The request has the same shape as CreateDataSourceByIds, and only the action name and the
    /// Stream result differ.
    /// </summary>
    public async Task<Stream> CreateOrderReportByIds(IList<long> ids, bool printByDeposit = false, long? saleOrderId = default)
    {
        var request = new ItemShippingReportRequestByIdsModel
        {
            ItemShippingOrderIds = ids,
            SaleOrderId = saleOrderId,
            PrintByDeposit = printByDeposit
        };

        return await _httpClient.PostStream(nameof(CreateOrderReportByIds), request);
    }

    /// <summary>
    /// Here saleOrderId comes before printByDeposit, the reverse of the id-based methods, so
    /// positional arguments must follow this order.
    /// </summary>
    public async Task<Stream> CreateReport(ItemShippingOrderModel model, IList<ItemShippingOrderItemModel> items, long? saleOrderId = default, bool printByDeposit = false)
    {
        var mapModel = _itemShippingOrderMapper.MapDto(model);
        var mapItems = items.Select(_itemShippingOrderMapper.MapItemDto).ToList();

        var report = new ItemShippingReportRequestModel
        {
            Model = mapModel,
            Items = mapItems,
            TimeZoneOffset = TimeZoneHelper.UtcOffset,
            SaleOrderId = saleOrderId,
            PrintByDeposit = printByDeposit
        };

        return await _httpClient.PostStream(nameof(CreateReport), report);
    }
}
