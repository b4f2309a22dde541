/*
 * Holds a customer's balance figures for one transaction source type: the open balance plus
 * in-review and draft values, each given as a transaction amount and as a plain amount. All of
 * them are nullable.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Customer;

namespace OMS.Models.Shared.Customer;

public class CustomerBalanceModel : BaseDto
{
    public CustomerTransactionSourceType SourceType { get; set; }
    public decimal? OpenBalance { get; set; }
    public decimal? InReviewTransactionAmount { get; set; }
    public decimal? DraftTransactionAmount { get; set; }
    public decimal? InReviewAmount { get; set; }
    public decimal? DraftAmount { get; set; }
    public long? CustomerId { get; set; }
}
