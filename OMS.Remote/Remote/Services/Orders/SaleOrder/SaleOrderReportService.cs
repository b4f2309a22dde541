/*
 * Client-side gateway to the server's sale order report endpoints. Each public method packs its
 * arguments into a request model and posts it through the injected HTTP client, getting back a
 * rendered report stream, a single data source row or a list of rows. Methods that take full
 * domain models first turn the order, its items, profit-and-loss data and payment into DTOs with
 * the injected mappers. The by-ids variants map nothing and send only identifiers and flags. The
 * constructor sets the client's root route segments once, so every later call names only its final
 * endpoint.
 */
namespace OMS.Remote.Services.Orders.SaleOrder;

public class SaleOrderReportService
{
    /// <summary>
    /// Every method sends its request through this client, after the constructor has set its root
    /// segments.
    /// </summary>
    private readonly OMS.Core.Base.HttpApiClient _httpClient;
    /// <summary>
    /// Maps the domain order to its DTO through MapToDto, and maps the profit-and-loss model
    /// through Map, whose result the report methods test for null.
    /// </summary>
    private readonly OMS.Remote.Mappers.SaleOrder.SaleOrderMapper _saleOrderMapper;
    /// <summary>
    /// Used through Map for the order item lists placed in requests, and through MapToDto for the
    /// profit-and-loss item lines.
    /// </summary>
    private readonly OMS.Remote.Mappers.SaleOrder.SaleOrderItemMapper _saleOrderItemMapper;

    /// <summary>
    /// Turns receive-payment models into the payment DTO attached to receipt data source requests.
    /// </summary>
    private readonly OMS.Remote.Mappers.PaymentMapper _paymentMapper;
    private readonly OMS.Core.Base.Offline.IOfflineManager _offlineManager;

    public SaleOrderReportService(
        OMS.Remote.Mappers.SaleOrder.SaleOrderMapper saleOrderMapper,
        OMS.Remote.Mappers.SaleOrder.SaleOrderItemMapper saleOrderItemMapper,
        OMS.Remote.Mappers.PaymentMapper paymentMapper,
        OMS.Core.Base.HttpApiClient httpClient,
        OMS.Core.Base.Offline.IOfflineManager offlineManager)
    {
        _saleOrderMapper = saleOrderMapper;
        _saleOrderItemMapper = saleOrderItemMapper;
        _paymentMapper = paymentMapper;
        _offlineManager = offlineManager;

        _httpClient = httpClient;
        // Sets the route prefix on the injected client instance itself. Endpoint names such as
        // CreateOrderReport below are given without these segments, so they depend on this call
        // having run.
        _httpClient.SetRootSegments("Reports", "SaleOrderReports");
    }

    /// <summary>
    /// Create a TinyLabelReport into PDF or Name label for sale order.
    /// </summary>
    public async Task<Stream> CreateTinyLabelReport(string barcode, string number, DateTime? salesOrderDate, long? customerId, OMS.Shared.Common.Models.OrderDateModel shipmentDate)
        => await _httpClient.PostStream("CreateTinyLabelReport",
            new OMS.Models.Shared.Reports.SaleOrder.SaleOrderTinyLabelReportRequestModel
            {
                CustomerId = customerId,
                Number = number,
                Barcode = barcode,
                SalesOrderDate = salesOrderDate,
                ShipmentDate = shipmentDate,
            });

    /// <summary>
    /// Create a TinyLabelReport data source for sale order.
    /// </summary>
    public async Task<OMS.Reports.DataSources.Label.TinyLabel.TinyLabelDataSource> CreateTinyLabelReportDataSource(OMS.Models.Shared.Reports.SaleOrder.SaleOrderTinyLabelReportRequestModel model)
        => await _httpClient.Post<OMS.Models.Shared.Reports.SaleOrder.SaleOrderTinyLabelReportRequestModel, OMS.Reports.DataSources.Label.TinyLabel.TinyLabelDataSource>("CreateTinyLabelReportDataSource", model);

    /// <summary>
    /// Create a Sale Order Report into PDF.
    /// </summary>
    public async Task<Stream> CreateOrderReport(OMS.Domain.Models.SaleOrders.SaleOrderModel model, IList<OMS.Domain.Models.SaleOrders.SaleOrderItemModel> items, OMS.Domain.Models.SaleOrders.Cost.SaleOrderProfitAndLossModel saleOrderProfitAndLoss, bool printCurrency, bool combineToInvoice)
    {
        // The order DTO becomes the request's Model. The items and the profit-and-loss data are
        // mapped separately below.
        var dto = _saleOrderMapper.MapToDto(model);
        var profitAndLossDto = _saleOrderMapper.Map(saleOrderProfitAndLoss);
        // Profit-and-loss item lines are mapped only when the mapper returned an object. When it
        // returns null, the request carries a null SaleOrderProfitAndLossModel and no item lines.
        if (profitAndLossDto is not null)
        {
            profitAndLossDto.ProfitAndLossItems = _saleOrderItemMapper.MapToDto(saleOrderProfitAndLoss.Items);
        }

        // Items takes the mapper's Map result as returned, whereas CreateOrderDataSource copies
        // the same mapping into a list with ToList. TimeZoneOffset is read from TimeZoneHelper at
        // call time, so each request carries the caller's current UTC offset.
        var request = new OMS.Models.Shared.Reports.SaleOrder.SaleOrderReportRequestModel
        {
            Model = dto,
            Items = _saleOrderItemMapper.Map(items),
            PrintCurrency = printCurrency,
            SaleOrderProfitAndLossModel = profitAndLossDto,
            TimeZoneOffset = OMS.Shared.Common.Helpers.TimeZoneHelper.UtcOffset,
            CombineToInvoice = combineToInvoice
        };

        // The returned stream is not disposed here, so the caller owns it and must dispose it.
        return await _httpClient.PostStream("CreateOrderReport", request);
    }

    /// <summary>
    /// Create a Sale Order Report into PDF by ids.
    /// </summary>
    public async Task<Stream> CreateOrderReport(IList<long> ids, bool printCurrency, bool showItemCost, bool isPOsDraft = false)
    {
        // No order data is mapped in this overload. The request holds only the ids and display
        // flags, and isPOsDraft is false when the caller omits it; its value goes into IsPosDraft.
        var request = new OMS.Models.Shared.Reports.SaleOrder.SaleOrderReportRequestByIdsModel
        {
            Ids = ids,
            PrintCurrency = printCurrency,
            ShowItemCost = showItemCost,
            TimeZoneOffset = OMS.Shared.Common.Helpers.TimeZoneHelper.UtcOffset,
            IsPosDraft = isPOsDraft
        };

        // Posts to CreateOrderReportByIds, a different endpoint from the one the model-based
        // overload uses, though both return a report stream.
        return await _httpClient.PostStream("CreateOrderReportByIds", request);
    }

    /// <summary>
    /// Create a Sale Order Report data source.
    /// </summary>
    public async Task<OMS.Reports.DataSources.SaleOrderDataSourceRow> CreateOrderDataSource(OMS.Domain.Models.SaleOrders.SaleOrderModel model, IList<OMS.Domain.Models.SaleOrders.SaleOrderItemModel> items, OMS.Domain.Models.SaleOrders.Cost.SaleOrderProfitAndLossModel saleOrderProfitAndLoss, bool printCurrency, bool combineToInvoice)
    {
        // Builds the same request as the model-based CreateOrderReport, but asks for a data source
        // row instead of a rendered stream.
        var dto = _saleOrderMapper.MapToDto(model);
        var profitAndLossDto = _saleOrderMapper.Map(saleOrderProfitAndLoss);
        if (profitAndLossDto is not null)
        {
            profitAndLossDto.ProfitAndLossItems = _saleOrderItemMapper.MapToDto(saleOrderProfitAndLoss.Items);
        }

        // Unlike the stream variant, Items is copied into a List with ToList here.
        var request = new OMS.Models.Shared.Reports.SaleOrder.SaleOrderReportRequestModel
        {
            Model = dto,
            Items = _saleOrderItemMapper.Map(items).ToList(),
            PrintCurrency = printCurrency,
            SaleOrderProfitAndLossModel = profitAndLossDto,
            TimeZoneOffset = OMS.Shared.Common.Helpers.TimeZoneHelper.UtcOffset,
            CombineToInvoice = combineToInvoice
        };

        // Post deserializes the response as a single SaleOrderDataSourceRow.
        return await _httpClient.Post<OMS.Models.Shared.Reports.SaleOrder.SaleOrderReportRequestModel, OMS.Reports.DataSources.SaleOrderDataSourceRow>("CreateOrderDataSource", request);
    }

    /// <summary>
    /// Create a Sale Order Report data sources by ids.
    /// </summary>
    public async Task<IList<OMS.Reports.DataSources.SaleOrderDataSourceRow>> CreateOrderDataSources(IList<long> ids, bool printCurrency, bool showItemCost, bool isPosDraft)
    {
        // This request has the same shape as the by-ids stream overload, but isPosDraft has no
        // default here, so callers must always pass it.
        var request = new OMS.Models.Shared.Reports.SaleOrder.SaleOrderReportRequestByIdsModel
        {
            Ids = ids,
            PrintCurrency = printCurrency,
            ShowItemCost = showItemCost,
            TimeZoneOffset = OMS.Shared.Common.Helpers.TimeZoneHelper.UtcOffset,
            IsPosDraft = isPosDraft
        };

        // PostList returns a wrapper, and its List is copied with ToList into a new list, which
        // the method returns as IList.
        return (await _httpClient.PostList<OMS.Models.Shared.Reports.SaleOrder.SaleOrderReportRequestByIdsModel, OMS.Reports.DataSources.SaleOrderDataSourceRow>("CreateOrderDataSourceByIds", request)).List.ToList();
    }

    /// <summary>
    /// Create a Sale Order Receipt Report into PDF.
    /// </summary>
    public async Task<Stream> CreateOrderReceiptReport(OMS.Domain.Models.SaleOrders.SaleOrderModel model, IList<OMS.Domain.Models.SaleOrders.SaleOrderItemModel> items)
    {
        // Only the order and its items are mapped. Unlike CreateOrderReceiptDataSource, no payment
        // is attached to the DTO here.
        var dto = _saleOrderMapper.MapToDto(model);

        // IsPos and ReceiptSize are not set here, so they keep the request model's defaults.
        var request = new OMS.Models.Shared.Reports.SaleOrder.SaleOrderReceiptReportRequestModel
        {
            Model = dto,
            Items = _saleOrderItemMapper.Map(items),
            TimeZoneOffset = OMS.Shared.Common.Helpers.TimeZoneHelper.UtcOffset
        };

        return await _httpClient.PostStream("CreateOrderReceiptReport", request);
    }

    /// <summary>
    /// Create a Sale Order Receipt Report into PDF.
    /// </summary>
    public async Task<Stream> CreateOrderReceiptReportByIds(IList<long> ids, bool printCurrency, OMS.Models.Shared.Enums.LabelSize.PaymentReceiptSize? receiptSize)
    {
        // Uses the general ReportRequestByIdsModel rather than a sale-order-specific one.
        // receiptSize may be null and is forwarded unchanged.
        var request = new OMS.Models.Shared.Reports.ReportRequestByIdsModel
        {
            Ids = ids,
            PrintCurrency = printCurrency,
            TimeZoneOffset = OMS.Shared.Common.Helpers.TimeZoneHelper.UtcOffset,
            ReceiptSize = receiptSize
        };

        return await _httpClient.PostStream("CreateOrderReceiptReportByIds", request);
    }

    /// <summary>
    /// Create a Sale Order Receipt report data source.
    /// </summary>
    public async Task<OMS.Reports.DataSources.SaleOrderReport.SaleOrderReceiptDataSourceRow> CreateOrderReceiptDataSource(OMS.Domain.Models.SaleOrders.SaleOrderModel model, IList<OMS.Domain.Models.SaleOrders.SaleOrderItemModel> items, bool isPos = false, OMS.Models.Shared.Enums.LabelSize.PaymentReceiptSize? receiptSize = null)
    {
        var dto = _saleOrderMapper.MapToDto(model);
        // The payment is mapped from the order's own ReceivePayment and assigned after MapToDto,
        // so it replaces any Payment value that mapping left on the DTO.
        dto.Payment = _paymentMapper.MapToDto(model.ReceivePayment);

        // isPos is false and receiptSize is null when the caller omits them, and both are passed
        // straight into the request.
        var request = new OMS.Models.Shared.Reports.SaleOrder.SaleOrderReceiptReportRequestModel
        {
            Model = dto,
            Items = _saleOrderItemMapper.Map(items).ToList(),
            TimeZoneOffset = OMS.Shared.Common.Helpers.TimeZoneHelper.UtcOffset,
            IsPos = isPos,
            ReceiptSize = receiptSize,
        };

        return await _httpClient.Post<OMS.Models.Shared.Reports.SaleOrder.SaleOrderReceiptReportRequestModel, OMS.Reports.DataSources.SaleOrderReport.SaleOrderReceiptDataSourceRow>("CreateOrderReceiptDataSource", request);
    }

    /// <summary>
    /// Create a Sale Order Receipt report data source.
    /// </summary>
    public async Task<IList<OMS.Reports.DataSources.SaleOrderReport.SaleOrderReceiptDataSourceRow>> CreateOrderReceiptDataSourceByIds(IList<long> ids, OMS.Domain.Models.Payment.ReceivePaymentModel payment, bool isPos = false)
    {
        // A single payment DTO, mapped from the payment argument, is sent for the whole set of ids
        // rather than one per order.
        var request = new OMS.Models.Shared.Reports.SaleOrder.SaleOrderReceiptReportRequestByIdsModel
        {
            Ids = ids,
            TimeZoneOffset = OMS.Shared.Common.Helpers.TimeZoneHelper.UtcOffset,
            Payment = _paymentMapper.MapToDto(payment),
            IsPos = isPos
        };

        // As in CreateOrderDataSources, the wrapper's List is copied into a new list before it is
        // returned.
        return (await _httpClient.PostList<OMS.Models.Shared.Reports.SaleOrder.SaleOrderReceiptReportRequestByIdsModel, OMS.Reports.DataSources.SaleOrderReport.SaleOrderReceiptDataSourceRow>("CreateOrderReceiptDataSourceByIds", request)).List.ToList();
    }

    /// <summary>
    /// Create a Sale Order List Excel Report
    /// </summary>
    public async Task<Stream> CreateSaleOrderListExcelReport(OMS.Models.Shared.SaleOrder.Filters.SaleOrderReportFilter filter)
        => await _httpClient.PostStream("CreateSaleOrderListExcelReport", filter);

    /// <summary>
    /// Create a Order Barcodes Excel Report
    /// </summary>
    public async Task<Stream> BuildSaleOrderBarcodesExcelReport(OMS.Models.Shared.SaleOrder.Filters.SaleOrderReportFilter filter)
            => await _httpClient.PostStream("BuildSaleOrderBarcodesExcelReport", filter);

    /// <summary>
    /// Create a Order Barcodes Excel Report
    /// </summary>
    public async Task<Stream> BuildSaleOrderBarcodesExcelReportById(long id)
        => await _httpClient.PostStream("BuildSaleOrderBarcodesExcelReportById", new OMS.Models.Shared.Base.IdModel(id));

    /// <summary>
    /// Get the last processed SaleOrderReceiptDataSourceRow
    /// </summary>
    public async Task<OMS.Reports.DataSources.SaleOrderReport.SaleOrderReceiptDataSourceRow> GetLastProcessedSaleOrderReceiptDataSource()
        => await _httpClient.Get<OMS.Reports.DataSources.SaleOrderReport.SaleOrderReceiptDataSourceRow>("GetLastProcessedSaleOrderReceiptDataSource");


    /// <summary>
    /// Create a Sale Order Shipped By Quantity List Excel Report
    /// </summary>
    public async Task<Stream> CreateSaleOrderShpByQtyListExcelReport(OMS.Models.Shared.BuildExcelTemplateWithItemsBaseModel<OMS.Models.Shared.Filter.SaleOrderFilter> model)
        => await _httpClient.PostStream("CreateSaleOrderShpByQtyListExcelReport", model);
}
