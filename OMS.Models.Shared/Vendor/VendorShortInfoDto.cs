/*
 * Brief vendor reference: NameDto plus payment terms type text and phone.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Vendor;

public class VendorShortInfoDto : NameDto
{
    public string PaymentTermsType { get; set; }
    public string PhoneNumber { get; set; }
}
