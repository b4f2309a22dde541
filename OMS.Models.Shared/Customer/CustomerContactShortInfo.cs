/*
 * Holds a customer's display name, company name, main phone and main email on top of BaseDto.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer;

public class CustomerContactShortInfo : BaseDto
{
    public string DisplayName { get; set; }
    public string CompanyName { get; set; }
    public string MainPhone { get; set; }
    public string MainEmail { get; set; }
}
