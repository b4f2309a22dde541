/*
 * Compares the OMS-side balance with the Qb balance for one object and records when it was last
 * checked.
 */
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.QuickBooks;

public class SyncerBalanceDto : IBalanceStatus
{
    public long? OMSId { get; set; }
    public DateTime? LastBalanceCheckedDate { get; set; }
    public decimal? OMSBalance { get; set; }
    public decimal? QBBalance { get; set; }
    public BusinessObjectType Type { get; set; }
    public string Number { get; set; }
}
