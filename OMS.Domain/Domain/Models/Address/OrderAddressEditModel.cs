/*
 * Carries the state for editing an order address: the address and its type, the owning entity's
 * type and id, the customer, a chosen saved customer address, and a flag for asking whether to
 * save.
 */
using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.Address;

namespace OMS.Domain.Models.Address;

public class OrderAddressEditModel
{
	public OrderAddressDto Address { get; set; }

	public AddressType AddressType { get; set; }

	public BusinessObjectType EntityType { get; set; }

	public string FormattedAddress { get; set; }

	public long EntityId { get; set; }

	public long? CustomerId { get; set; }

	public string CustomerName { get; set; }

	public CustomerAddressDto SelectedAddress { get; set; }

	public bool AskAboutSaveAddress { get; set; }
}
