/*
 * Asks the server, for one warehouse and customer, which replay checks are switched on, and which
 * earlier payments look like a payment about to be saved; both calls return the server's answer as
 * is.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Payment.Merchant;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Payment
{
    /// <summary>
    /// Client for the server's per-warehouse checks on received customer payments.
    /// </summary>
    public class WarehouseReceiveCreditPaymentService
    {
        private readonly HttpApiClient _httpClient;

        public WarehouseReceiveCreditPaymentService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            // Every later call made through this client goes under this route segment.
            _httpClient.SetRootSegments("WarehouseReceiveCreditPayment");
        }

        /// <summary>
        /// A null warehouseId is sent as is, next to customerId.
        /// </summary>
        public async Task<ReplayCheckDetectionSettings> GetReplayCheckDetectionSettings(long? warehouseId, long customerId)
        {
            return await _httpClient.Get<object, ReplayCheckDetectionSettings>("GetReplayCheckDetectionSettings", new
            {
                warehouseId,
                customerId
            });
        }

        /// <summary>
        /// Posts the whole payment model with the warehouse id; a null answer is returned
        /// unchanged, not replaced by an empty list.
        /// </summary>
        public async Task<IList<SimilarPaymentInfo>> GetSimilarConfiguredPaymentsAsync(MerchantPaymentSaveModel model, long? warehouseId)
        {
            return await _httpClient.Post<object, IList<SimilarPaymentInfo>>("GetSimilarConfiguredPayments", new
            {
                model,
                warehouseId
            });
        }
    }
}
