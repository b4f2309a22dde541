/*
 * An immutable pair of zip codes, from and to, kept as strings and set only in the constructor.
 */
using OMS.Shared.Common.Interfaces;

namespace OMS.Shared.Common.Models
{
	public class ZipCodeRange : IZipCodeRange
	{
		public ZipCodeRange(string zipCodeFrom, string zipCodeTo)
		{
			this.ZipCodeFrom = zipCodeFrom;
			this.ZipCodeTo = zipCodeTo;
		}

		public string ZipCodeFrom { get; }

		public string ZipCodeTo { get; }
	}
}
