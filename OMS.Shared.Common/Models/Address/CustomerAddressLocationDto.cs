namespace OMS.Shared.Common.Models.Address
{
	/// <summary>
	/// A stored address of a customer with the location data it carries.
	/// </summary>
	public class CustomerAddressLocationDto
	{
		public long Id { get; set; }

		public string Name { get; set; }

		/// <summary>
		/// True for the customer's main address.
		/// </summary>
		public bool IsMain { get; set; }

		public AddressLocationInformationDto LocationInformation { get; set; }
	}
}
