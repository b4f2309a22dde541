/*
 * Turns ship order report and label requests into HTTP posts against the report API. Each call
 * returns either a rendered document stream or deserialized data source rows. Every method wraps
 * its inputs in a request model, an anonymous object or the raw filter, then posts it through the
 * one HttpApiClient whose root segments the constructor sets. Model-based methods first run the
 * ship order, its items and its packing items through ShipOrderMapper to get DTOs; id-based
 * methods send only ids and flags. Most endpoint names come from nameof on the calling method, so
 * renaming a method changes the route it calls.
 */
using OMS.Core.Base;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.Pallet;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.Pallet;
using OMS.Models.Shared.Reports.ShipOrder;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.Base;
using OMS.Reports.DataSources;
using OMS.Reports.DataSources.BillOfLadingReport;
using OMS.Reports.DataSources.Label;
using OMS.Reports.DataSources.Label.PelvevexLabel;
using OMS.Reports.DataSources.Label.ShipOrder.Carton;
using OMS.Reports.DataSources.Label.ShipOrder.Pallet;
using OMS.Reports.DataSources.Label.SoPoAddressLabel;
using OMS.Reports.DataSources.ShippingSchedule.AwaitingPOs;
using OMS.Reports.DataSources.ShippingSchedule.GroupedByZone;
using OMS.Shared.Common.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using OMS.Models.Schedule.Common;
using OMS.Reports.DataSources.ShipOrderReport;
using OMS.Reports.DataSources.ShipOrderReport.LtlIntegration;
using OMS.Remote.Mappers;
using OMS.Reports.DataSources.Label.SsccLabel;

namespace OMS.Remote.Services.Orders.ShipOrder
{
    /// <summary>
    /// Keeps no state of its own besides the mapper and the client. Methods can be called in any
    /// order, but all of them depend on the root segments applied to the client in the constructor.
    /// </summary>
    public class ShipOrderReportService
    {
        private readonly ShipOrderMapper _shipOrderMapper;
        /// <summary>
        /// The constructor sets this client's root segments, and every request in this class is
        /// resolved relative to them.
        /// </summary>
        private readonly HttpApiClient _httpClient;

        public ShipOrderReportService(ShipOrderMapper shipOrderMapper,
            HttpApiClient httpClient)
        {
            _shipOrderMapper = shipOrderMapper;
            _httpClient = httpClient;
            // Runs once on the injected instance before any request. A call such as
            // CreatePalletLabelsReport therefore targets that endpoint name under the Reports and
            // ShipOrderReports segments, not under the client's default root.
            _httpClient.SetRootSegments("Reports", "ShipOrderReports");
        }

        public async Task<Stream> CreateSoPoAddressLabelReport(IList<long> ids)
        {
            var data = new IdsModel { Ids = ids };
            // The server renders the document and the stream is returned as is. It is not disposed
            // here, so closing it is left to the caller.
            return await _httpClient.PostStream(nameof(CreateSoPoAddressLabelReport), data, false);
        }

        public async Task<IList<ShipOrderPalletDataSource>> LoadShipOrderPalletDataSources(IList<long> ids)
        {
            var data = new IdsModel { Ids = ids };
            // The response wraps its rows in a List property. ToList copies them into a new list,
            // so the caller gets an IList it can change without touching the response object.
            var response = await _httpClient.PostList<IdsModel, ShipOrderPalletDataSource>(nameof(LoadShipOrderPalletDataSources), data, false);
            return response.List.ToList();
        }

        public async Task<IList<PalletAddressLabelDataSourceRow>> LoadPalletAddressDataSourcesByShipOrders(IList<long> ids)
        {
            var data = new IdsModel { Ids = ids };
            // Same id payload as LoadShipOrderPalletDataSources, but this endpoint returns address
            // label rows instead of pallet data sources.
            var response = await _httpClient.PostList<IdsModel, PalletAddressLabelDataSourceRow>(nameof(LoadPalletAddressDataSourcesByShipOrders), data, false);
            return response.List.ToList();
        }

        public async Task<IList<PalletAddressLabelDataSourceRow>> LoadLocationTagPalletLabelDataSources(BuildLocationTagPalletLabelsModel model)
        {
            // The whole BuildLocationTagPalletLabelsModel goes out as the body unchanged. No
            // mapping or id wrapping happens here.
            var response = await _httpClient.PostList<BuildLocationTagPalletLabelsModel, PalletAddressLabelDataSourceRow>(nameof(LoadLocationTagPalletLabelDataSources), model, false);
            return response.List.ToList();
        }

        public async Task<bool> MarkPalletsAsPrinted(IList<long> shipOrderIds)
        {
            var data = new IdsModel { Ids = shipOrderIds };
            // Returns the bool the server sends back. Nothing in this class records which pallets
            // were printed, so any printed state lives on the server.
            return await _httpClient.Post<IdsModel, bool>(nameof(MarkPalletsAsPrinted), data, false);
        }
        public async Task<IList<PalletAddressLabelDataSourceRow>> LoadNotPrintedPalletDataSources(IList<long> ids)
        {
            var data = new IdsModel { Ids = ids };
            // Same IdsModel body and row type as LoadPalletAddressDataSourcesByShipOrders, but
            // sent to its own endpoint.
            var response = await _httpClient.PostList<IdsModel, PalletAddressLabelDataSourceRow>(nameof(LoadNotPrintedPalletDataSources), data, false);
            return response.List.ToList();
        }
        public async Task<AddressLabelsPrintCountDto> LoadAddressLabelsPrintCount(IList<long> ids)
        {
            // The print counts come back as a single DTO for the whole id list, not one per id.
            return await _httpClient.Post<IdsModel, AddressLabelsPrintCountDto>(nameof(LoadAddressLabelsPrintCount), new IdsModel { Ids = ids }, false);
        }

        /// <summary>
        /// Address label rows of the ship orders' outbound units; numbering continues after the
        /// labels printed already.
        /// </summary>
        public async Task<IList<PalletAddressLabelDataSourceRow>> LoadOutboundAddressDataLabels(IList<long> ids, int printedLabelsCount)
        {
            // The anonymous object takes its property names from the parameter names, so the body
            // carries ids and printedLabelsCount. Renaming either parameter changes the body the
            // server receives.
            var response = await _httpClient.PostList<object, PalletAddressLabelDataSourceRow>(nameof(LoadOutboundAddressDataLabels), new { ids, printedLabelsCount }, false);
            return response.List.ToList();
        }

        public async Task<IList<PalletAddressLabelDataSourceRow>> LoadMasterCaseStoreLabels(long shipOrderId)
        {
            // Sends a single ship order id, wrapped in an anonymous object whose one property is
            // named shipOrderId after the parameter.
            var response = await _httpClient.PostList<object, PalletAddressLabelDataSourceRow>(nameof(LoadMasterCaseStoreLabels), new { shipOrderId }, false);
            return response.List.ToList();
        }

        public async Task<IList<PalletAddressLabelDataSourceRow>> LoadMasterCasePalletLabels(long shipOrderId, IList<long> palletIds, bool skipMasterCaseRows, string printSource)
        {
            // All four arguments pass through unchanged, as properties named after the parameters.
            // Renaming any of them changes the posted body.
            var response = await _httpClient.PostList<object, PalletAddressLabelDataSourceRow>(nameof(LoadMasterCasePalletLabels), new { shipOrderId, palletIds, skipMasterCaseRows, printSource }, false);
            return response.List.ToList();
        }

        public async Task<IList<SoPoAddressLabelDataSource>> LoadSoPoAddressLabelDataSources(IList<long> ids)
        {
            var data = new IdsModel { Ids = ids };
            // Returns the rows behind the SO/PO address labels, on a separate endpoint from
            // CreateSoPoAddressLabelReport, which returns the rendered stream.
            var response = await _httpClient.PostList<IdsModel, SoPoAddressLabelDataSource>(nameof(LoadSoPoAddressLabelDataSources), data, false);
            return response.List.ToList();
        }

        public async Task<Stream> CreatePalletLabelsReport(ShipOrderModel model, IList<ShipOrderPackingItemDto> packingItems)
        {
            // The mapper folds the order model and its packing items into one ShipOrderDto. That
            // DTO is the entire request body.
            var dto = _shipOrderMapper.Map(model, packingItems);
            return await _httpClient.PostStream(nameof(CreatePalletLabelsReport), dto, false);
        }

        public async Task<IList<ShipOrderPalletDataSource>> BuildPalletLabelsDataSources(ShipOrderModel model, IList<ShipOrderPackingItemDto> packingItems)
        {
            var dto = _shipOrderMapper.Map(model, packingItems);
            // Same mapped DTO as CreatePalletLabelsReport, but the server answers with pallet data
            // source rows instead of a rendered file.
            var response = await _httpClient.PostList<ShipOrderDto, ShipOrderPalletDataSource>(nameof(BuildPalletLabelsDataSources), dto, false);
            return response.List.ToList();
        }

        public async Task<Stream> CreateCartonLabelsReport(ShipOrderModel model, IList<ShipOrderItemModel> items, 
            IList<ShipOrderPackingItemDto> packingItems)
        {
            var dto = _shipOrderMapper.Map(model, packingItems);
            // Select uses the mapper's single-item overload as a method group, giving one item DTO
            // per model in the same order. An empty items list gives an empty list.
            var itemsDtos = items.Select(_shipOrderMapper.Map).ToList();
            // Here the items travel inside the order DTO itself. CreateOrderReport differs: it
            // sends them in the request model's separate Items list.
            dto.ShipOrderItems = itemsDtos;
            return await _httpClient.PostStream(nameof(CreateCartonLabelsReport), dto, false);
        }

        public async Task<IList<ShipOrderCartonDataSource>> BuildCartonLabelsDataSources(ShipOrderModel model, IList<ShipOrderItemModel> items,
            IList<ShipOrderPackingItemDto> packingItems)
        {
            var dto = _shipOrderMapper.Map(model, packingItems);
            var itemsDtos = items.Select(_shipOrderMapper.Map).ToList();
            dto.ShipOrderItems = itemsDtos;
            // Same DTO shape as CreateCartonLabelsReport, with items attached to the order, but
            // returns carton data source rows.
            var response = await _httpClient.PostList<ShipOrderDto, ShipOrderCartonDataSource>(nameof(BuildCartonLabelsDataSources), dto, false);
            return response.List.ToList();
        }

        public async Task<IList<SsccLabelDataSourceRow>> BuildSsccLabelsDataSources(ShipOrderModel model, IList<ShipOrderItemModel> items,
            IList<ShipOrderPackingItemDto> packingItems)
        {
            var dto = _shipOrderMapper.Map(model, packingItems);
            var itemsDtos = items.Select(_shipOrderMapper.Map).ToList();
            // Mapping matches the carton label methods; only the endpoint and the SSCC row type
            // differ.
            dto.ShipOrderItems = itemsDtos;
            var response = await _httpClient.PostList<ShipOrderDto, SsccLabelDataSourceRow>(nameof(BuildSsccLabelsDataSources), dto, false);
            return response.List.ToList();
        }

        public async Task<IList<ShipOrderCartonDataSource>> BuildCartonLabelsByPalletDataSources(IList<BulkAssignPalletItemModel> items)
        {
            // The bulk pallet assignment list is the whole body. No ship order DTO is built, so
            // this works without a loaded ShipOrderModel.
            var response = await _httpClient.PostList<IList<BulkAssignPalletItemModel>, ShipOrderCartonDataSource>(nameof(BuildCartonLabelsByPalletDataSources), items, false);
            return response.List.ToList();
        }

        public async Task<IList<SsccLabelDataSourceRow>> BuildSsccLabelsByPalletDataSources(IList<BulkAssignPalletItemModel> items)
        {
            // Same body as BuildCartonLabelsByPalletDataSources, sent to the SSCC endpoint.
            var response = await _httpClient.PostList<IList<BulkAssignPalletItemModel>, SsccLabelDataSourceRow>(nameof(BuildSsccLabelsByPalletDataSources), items, false);
            return response.List.ToList();
        }

        public async Task<Stream> CreateOrderReport(ShipOrderModel model, IList<ShipOrderItemModel> items, 
            IList<ShipOrderPackingItemDto> packingItems, bool printByOrderQty)
        {
            var dto = _shipOrderMapper.Map(model, packingItems);
            var itemsDtos = items.Select(_shipOrderMapper.Map).ToList();
            // TimeZoneOffset carries the value of TimeZoneHelper.UtcOffset at the moment of the
            // call. Items go in their own list, separate from Model.
            var requestModel = new ShipOrderReportRequestModel
            {
                TimeZoneOffset = TimeZoneHelper.UtcOffset,
                Model = dto,
                Items = itemsDtos,
                PrintByOrderQty = printByOrderQty
            };
            return await _httpClient.PostStream(nameof(CreateOrderReport), requestModel, false);
        }

        public async Task<Stream> CreateOrderReportByShipOrderIds(IList<long> ids, bool printByOrderQty, bool printByDeposit = false)
        {
            var requestModel = new ShipOrderReportRequestByIdsModel
            {
                TimeZoneOffset = TimeZoneHelper.UtcOffset,
                PrintByOrderQty = printByOrderQty,
                Ids = ids,
                PrintByDeposit = printByDeposit
            };
            // A literal endpoint name is used because it differs from this method's name, so
            // nameof would not match. The string must stay in step with the server route.
            return await _httpClient.PostStream("CreateOrderReportByIds", requestModel, false);
        }

        public async Task<IList<StampsShipOrderDataSourceRow>> BuildLtlReportDataSources(IList<long> shipOrderIds, string trackingNumber)
        {
            // The tracking number is sent as given, next to the ship order ids. No time zone
            // offset is included.
            var requestModel = new BuildLtlReportDataSourceModel
            {
                ShipOrderIds = shipOrderIds,
                TrackingNumber = trackingNumber
            };
            var response = await _httpClient.PostList<BuildLtlReportDataSourceModel, StampsShipOrderDataSourceRow>(
                nameof(BuildLtlReportDataSources), requestModel, false);
            return response.List.ToList();
        }

        public async Task<IList<long>> LoadExternalPackingSlipIds(IList<long> shipOrderIds)
        {
            var requestModel = new ReportRequestByIdsModel
            {
                Ids = shipOrderIds
            };
            // The endpoint answers with plain longs, so the method returns ids rather than rows.
            // TimeZoneOffset is not assigned in this request.
            var response = await _httpClient.PostList<ReportRequestByIdsModel, long>(nameof(LoadExternalPackingSlipIds), requestModel, false);
            return response.List.ToList();
        }

        public async Task<ShipOrderDataSourceRow> CreateOrderDataSource(ShipOrderModel model, IList<ShipOrderItemModel> items, 
            IList<ShipOrderPackingItemDto> packingItems, bool printByOrderQty, bool isPelvevexReport = false, bool printByDeposit = false)
        {
            var dto = _shipOrderMapper.Map(model, packingItems);
            var itemsDtos = items.Select(_shipOrderMapper.Map).ToList();
            // Builds the same request shape as CreateOrderReport and adds the Pelvevex and deposit
            // flags. Both flags default to false when callers omit them.
            var requestModel = new ShipOrderReportRequestModel
            {
                TimeZoneOffset = TimeZoneHelper.UtcOffset,
                Model = dto,
                Items = itemsDtos,
                PrintByOrderQty = printByOrderQty,
                IsPelvevexReport = isPelvevexReport,
                PrintByDeposit = printByDeposit
            };
            // Delegates, so both the parameter form and a prebuilt request model reach the same
            // endpoint.
            return await CreateOrderDataSourceByRequestModel(requestModel);
        }

        public async Task<ShipOrderDataSourceRow> CreateOrderDataSourceByRequestModel(ShipOrderReportRequestModel requestModel)
        {
            // Uses nameof(CreateOrderDataSource), not this method's own name. Both methods
            // therefore post to the CreateOrderDataSource endpoint.
            return await _httpClient.Post<ShipOrderReportRequestModel, ShipOrderDataSourceRow>(
                nameof(CreateOrderDataSource), requestModel, false);
        }

        public async Task<Stream> CreateOrderReportBySaleOrderId(long saleOrderId, bool printByOrderQty, bool checkCopiesCount, bool isPosDraft)
        {
            // Only the sale order id and flags are sent; TimeZoneOffset is not assigned here,
            // unlike the ship order based report methods. The checkCopiesCount argument fills the
            // CheckPrintTwoInvoicesAndPackingSlipsSetting flag.
            var requestModel = new ShipOrderReportRequestModel
            {
                SaleOrderId = saleOrderId,
                PrintByOrderQty = printByOrderQty,
                CheckPrintTwoInvoicesAndPackingSlipsSetting = checkCopiesCount,
                IsPosDraft = isPosDraft
            };

            return await _httpClient.PostStream(nameof(CreateOrderReportBySaleOrderId), requestModel, false);
        }


        public async Task<IList<ShipOrderDataSourceRow>> CreateOrderDataSourceByIds(IList<long> ids, bool printByOrderQty, bool isPelvevexReport = false, bool printByDeposit = false)
        {
            // Id-based counterpart of CreateOrderDataSource. It sends ids and flags instead of
            // mapped DTOs, and returns one list.
            var requestModel = new ShipOrderReportRequestByIdsModel
            {
                TimeZoneOffset = TimeZoneHelper.UtcOffset,
                Ids = ids,
                PrintByOrderQty = printByOrderQty,
                IsPelvevexReport = isPelvevexReport,
                PrintByDeposit = printByDeposit
            };
            var response = await _httpClient.PostList<ShipOrderReportRequestByIdsModel, ShipOrderDataSourceRow>(
                nameof(CreateOrderDataSourceByIds), requestModel, false);
            // When the response list is null, the null-conditional makes this method return null
            // rather than an empty list, so callers must handle null.
            return response.List?.ToList();
        }

        public async Task<Stream> CreateShippingScheduleListPdfReport(ShippingScheduleGroupedByZoneReportFilter filter)
        {
            // The grouped-by-zone filter is posted unchanged and the PDF comes back as a stream.
            return await _httpClient.PostStream(nameof(CreateShippingScheduleListPdfReport), filter, false);
        }

        public async Task<Stream> CreateShippingScheduleAwaitingPOsPdfReport(ShippingScheduleAwaitingPOsReportFilter filter)
        {
            return await _httpClient.PostStream(nameof(CreateShippingScheduleAwaitingPOsPdfReport), filter, false);
        }

        public async Task<IList<ShippingScheduleAwaitingPOsZoneDataSource>> BuildShippingScheduleAwaitingPOsDataSources(
            ShippingScheduleAwaitingPOsReportFilter filter, CancellationToken cancellationToken = default)
        {
            // The only method in this class that forwards a cancellation token. It passes the
            // caller's token, or default, through to the client.
            var response = await _httpClient.PostList<ShippingScheduleAwaitingPOsReportFilter, ShippingScheduleAwaitingPOsZoneDataSource>(
                nameof(BuildShippingScheduleAwaitingPOsDataSources), filter, false, cancellationToken);
            // Like CreateOrderDataSourceByIds, this returns null, not an empty list, when the
            // response list is null.
            return response.List?.ToList();
        }

        public async Task<IList<ShippingScheduleGroupedByZoneListDataSourceRow>> CreateShippingScheduleListGroupedByZoneDataSource(ShippingScheduleGroupedByZoneReportFilter filter)
        {
            // Returns rows for the same filter that CreateShippingScheduleListPdfReport renders. A
            // null response list gives null.
            var response = await _httpClient.PostList<ShippingScheduleGroupedByZoneReportFilter, ShippingScheduleGroupedByZoneListDataSourceRow>(
                nameof(CreateShippingScheduleListGroupedByZoneDataSource), filter, false);
            return response.List?.ToList();
        }

        public async Task<Stream> CreateShippingScheduleListExcelReport(ReportFilter<ShippingScheduleFilter> filter)
        {
            // Takes the generic ReportFilter wrapper rather than a report-specific filter and
            // returns the Excel file as a stream.
            return await _httpClient.PostStream(nameof(CreateShippingScheduleListExcelReport), filter, false);
        }

        public async Task<Stream> CreateShippingSchedule3PlExcelReport(ReportFilter<ShippingScheduleFilter> filter)
        {
            // Same filter type as CreateShippingScheduleListExcelReport, sent to the 3PL Excel
            // endpoint.
            return await _httpClient.PostStream(nameof(CreateShippingSchedule3PlExcelReport), filter, false);
        }

        public async Task<ShipOrderVendorPickUpDataSourceRow> BuildShipOrderVendorPickUpReportDataSource(IList<long> shipOrderIds)
        {
            var requestModel = new IdsModel
            {
                Ids = shipOrderIds
            };
            // Returns a single row for the whole id list, not one row per ship order.
            return await _httpClient.Post<IdsModel, ShipOrderVendorPickUpDataSourceRow>(
                nameof(BuildShipOrderVendorPickUpReportDataSource), requestModel, false);
        }

        public async Task<BillOfLadingDataSourceRow> CreateBillOfLadingDataSource(ShipOrderDto model, IList<ShipOrderItemDto> items)
        {
            // Takes DTOs directly, so no mapping happens here, unlike CreateBillOfLadingReport,
            // which maps models first.
            var requestModel = new ShipOrderReportRequestModel
            {
                Model = model,
                Items = items,
                TimeZoneOffset = TimeZoneHelper.UtcOffset
            };
            return await _httpClient.Post<ShipOrderReportRequestModel, BillOfLadingDataSourceRow>(
                nameof(CreateBillOfLadingDataSource), requestModel, false);
        }

        public async Task<IList<BillOfLadingDataSourceRow>> CreateBillOfLadingDataSources(IList<long> shipOrderIds)
        {
            var requestModel = new ReportRequestByIdsModel
            {
                Ids = shipOrderIds,
                TimeZoneOffset = TimeZoneHelper.UtcOffset
            };
            // A literal endpoint name is used because the route ends in ByIds while the method
            // name does not.
            var response = await _httpClient.PostList<ReportRequestByIdsModel, BillOfLadingDataSourceRow>(
                "CreateBillOfLadingDataSourceByIds", requestModel, false);
            return response.List.ToList();
        }

        public async Task<Stream> CreateBillOfLadingReport(ShipOrderModel model, IList<ShipOrderItemModel> items)
        {
            // No packing items are given to the mapper for the bill of lading. Only the order
            // model and its items are mapped.
            var dto = _shipOrderMapper.Map(model, null);
            var itemsDtos = items.Select(_shipOrderMapper.Map).ToList();
            var requestModel = new ShipOrderReportRequestModel
            {
                TimeZoneOffset = TimeZoneHelper.UtcOffset,
                Model = dto,
                Items = itemsDtos
            };
            return await _httpClient.PostStream(nameof(CreateBillOfLadingReport), requestModel, false);
        }

        public async Task<IList<PelvevexLabelDataSourceRow>> CreatePelvevexLabelDataSource(ShipOrderModel model, string trackingNumber = null)
        {
            var dto = _shipOrderMapper.Map(model, null);
            // The request carries only the mapped order and the tracking number, which stays null
            // when omitted. No items or time zone offset are sent.
            var requestModel = new ShipOrderReportRequestModel
            {
                Model = dto,
                TrackingNumber = trackingNumber
            };
            var response = await _httpClient.PostList<ShipOrderReportRequestModel, PelvevexLabelDataSourceRow>(
                nameof(CreatePelvevexLabelDataSource), requestModel, false);

            return response.List.ToList();
        }

        public async Task<IList<ShipOrderDataSourceRow>> CreateDataSourcesBySaleOrderIds(IList<long> saleOrderIds)
        {
            var requestModel = new ReportRequestByIdsModel
            {
                Ids = saleOrderIds
            };

            // The endpoint name is a singular literal even though a list of sale order ids is
            // sent. It must match the server route exactly.
            var response =  await _httpClient.PostList<ReportRequestByIdsModel, ShipOrderDataSourceRow>("CreateDataSourceBySaleOrderId",
                requestModel, false);

            return response.List.ToList();
        }
    }
}
