/*
 * Fetches shipping-route order information from the server through an HttpApiClient whose root
 * segments the constructor sets to ShippingRoute; both loaders send a single id query value and
 * return just the List part of the list response.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.ShipOrder.Route;

namespace OMS.Remote.Services.Schedule.Route;

public class ShippingRouteService {
	private readonly HttpApiClient _httpClient;
	
	public ShippingRouteService(HttpApiClient httpApiClient) {
		_httpClient = httpApiClient;
		_httpClient.SetRootSegments("ShippingRoute");
	}

	public async Task<IList<ShippingRouteOrderInfoDto>> LoadShipOrderInfoAsync(long shipOrderId) {
		var result = await _httpClient.GetList<object, ShippingRouteOrderInfoDto>("LoadShipOrderInfo", new {
			id = shipOrderId,
		});
		return result.List;
	}
	
	/// <summary>
	/// Same request shape and result type as LoadShipOrderInfoAsync, but the id is a shipping route
	/// id and the action is LoadRouteInfo.
	/// </summary>
	public async Task<IList<ShippingRouteOrderInfoDto>> LoadRouteInfoAsync(long shippingRouteId) {
		var result = await _httpClient.GetList<object, ShippingRouteOrderInfoDto>("LoadRouteInfo", new {
			id = shippingRouteId
		});
		return result.List;
	}

}
