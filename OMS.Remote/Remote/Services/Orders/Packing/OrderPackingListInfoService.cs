using OMS.Core.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.ShipOrder.Save;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Orders.Packing
{
	/// <summary>
	/// The server's lists of the pack lists of orders (what users picked for packing).
	/// </summary>
	public class OrderPackingListInfoService
	{
		private readonly HttpApiClient _httpClient;

		public OrderPackingListInfoService(HttpApiClient httpClient)
		{
			_httpClient = httpClient;
			_httpClient.SetRootSegments("OrderPackingListInfo");
		}

		public async Task<IList<OrderPackingListInfoDto>> List(ListFilter filter)
		{
			var response = await _httpClient.PostList<ListFilter, OrderPackingListInfoDto>(nameof(List), filter);
			return response.List.ToList();
		}
	}
}
