namespace OMS.Shared.Common.Models.Address
{
	/// <summary>
	/// Request body for applying a ship-to zone to a customer address.
	/// </summary>
	public class ApplyShipToZoneDto
	{
		/// <summary>
		/// Customer address ID that will be updated
		/// </summary>
		public long CustomerAddressId { get; set; }

		/// <summary>
		/// ShipToZone ID, null to remove zone from address location
		/// </summary>
		public long? ZoneId { get; set; }
	}
}
