/*
 * Name-based filter for parent customers: an optional child customer id and two switches.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Customer;

public class ParentCustomerFilter : NameFilter
{
    public long? ChildCustomerId { get; set; }

    public bool SkipInactive { get; set; }

    public bool ChainAvailableOnly { get; set; }
}
