/*
 * Sends shipping scan log entries to the remote ShippingScanLog endpoints and reads them back by
 * pick order. Entries can be saved one at a time from raw ids or in bulk from list DTOs. Both save
 * paths build the same three-id save model.
 */
using OMS.Core.Base;
using OMS.Models.Shared.ShippingScanLog;

namespace OMS.Remote.Services.Orders.ShipOrder
{
    public class ShippingScanLogService
    {
        #region Constructors

        private readonly HttpApiClient _httpClient;

        public ShippingScanLogService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            // Set once per instance, so the action names below resolve under this root.
            _httpClient.SetRootSegments("ShippingScanLog");
        }

        #endregion

        #region Main Region

        public async Task<bool> BulkSave(IList<ScanShippingItemListDto> list)
        {
            // Each DTO is reduced to its three ids by Map. An empty list posts an empty list, and
            // a null list makes Select throw before any request is made.
            var sendingModel = list.Select(Map).ToList();
            var res = await _httpClient.Post<IList<SaveShippingScanLogModel>, bool>("BulkSave", sendingModel);
            
            return res;
        }

        public async Task<long> Save(long pickOrderItemId, long shipOrderItemId, long? shipOrderItemPackageId)
        {
            // Builds the same three fields that Map copies. The package id may be null when no
            // package applies.
            var sendingModel = new SaveShippingScanLogModel()
            {
                PickOrderItemId = pickOrderItemId,
                ShipOrderItemId = shipOrderItemId,
                ShipOrderItemPackageId = shipOrderItemPackageId
            };
            var res = await _httpClient.Post<SaveShippingScanLogModel, long>("Save", sendingModel);

            return res;
        }

        public async Task<IList<ScanShippingItemListDto>> LoadByPickOrder(long pickOrderId)
        {
            var res = await _httpClient.GetList<object, ScanShippingItemListDto>("LoadByPickOrder", new { pickOrderId });
            
            // Copies the response list into a new list, so callers do not hold the response's
            // collection.
            return res.List.ToList();
        }

        private SaveShippingScanLogModel Map(ScanShippingItemListDto listModel)
        {
            return new SaveShippingScanLogModel()
            {
                PickOrderItemId = listModel.PickOrderItemId,
                ShipOrderItemId = listModel.ShipOrderItemId,
                ShipOrderItemPackageId = listModel.ShipOrderItemPackageId,
            };
        }

        #endregion
    }
}
