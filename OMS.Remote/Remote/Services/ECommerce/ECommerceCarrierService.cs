/*
 * Searches carriers through the remote Dictionaries/Carrier endpoint. It rebuilds the caller's
 * filter, so only some fields reach the server and the carrier types are fixed.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services.ECommerce;

public class ECommerceCarrierService : ISearchService<CarrierDto, CarrierFilter>
{
    private readonly HttpApiClient _httpClient;

    public ECommerceCarrierService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        // These segments are set on the injected client, so every call this service makes goes
        // under them.
        _httpClient.SetRootSegments(["Dictionaries", "Carrier"]);
    }

    public async Task<IList<CarrierDto>> Search(CarrierFilter filter)
    {
        // Only Name, Query and WarehouseId are copied. Any CarrierTypes the caller set are
        // replaced by the four types listed.
        var uiFilter = new CarrierFilter
        {
            Name = filter.Name,
            Query = filter.Query,
            CarrierTypes = [CarrierType.Courier, CarrierType.DeliveryCarrier, CarrierType.EconomyAndDelivery, CarrierType.Economy],
            WarehouseId = filter.WarehouseId
        };

        var models = await _httpClient.PostList<CarrierFilter, CarrierDto>("Search", uiFilter);
        return models.List.ToList();
    }
}
