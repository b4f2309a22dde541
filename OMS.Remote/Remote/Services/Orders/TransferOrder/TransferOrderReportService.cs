/*
 * Builds report requests for transfer orders and posts them through an HttpApiClient rooted at
 * report segments. Two methods convert the order and items with TransferRequestMapper before
 * sending. One sends the domain models directly together with a time zone offset, and two send a
 * list filter unchanged. Most methods return the server's response as a Stream, but
 * CreateDataSource returns a deserialized TransferOrderDataSourceRow.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.TransferOrder.Edit;
using OMS.Models.Shared.TransferOrder.Filters;
using OMS.Remote.Mappers;
using OMS.Reports.DataSources.TransferOrder;
using OMS.Shared.Common.Helpers;

namespace OMS.Remote.Services.Orders.TransferOrder
{
    public class TransferOrderReportService
    {
        private readonly HttpApiClient _httpClient;
        /// <summary>
        /// This mapper is used only by the two methods that send DTOs; CreateReport and the filter
        /// reports bypass it.
        /// </summary>
        private readonly TransferRequestMapper _transferRequestMapper;

        public TransferOrderReportService(HttpApiClient httpApiClient, TransferRequestMapper transferRequestMapper)
        {
            _httpClient = httpApiClient;
            _transferRequestMapper = transferRequestMapper;
            // The segments are set once here, so each method supplies only its action name.
            _httpClient.SetRootSegments("Reports", "TransferOrderReports");
        }

        /// <summary>
        /// Order and items go through the mapper with mapItem false; a null item list is
        /// sent as null Items, not an empty list.
        /// </summary>
        public async Task<Stream> Create3PlExcelReport(TransferOrderModel model, IList<TransferOrderItemModel> items)
        {
            return await _httpClient.PostStream("Create3PlExcelReport", new ReportRequestModel<TransferOrderDto, TransferOrderItemDto>
            {
                Model = _transferRequestMapper.Map(model, mapItem: false),
                Items = items?.Select(_transferRequestMapper.MapItem).ToList()
            }).ConfigureAwait(false);
        }
        
        public async Task<TransferOrderDataSourceRow> CreateDataSource(TransferOrderModel model, IList<TransferOrderItemModel> items)
        {
            // The request is built the same way as in Create3PlExcelReport, including null Items
            // for a null list, but the result is read as a data source row instead of a stream.
            ReportRequestModel<TransferOrderDto, TransferOrderItemDto> request = new ReportRequestModel<TransferOrderDto, TransferOrderItemDto>
            {
                Model = _transferRequestMapper.Map(model, mapItem: false),
                Items = items?.Select(_transferRequestMapper.MapItem).ToList()
            };

            return await _httpClient.Post<ReportRequestModel<TransferOrderDto, TransferOrderItemDto>, TransferOrderDataSourceRow>("CreateDataSource", request).ConfigureAwait(false);
        }

        public async Task<Stream> CreateReport(TransferOrderModel model, IList<TransferOrderItemModel> items)
        {
            // Unlike the mapped requests, this one sends the models as they are and adds
            // TimeZoneHelper.UtcOffset. It is the only request here that sets TimeZoneOffset.
            return await _httpClient.PostStream("CreateReport", new ReportRequestModel<TransferOrderModel, TransferOrderItemModel>
            {
                Model = model,
                Items = items,
                TimeZoneOffset = TimeZoneHelper.UtcOffset
            }).ConfigureAwait(false);
        }

        public async Task<Stream> CreatePointOfSaleTransferOrderListExcelReport(TransferOrderReportFilter filter)
        {
            // The filter object is the whole request body, and the two list reports differ only in
            // their action name.
            return await _httpClient.PostStream("CreatePointOfSaleTransferOrderListExcelReport", filter).ConfigureAwait(false);
        }

        public async Task<Stream> CreateTransferOrderListExcelReport(TransferOrderReportFilter filter)
        {
            return await _httpClient.PostStream("CreateTransferOrderListExcelReport", filter).ConfigureAwait(false);
        }
    }
}
