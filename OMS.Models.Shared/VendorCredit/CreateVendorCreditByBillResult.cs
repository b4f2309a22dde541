/*
 * Result of a bill-based credit: the credit DTO and an error reason string.
 */
namespace OMS.Models.Shared.VendorCredit;

public class CreateVendorCreditByBillResult
{
    public VendorCreditDto VendorCredit { get; set; }

    public string ErrorReason { get; set; }
}
