/*
 * Sets the ship order's shipping address, then refreshes the formatted address text, the shipping
 * zone and, on request, the selected customer address. If SetProperty returns false, none of the
 * follow-up steps run. The zone comes from the address when it carries a zone id; otherwise
 * TrySetZone picks it.
 */
#nullable disable
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Address;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;

namespace OMS.ViewModels.ShipOrders.Edit;

public partial class ShipOrderViewModel : EditWithCustomDataViewModel<ShipOrderModel>, IOrderViewModel, IBaseOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<ShipOrderModel>
{
	public async Task SetOrderShippingAddressAsync(OrderAddressDto value, bool updateCustomerAddress)
	{
		if (!SetProperty(() => OrderShippingAddress, () => Model.OrderShippingAddress, Model, value, false, false))
		{
			return;
		}
		if (value != null)
		{
			ShippingAddress = AddressHelper.FormatOrderAddressEx(value, HideCustomerNameOnShipToAddress, false, false, false, false);
		}
		if (!DontChangeShippingZoneAfterShippingAddressChangingOnSoSho)
		{
			if (value?.ZoneId != null)
			{
				string name = value.ZoneName;
				// A zone id without a name falls back to a lookup through _zoneService.
				if (string.IsNullOrEmpty(name))
				{
					name = ((NameDto)await _zoneService.Get(value.ZoneId.Value))?.Name;
				}
				ShippingZone = new NameDto
				{
					Id = value.ZoneId,
					Name = name
				};
			}
			else
			{
				await TrySetZone();
			}
		}
		if (updateCustomerAddress && value?.CustomerAddressId != null)
		{
			var customerAddress = await _customerService.LoadCustomerAddress(value.CustomerAddressId.Value);
			UpdateSelectedShippingAddressAsync(customerAddress, false);
			// The search for the first 50 customer addresses runs without being awaited.
			SearchCustomerShippingAddress(new SearchFilterModel
			{
				Skip = 0L,
				Take = 50L
			}).Forget();
		}
	}
}
