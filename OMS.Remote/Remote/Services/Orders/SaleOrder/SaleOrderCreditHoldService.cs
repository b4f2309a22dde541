/*
 * Wraps the remote sale-order credit-hold endpoints in typed async calls. The constructor fixes
 * the client's root segment, and every method then sends one request named after its action and
 * returns the deserialized response unchanged. Restriction lookups and previews use GET. Approval
 * requests, approval decisions and validation-state saves use POST. Shipping-payment approvals
 * follow the same request and decide shape but are keyed by a ship order instead of a sale order.
 */
using OMS.Core.Base;
using OMS.Models.Shared.SaleOrder.ProcessingRestrictions;

namespace OMS.Remote.Services.Orders.SaleOrder
{
    public class SaleOrderCreditHoldService
    {
        private readonly HttpApiClient _httpClient;

        public SaleOrderCreditHoldService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            // This must run before any call below, because each method passes only its final
            // action name and relies on this root.
            _httpClient.SetRootSegments("SaleOrderCreditHold");
        }

        #region Main Region
        public async Task<SaleOrderProcessingRestrictionsDto> LoadProcessingRestrictions(long saleOrderId)
        {
            // The id is wrapped in an anonymous object, which is why the request type argument is
            // object rather than a named model.
            var res = await _httpClient.Get<object, SaleOrderProcessingRestrictionsDto>("LoadProcessingRestrictions", new { saleOrderId });

            return res;
        }

        public async Task<SaleOrderProcessingRestrictionsDto> PreviewProcessingRestrictions(
            PreviewSaleOrderProcessingRestrictionsModel model)
        {
            // The whole preview model is sent as the request of a GET, and the result has the same
            // shape that LoadProcessingRestrictions returns.
            var res = await _httpClient.Get<PreviewSaleOrderProcessingRestrictionsModel, SaleOrderProcessingRestrictionsDto>("PreviewProcessingRestrictions", model);

            return res;
        }

        public async Task<SaleOrderProcessingApprovalResult> RequestProcessingApproval(RequestSaleOrderProcessingApprovalModel model)
        {
            var res = await _httpClient.Post<RequestSaleOrderProcessingApprovalModel, SaleOrderProcessingApprovalResult>("RequestProcessingApproval", model);

            return res;
        }

        /// <summary>
        /// Returns the same result type as RequestProcessingApproval, so callers can handle both
        /// steps of an approval alike.
        /// </summary>
        public async Task<SaleOrderProcessingApprovalResult> DecideProcessingApproval(DecideSaleOrderProcessingApprovalModel model)
        {
            var res = await _httpClient.Post<DecideSaleOrderProcessingApprovalModel, SaleOrderProcessingApprovalResult>("DecideProcessingApproval", model);

            return res;
        }

        public async Task<SaleOrderProcessingRestrictionsDto> LoadShippingPaymentApprovals(long shipOrderId)
        {
            // This is keyed by a ship order id, yet it reuses the sale-order restrictions DTO for
            // its response.
            var res = await _httpClient.Get<object, SaleOrderProcessingRestrictionsDto>("LoadShippingPaymentApprovals", new { shipOrderId });

            return res;
        }

        public async Task<SaleOrderProcessingApprovalResult> RequestShippingPaymentApproval(RequestShipOrderPaymentApprovalModel model)
        {
            var res = await _httpClient.Post<RequestShipOrderPaymentApprovalModel, SaleOrderProcessingApprovalResult>("RequestShippingPaymentApproval", model);

            return res;
        }

        public async Task<SaleOrderProcessingApprovalResult> DecideShippingPaymentApproval(DecideShipOrderPaymentApprovalModel model)
        {
            var res = await _httpClient.Post<DecideShipOrderPaymentApprovalModel, SaleOrderProcessingApprovalResult>("DecideShippingPaymentApproval", model);

            return res;
        }

        public async Task<bool> SaveValidationState(SaveSaleOrderValidationStateModel model)
        {
            // The bool comes straight from the endpoint and is returned without any check.
            var res = await _httpClient.Post<SaveSaleOrderValidationStateModel, bool>("SaveValidationState", model);

            return res;
        }

        #endregion
    }
}
