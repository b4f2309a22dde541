/*
 * A list of customer communications with a total and counts by category: statements, payment
 * requests, promise confirmations and other.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System.Collections.Generic;

public class CustomerCommsResponseDto
{
    public IList<CustomerCommsEntryDto> Entries { get; set; }
        = new List<CustomerCommsEntryDto>();

    /// <summary>
    /// The counts are independent fields; nothing here makes them add up to TotalCount or match
    /// Entries.
    /// </summary>
    public int TotalCount { get; set; }

    public int StatementsCount { get; set; }

    public int PaymentRequestsCount { get; set; }

    public int PromiseConfirmationsCount { get; set; }

    public int OtherCount { get; set; }
}
