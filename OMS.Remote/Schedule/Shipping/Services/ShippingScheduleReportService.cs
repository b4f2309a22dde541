/*
 * Builds pick-list report data sources through a remote API. Each method wraps its input in a
 * request model, posts it and returns the single ShipOrderPickListDataSourceRow that comes back.
 * The constructor sets the client's root segments once, so each call names only its endpoint.
 */
using OMS.Core.Base;
using OMS.Models.Schedule.Common;
using OMS.Models.Schedule.Shipping.Contracts;
using OMS.Models.Shared.Reports;
using OMS.Reports.DataSources.ShipOrderReport.PickList;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Schedule.Shipping.Services
{
    public class ShippingScheduleReportService
    {
        #region Dependencies

        private readonly HttpApiClient _httpClient;
        #endregion

        public ShippingScheduleReportService(HttpApiClient httpApiClient)
        {
            _httpClient = httpApiClient;
            // This runs before any Post can be made, and both methods rely on it.
            _httpClient.SetRootSegments("Reports", "ShippingSchedulingReports");
        }

        public async Task<ShipOrderPickListDataSourceRow> CreatePickListDataSource(IList<ScheduleShippingItemDto> items)
        {
            var request = new PickListReportRequestModel { Items = items };

            return await _httpClient.Post<PickListReportRequestModel, ShipOrderPickListDataSourceRow>("CreateDataSource", request);
        }

        /// <summary>
        /// Returns the same result type as CreatePickListDataSource, but sends ship order ids
        /// instead of the schedule items themselves.
        /// </summary>
        public async Task<ShipOrderPickListDataSourceRow> CreatePickListDataSourceByShipOrderIds(IList<long> shipOrderIds)
        {
            var request = new ReportRequestByIdsModel { Ids = shipOrderIds };

            return await _httpClient.Post<ReportRequestByIdsModel, ShipOrderPickListDataSourceRow>("CreateDataSourceByShipOrderIds", request);
        }
    }
}
