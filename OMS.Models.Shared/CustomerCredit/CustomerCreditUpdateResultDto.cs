using System.Collections.Generic;

namespace OMS.Models.Shared.CustomerCredit;

/// <summary>
/// Versions of a customer credit and its lines after an update.
/// </summary>
public class CustomerCreditUpdateResultDto
{
    public long Version { get; set; }

    public IList<CustomerCreditItemVersionDto> Items { get; set; }
}

/// <summary>
/// Version of one customer credit line.
/// </summary>
public class CustomerCreditItemVersionDto
{
    public long? Id { get; set; }

    public long Version { get; set; }
}
