using System.Collections.Generic;

namespace OMS.Models.Shared.CustomerCredit.Save;

/// <summary>
/// Body of a customer credit update: the credit and its lines with the versions they were loaded
/// with.
/// </summary>
public class CustomerCreditUpdateParameter
{
    public CustomerCreditSaveModel CustomerCredit { get; set; }

    public IList<CustomerCreditItemSaveModel> CreditItems { get; set; }

    public long Version { get; set; }

    public IList<CustomerCreditItemVersionDto> ItemVersions { get; set; }
}
