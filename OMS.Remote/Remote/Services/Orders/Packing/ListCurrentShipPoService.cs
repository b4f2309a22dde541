/*
 * Reads the current PO record of one ship order from the server's ListCurrentShipPo route with a
 * GET.
 */
using OMS.Core.Base;
using OMS.Models.Shared.ShipOrder.Save;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Orders.Packing
{
	/// <summary>
	/// The current POs saved for ship orders.
	/// </summary>
	public class ListCurrentShipPoService
	{
		private readonly HttpApiClient _httpClient;

		public ListCurrentShipPoService(HttpApiClient httpClient)
		{
			_httpClient = httpClient;
			_httpClient.SetRootSegments("ListCurrentShipPo");
		}

		public async Task<ListCurrentSsPoDto> GetByShipOrderId(long shipOrderId)
		{
			// The anonymous object carries shipOrderId as the request argument; its property name
			// is the parameter name the server receives.
			return await _httpClient.Get<object, ListCurrentSsPoDto>(nameof(GetByShipOrderId), new { shipOrderId });
		}
	}
}
