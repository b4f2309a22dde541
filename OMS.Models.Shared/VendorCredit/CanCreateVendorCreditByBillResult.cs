/*
 * Yes or no on creating a credit from a bill, plus error text.
 */
namespace OMS.Models.Shared.VendorCredit;

public class CanCreateVendorCreditByBillResult
{
    public bool CanReturn { get; set; }
    public string ErrorMessage { get; set; }
}
