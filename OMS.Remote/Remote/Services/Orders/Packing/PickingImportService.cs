using OMS.Core.Base;
using OMS.Models.Shared.ShipOrder.Save;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Orders.Packing
{
	/// <summary>
	/// Imports of product picks and pick plans from outside planners into the server.
	/// </summary>
	public class PickingImportService
	{
		private readonly HttpApiClient _httpClient;

		public PickingImportService(HttpApiClient httpClient)
		{
			_httpClient = httpClient;
			_httpClient.SetRootSegments("PickingImport");
		}

		/// <summary>
		/// Pulls the product pick of the order from the floor planner.
		/// </summary>
		public async Task<bool> PullFromFloorplanner(long orderId, ProductPickImportType type)
		{
			return await _httpClient.Post<object, bool>(nameof(PullFromFloorplanner), new { OrderId = orderId, Type = type });
		}

		/// <summary>
		/// Imports the pick plan of the order with this number.
		/// </summary>
		public async Task<bool> Import(string orderNumber)
		{
			return await _httpClient.Post<object, bool>(nameof(Import), new { OrderNumber = orderNumber });
		}
	}
}
