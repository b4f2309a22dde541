namespace OMS.Shared.Common.Models.Address
{
	/// <summary>
	/// Location data of a stored address.
	/// </summary>
	public class AddressLocationInformationDto
	{
		/// <summary>
		/// Ship-to zone of the address, null when none is set.
		/// </summary>
		public long? ZoneId { get; set; }
	}
}
