/*
 * Calls two remote actions under the CustomerIgnorePastDue root. A GET reads a customer's
 * ignore-past-due info by id, and a POST sends a model to set it. Both await and return the
 * client's typed result.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Customer.IgnorePastDue;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Customer
{
    public class CustomerIgnorePastDueService
    {
        private readonly HttpApiClient _httpClient;

        public CustomerIgnorePastDueService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            // Sets the root on the injected client, and both methods below rely on it for their
            // action paths.
            _httpClient.SetRootSegments("CustomerIgnorePastDue");
        }

        public async Task<CustomerIgnorePastDueInfoDto> GetIgnorePastDueInfo(long customerId)
        {
            var result = await _httpClient.Get<object, CustomerIgnorePastDueInfoDto>
            (
                "GetIgnorePastDueInfo",
                new { customerId }
            );

            return result;
        }

        public async Task<SetCustomerIgnorePastDueResult> SetIgnorePastDue(SetCustomerIgnorePastDueModel model)
        {
            var result = await _httpClient.Post<SetCustomerIgnorePastDueModel, SetCustomerIgnorePastDueResult>("SetIgnorePastDue", model);

            return result;
        }
    }
}
