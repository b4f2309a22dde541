/*
 * Calls two remote actions under the CustomerIgnoreDepositTerms root. One reads a customer's
 * ignore-deposit-terms info by id, and the other posts a model to set it. Each returns the
 * client's typed result.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Customer.IgnoreDepositTerms;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Customer
{
    public class CustomerIgnoreDepositTermsService
    {
        private readonly HttpApiClient _httpClient;

        public CustomerIgnoreDepositTermsService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            // The root is set on the injected client instance, so it applies to every later call
            // made through that instance.
            _httpClient.SetRootSegments("CustomerIgnoreDepositTerms");
        }

        public async Task<CustomerIgnoreDepositTermsInfoDto> GetIgnoreDepositTermsInfo(long customerId)
        {
            // The id is wrapped in an anonymous object and passed as the request argument.
            var result = await _httpClient.Get<object, CustomerIgnoreDepositTermsInfoDto>
            (
                "GetIgnoreDepositTermsInfo",
                new { customerId }
            );

            return result;
        }

        public async Task<SetCustomerIgnoreDepositTermsResult> SetIgnoreDepositTerms(SetCustomerIgnoreDepositTermsModel model)
        {
            var result = await _httpClient.Post<SetCustomerIgnoreDepositTermsModel, SetCustomerIgnoreDepositTermsResult>("SetIgnoreDepositTerms", model);

            return result;
        }
    }
}
