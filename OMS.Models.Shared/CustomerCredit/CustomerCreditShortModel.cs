/*
 * A credit reduced to its id, name and status.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Credits;

namespace OMS.Models.Shared.CustomerCredit;

public class CustomerCreditShortModel : NameDto
{
    public CustomerCreditStatus Status { get; set; }
}
