/*
 * Pairs of customer and vendor parties; numbering starts at 1, so a default of 0 matches no
 * member.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.JournalEntry
{
	public enum JournalTransactionType
	{
		[Description("Customer to Customer")]
		CustomerToCustomer = 1,
		[Description("Customer to Vendor")]
		CustomerToVendor = 2,
		[Description("Vendor to Customer")]
		VendorToCustomer = 3,
		[Description("Vendor to Vendor")]
		VendorToVendor = 4
	}
}
