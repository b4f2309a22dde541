/*
 * Requests item-receipt printouts and print data from a remote reports API. The constructor sets
 * the client's root segments to "Reports" and "ItemReceiptReports". Methods that take domain
 * models first map them to DTOs with the two mappers, then wrap them in a request together with
 * the local UTC offset. Id-based and label methods send ids or ready-made DTOs instead. Document
 * and Excel methods return the response as a Stream, and data-source methods return typed rows
 * from the client.
 */
using OMS.Core.Base;
using OMS.Domain.Models.ItemReceipt;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.ItemReceipt.Filters;
using OMS.Models.Shared.ItemReceipt.LabelInfo;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.ItemReceipt;
using OMS.Reports.DataSources.ItemReceiptReport;
using OMS.Reports.DataSources.Label.ItemReceipt;
using OMS.Reports.DataSources.Label.ItemReceipt.Case;
using OMS.Reports.DataSources.Label.ShipOrder;
using OMS.Remote.Mappers;
using OMS.Shared.Common.Helpers;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Orders.ItemReceipt;

public class ItemReceiptReportService
{
    private readonly ItemReceiptItemMapper _itemReceiptItemMapper;
    private readonly ItemReceiptMapper _itemReceiptMapper;
    private readonly HttpApiClient _httpClient;

    public ItemReceiptReportService(ItemReceiptItemMapper itemReceiptItemMapper,
        ItemReceiptMapper itemReceiptMapper,
        HttpApiClient httpClient)
    {
        _itemReceiptItemMapper = itemReceiptItemMapper;
        _itemReceiptMapper = itemReceiptMapper;
        _httpClient = httpClient;
        // The segments are set on the injected client instance, so every call in this class is
        // made with them already in place.
        _httpClient.SetRootSegments("Reports", "ItemReceiptReports");
    }

    public async Task<Stream> CreateSimpleReport(ItemReceiptModel model, IList<ItemReceiptItemModel> items)
    {
        // The header is mapped with MapToDto and each line with the item mapper's Map, in input
        // order. ToList builds the item list before the request is sent, so an empty items list
        // yields a request with no lines.
        var mapModel = _itemReceiptMapper.MapToDto(model);
        var mapItems = items.Select(_itemReceiptItemMapper.Map).ToList();

        var report = new ReportRequestModel<ItemReceiptDto, ItemReceiptItemDto>
        {
            Model = mapModel,
            Items = mapItems,
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        };

        return await _httpClient.PostStream(nameof(CreateSimpleReport), report);
    }

    /// <summary>
    /// This builds the same request as CreateSimpleReport, and only the action name passed to the
    /// client differs.
    /// </summary>
    public async Task<Stream> CreateReport(ItemReceiptModel model, IList<ItemReceiptItemModel> items)
    {
        var mapModel = _itemReceiptMapper.MapToDto(model);
        var mapItems = items.Select(_itemReceiptItemMapper.Map).ToList();

        var report = new ReportRequestModel<ItemReceiptDto, ItemReceiptItemDto>
        {
            Model = mapModel,
            Items = mapItems,
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        };

        return await _httpClient.PostStream(nameof(CreateReport), report);
    }

    public async Task<Stream> CreateReport(IList<long> ids)
    {
        var request = new ReportRequestByIdsModel
        {
            Ids = ids,
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        };

        // This overload cannot use nameof(CreateReport), because that would give the same action
        // name as the model-based overload, so it passes the explicit "CreateReportByIds".
        return await _httpClient.PostStream("CreateReportByIds", request);
    }

    /// <summary>
    /// Unlike the other model methods, this one takes DTOs that are already mapped, sends them as
    /// given, and returns a single row.
    /// </summary>
    public async Task<ItemReceiptDataSourceRow> CreateDataSource(ItemReceiptDto model,
        IList<ItemReceiptItemDto> items)
    {
        var report = new ReportRequestModel<ItemReceiptDto, ItemReceiptItemDto>
        {
            Model = model,
            Items = items,
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        };

        return await _httpClient.Post<ReportRequestModel<ItemReceiptDto, ItemReceiptItemDto>, ItemReceiptDataSourceRow>(nameof(CreateDataSource), report);
    }

    public async Task<IList<ItemReceiptDataSourceRow>> CreateDataSources(IList<long> ids)
    {
        var request = new ReportRequestByIdsModel
        {
            Ids = ids,
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        };

        // The action name is a fixed literal, not nameof, so renaming this method leaves the
        // request unchanged.
        return (await _httpClient.PostList<ReportRequestByIdsModel, ItemReceiptDataSourceRow>("CreateDataSourceByIds", request)).List.ToList();
    }

    public async Task<IList<ItemReceiptLabelDataSourceRow>> CreateItemReceiptLabelDataSources(ItemReceiptModel model, IList<ItemReceiptItemModel> items)
    {
        var mapModel = _itemReceiptMapper.MapToDto(model);
        var mapItems = items.Select(_itemReceiptItemMapper.Map).ToList();

        var report = new ReportRequestModel<ItemReceiptDto, ItemReceiptItemDto>
        {
            Model = mapModel,
            Items = mapItems,
            TimeZoneOffset = TimeZoneHelper.UtcOffset
        };

        return (await _httpClient.PostList< ReportRequestModel<ItemReceiptDto, ItemReceiptItemDto>, ItemReceiptLabelDataSourceRow>(nameof(CreateItemReceiptLabelDataSources), report)).List.ToList();
    }

    /// <summary>
    /// Only the lines are mapped, since packing items are already DTOs. This request carries no
    /// header and no time zone offset, and printCasesInBoxes is passed through as given.
    /// </summary>
    public async Task<IList<ItemReceiptCaseDataSource>> CreateItemReceiptCaseLabelsDataSources(IList<ItemReceiptItemModel> items, IList<ItemReceiptPackingItemDto> packingItems, bool printCasesInBoxes)
    {
        var mapItems = items.Select(_itemReceiptItemMapper.Map).ToList();

        var report = new BuildItemReceiptCaseLabelsModel
        {
            ItemReceiptItems = mapItems,
            PackingItems = packingItems,
            PrintCasesInBoxes = printCasesInBoxes
        };

        return (await _httpClient.PostList<BuildItemReceiptCaseLabelsModel, ItemReceiptCaseDataSource>(nameof(CreateItemReceiptCaseLabelsDataSources), report)).List.ToList();
    }

    public async Task<IList<ShipOrderCaseDataSource>> CreateItemReceiptShipOrderCaseLabelDataSources(IList<ItemReceiptShipOrderCaseLabelPrintInfo> items)
    {
        // The caller's list is sent as the request body without wrapping or mapping.
        return (await _httpClient.PostList<IList<ItemReceiptShipOrderCaseLabelPrintInfo>, ShipOrderCaseDataSource>(nameof(CreateItemReceiptShipOrderCaseLabelDataSources), items)).List.ToList();
    }

    public async Task<IList<ItemReceiptLabelDataSourceRow>> CreateItemReceiptLabelByInfoDataSources(IList<ItemReceiptRelatedOrdersPrintInfo> items)
    {
        return (await _httpClient.PostList<IList<ItemReceiptRelatedOrdersPrintInfo>, ItemReceiptLabelDataSourceRow>(nameof(CreateItemReceiptLabelByInfoDataSources), items)).List.ToList();
    }

    public async Task<IList<ItemReceiptCartonLabelDataSourceRow>> CreateItemReceiptCartonLabelDataSources(ItemReceiptCartonLabelDto model)
    {
        return (await _httpClient.PostList<ItemReceiptCartonLabelDto, ItemReceiptCartonLabelDataSourceRow>(nameof(CreateItemReceiptCartonLabelDataSources), model)).List.ToList();
    }

    /// <summary>
    /// The Excel builders send their input directly, either the contract array or the filter, and
    /// return the response as a Stream.
    /// </summary>
    public async Task<Stream> BuildItemReceiptExcelReport(ItemReceiptItemContract[] itemsList)
    {
        return await _httpClient.PostStream(nameof(BuildItemReceiptExcelReport), itemsList);
    }

    public async Task<Stream> BuildItemReceiptListExcelReport(ItemReceiptReportFilter filter)
    {
        return await _httpClient.PostStream(nameof(BuildItemReceiptListExcelReport), filter);
    }

    public async Task<Stream> BuildItemReceiptBarcodesExcelReport(ItemReceiptReportFilter filter)
    {
        return await _httpClient.PostStream(nameof(BuildItemReceiptBarcodesExcelReport), filter);
    }

    public async Task<Stream> BuildItemReceiptBarcodesExcelReportById(long id)
    {
        // The single id is wrapped in an IdModel rather than sent bare.
        return await _httpClient.PostStream(nameof(BuildItemReceiptBarcodesExcelReportById), new IdModel(id));
    }
}
