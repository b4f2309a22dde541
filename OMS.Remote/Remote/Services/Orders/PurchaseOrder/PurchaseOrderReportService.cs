/*
 * Sends purchase order data to a remote reporting API and returns the results, either report files
 * as streams or data-source rows. Methods that take a loaded order map the model, its items and
 * its expenses to DTOs. They attach the expenses to the order DTO and wrap everything with the
 * print-currency flag and the local UTC offset. The by-id and filter methods send only identifiers
 * or filters. The constructor sets the client's root segments. Each method names its endpoint with
 * a string, mostly through nameof, so renaming a method changes the endpoint it calls.
 */
using Flurl;
using OMS.Core.Base;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Reports;
using OMS.Reports.DataSources;
using OMS.Remote.Mappers.PurchaseOrder;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Helpers;

namespace OMS.Remote.Services.Orders.PurchaseOrder;

public class PurchaseOrderReportService
{
    private readonly HttpApiClient _httpClient;

    private readonly PurchaseOrderMapper _purchaseOrderMapper;
    private readonly PurchaseOrderItemMapper _purchaseOrderItemMapper;

    public PurchaseOrderReportService(PurchaseOrderMapper purchaseOrderMapper,
        PurchaseOrderItemMapper purchaseOrderItemMapper, HttpApiClient httpClient)
    {
        _purchaseOrderMapper = purchaseOrderMapper;
        _purchaseOrderItemMapper = purchaseOrderItemMapper;
        _httpClient = httpClient;

        // The root segments are set on the injected client here, once, before any request method
        // can run on this instance.
        _httpClient.SetRootSegments("Reports", "PurchaseOrderReports");
    }

    /// <summary>
    /// Sends the order as the caller holds it, together with its items and expenses, rather than
    /// asking the server to load it by id.
    /// </summary>
    public async Task<Stream?> CreateReport(
        PurchaseOrderModel model,
        IList<PurchaseOrderItemShortModel> items,
        IList<PurchaseOrderExpenseModel> expenses,
        bool printCurrency)
    {
        var modelDto = _purchaseOrderMapper.MapToDto(model);
        var itemDtos = items.Select(_purchaseOrderItemMapper.MapToDto).ToList();
        // Expenses go through the item mapper's overload for expense models, and they travel
        // inside the order DTO, not in Items.
        var expenseDto = expenses.Select(_purchaseOrderItemMapper.MapToDto).ToList();

        modelDto.PurchaseOrderExpenses = expenseDto;

        // nameof makes the endpoint name CreateReport. The by-ids overload below shares that
        // method name, so it has to pass an explicit string instead.
        return await _httpClient.PostStream(nameof(CreateReport),
            new ReportRequestModel<PurchaseOrderDto, PurchaseOrderItemDto>()
            {
                Model = modelDto,
                Items = itemDtos,
                PrintCurrency = printCurrency,
                TimeZoneOffset = TimeZoneHelper.UtcOffset,
            });
    }

    /// <summary>
    /// The payload is built exactly as in CreateReport, and only the endpoint name differs.
    /// </summary>
    public async Task<Stream?> CreateSimpleReport(
        PurchaseOrderModel model,
        IList<PurchaseOrderItemShortModel> items,
        IList<PurchaseOrderExpenseModel> expenses,
        bool printCurrency)
    {
        var modelDto = _purchaseOrderMapper.MapToDto(model);
        var itemDtos = items.Select(_purchaseOrderItemMapper.MapToDto).ToList();
        var expenseDto = expenses.Select(_purchaseOrderItemMapper.MapToDto).ToList();

        modelDto.PurchaseOrderExpenses = expenseDto;

        return await _httpClient.PostStream(nameof(CreateSimpleReport),
            new ReportRequestModel<PurchaseOrderDto, PurchaseOrderItemDto>()
            {
                Model = modelDto,
                Items = itemDtos,
                PrintCurrency = printCurrency,
                TimeZoneOffset = TimeZoneHelper.UtcOffset,
            });
    }

    /// <summary>
    /// Only the ids, the flag and the UTC offset are sent, so the order data comes from the server
    /// side.
    /// </summary>
    public async Task<Stream?> CreateReport(
        IList<long> ids,
        bool printCurrency)
    {
        return await _httpClient.PostStream("CreateReportByIds",
            new ReportRequestByIdsModel()
            {
                Ids = ids,
                PrintCurrency = printCurrency,
                TimeZoneOffset = TimeZoneHelper.UtcOffset,
            });
    }

    /// <summary>
    /// Returns a single data-source row instead of a rendered file, built from the same payload as
    /// CreateReport.
    /// </summary>
    public async Task<PurchaseOrderDataSourceRow> CreateDataSource(
        PurchaseOrderModel model,
        IList<PurchaseOrderItemShortModel> items,
        IList<PurchaseOrderExpenseModel> expenses,
        bool printCurrency)
    {
        var modelDto = _purchaseOrderMapper.MapToDto(model);
        var itemDtos = items.Select(_purchaseOrderItemMapper.MapToDto).ToList();
        var expenseDto = expenses.Select(_purchaseOrderItemMapper.MapToDto).ToList();

        modelDto.PurchaseOrderExpenses = expenseDto;

        var models = new ReportRequestModel<PurchaseOrderDto, PurchaseOrderItemDto>()
        {
            Model = modelDto,
            Items = itemDtos,
            PrintCurrency = printCurrency,
            TimeZoneOffset = TimeZoneHelper.UtcOffset,
        };

        // The generic Post deserializes the response into one PurchaseOrderDataSourceRow rather
        // than a stream.
        var row = await _httpClient.Post<ReportRequestModel<PurchaseOrderDto, PurchaseOrderItemDto>,
            PurchaseOrderDataSourceRow>(nameof(CreateDataSource), models);

        return row;
    }

    /// <summary>
    /// printCurrency defaults to false here, while the other methods require callers to pass it.
    /// </summary>
    public async Task<IList<PurchaseOrderDataSourceRow>> CreateDataSources(IList<long> ids, bool printCurrency = false)
    {
        var models = new ReportRequestByIdsModel()
        {
            Ids = ids,
            PrintCurrency = printCurrency,
            TimeZoneOffset = TimeZoneHelper.UtcOffset,
        };

        var rows = await _httpClient.PostList<ReportRequestByIdsModel, PurchaseOrderDataSourceRow>(
            "CreateDataSourceByIds", models);

        // Copies the client's list into a new List before returning it.
        return rows.List.ToList();
    }

    /// <summary>
    /// No expenses are attached and PrintCurrency is not set, so it keeps the request model's
    /// default value.
    /// </summary>
    public async Task<Stream?> Create3PlExcelReport(
        PurchaseOrderModel model,
        IList<PurchaseOrderItemShortModel> items)
    {
        var modelDto = _purchaseOrderMapper.MapToDto(model);
        var itemDtos = items.Select(_purchaseOrderItemMapper.MapToDto).ToList();

        return await _httpClient.PostStream(nameof(Create3PlExcelReport),
            new ReportRequestModel<PurchaseOrderDto, PurchaseOrderItemDto>()
            {
                Model = modelDto,
                Items = itemDtos,
                TimeZoneOffset = TimeZoneHelper.UtcOffset,
            });
    }

    /// <summary>
    /// Returns an Excel report based on the provided filter.
    /// </summary>
    public async Task<Stream?> BuildPurchaseOrdersExcelReport(PurchaseOrderReportFilter filter)
    {
        // The filter object itself is the request body, with no UTC offset added.
        return await _httpClient.PostStream(nameof(BuildPurchaseOrdersExcelReport), filter);
    }

    public async Task<Stream?> BuildPurchaseOrderBarcodesExcelReport(PurchaseOrderReportFilter filter)
    {
        return await _httpClient.PostStream(nameof(BuildPurchaseOrderBarcodesExcelReport), filter);
    }

    public async Task<Stream?> BuildPurchaseOrderBarcodesExcelReportById(long id)
    {
        // Wraps the single id in IdModel and sends it as the request body.
        return await _httpClient.PostStream(nameof(BuildPurchaseOrderBarcodesExcelReportById), new IdModel(id));
    }
}
