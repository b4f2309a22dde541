/*
 * Bundles a credit header with its lines, amounts applied per invoice, a good-product flag, and an
 * optional vendor and lines for creating a vendor credit alongside it.
 */
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.VendorCredit.Create;

namespace OMS.Models.Shared.CustomerCredit.Save;

public class CustomerCreditSaveParameter
{
    public CustomerCreditSaveModel CustomerCredit { get; set; }
    public IList<CustomerCreditItemSaveModel> CreditItems { get; set; }
    /// <summary>
    /// A list of id-to-amount pairs, not a dictionary, so it keeps order and allows repeated
    /// invoice ids.
    /// </summary>
    public IList<KeyValuePair<long, decimal>> InvoiceAmounts { get; set; }
    public bool IsGoodProduct { get; set; }
    public VendorListDto CreateVendorCreditVendor { get; set; }
    public IList<CreateVendorCreditByCustomerCreditItemModel> CreateVendorCreditItems { get; set; }
}
