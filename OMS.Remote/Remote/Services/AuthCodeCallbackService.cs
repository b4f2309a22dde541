/*
 * Calls the remote "AuthCodeCallback" API per warehouse and carrier type to fetch an authorization
 * URL, clear a token, or read the callback URL. GET calls send anonymous objects as their
 * parameters, and the token clear posts a CleanTokenModel whose bool result is returned as is.
 */
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.LtlSettings;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services
{
    public class AuthCodeCallbackService
    {
        private readonly HttpApiClient _httpClient;

        public AuthCodeCallbackService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("AuthCodeCallback"); 
        }

        public async Task<ErrorModel<string>> Get(long? warehouseId, CarrierType carrierType)
        {
            // The anonymous properties here are PascalCase and the argument order is warehouse
            // first. GetCallbackUrl uses camelCase names and takes the carrier type first.
            return await _httpClient.Get<object, ErrorModel<string>>("GetAuthUrl", new
            {
                WarehouseId = warehouseId,
                CarrierType = carrierType
            });
        }

        public async Task<bool> CleanToken(long? warehouseId, CarrierType carrierType)
        {
            var model = new CleanTokenModel()
            {
                WarehouseId = warehouseId,
                CarrierType = carrierType
            };
            return await _httpClient.Post<CleanTokenModel, bool>("CleanToken", model);
        }

        public async Task<string> GetCallbackUrl(CarrierType carrierType, long? warehouseId)
        {
            var queryParams = new
            {
                carrierType,
                warehouseId
            };
            return await _httpClient.Get<object, string>("GetCallbackUrl", queryParams);
        }
    }
}
