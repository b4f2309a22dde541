/*
 * A per-customer aging row and the report-wide totals for the A/R summary. Each ARSummaryInfoDto
 * splits one customer's balance into buckets (current, 31, 50, 60, 80, 90, over 90) and keeps an
 * order count for each bucket. It also carries hierarchy fields (IsParent, ParentId, Level,
 * RootId). ARSummaryInfoDtoTotals holds the sums for every bucket, plus customer counts and
 * summary figures, and exposes two computed totals that are kept out of JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.ARSummary;

public class ARSummaryInfoDto : BaseDto
{
    public string CustomerName { get; set; }
    public string Phone { get; set; }
    public string CompanyName { get; set; }
    /// <summary>
    /// IsParent, ParentId, Level and RootId place the customer in a parent/child tree, so child
    /// rows can be grouped under their root.
    /// </summary>
    public bool IsParent { get; set; }
    public long? ParentId { get; set; }
    public int Level { get; set; }
    public long? RootId { get; set; }
    public string DisplayName { get; set; }
    public decimal? CurrentBalance { get; set; }
    public decimal CurrentAmount { get; set; }
    public string SalesRepName { get; set; }
    public decimal Balance31 { get; set; }
    public decimal Balance50 { get; set; }
    public decimal Balance60 { get; set; }
    public decimal Balance80 { get; set; }
    public decimal Balance90 { get; set; }
    public decimal BalanceOver90 { get; set; }
    public long OrdersCountCurrent { get; set; }
    public long OrdersCount31 { get; set; }
    public long OrdersCount50 { get; set; }
    public long OrdersCount60 { get; set; }
    public long OrdersCount80 { get; set; }
    public long OrdersCount90 { get; set; }
    public long OrdersCountOver90 { get; set; }
    /// <summary>
    /// The raw string forms of the alternate sales reps are kept out of JSON; only the AltSalesReps
    /// list is sent.
    /// </summary>
    [JsonIgnore]
    public string AltSalesRepIdsStr { get; set; }
    [JsonIgnore]
    public string AltSalesRepNamesStr { get; set; }
    public IList<NameDto> AltSalesReps { get; set; }
    /// <summary>
    /// Marks a row used as a total. It is never serialized, so clients cannot see the flag.
    /// </summary>
    [JsonIgnore]
    public bool IsTotalRow { get; set; }
}

public class ARSummaryInfoDtoTotals
{
    public decimal TotalAmount { get; set; }
    public decimal TotalBalance { get; set; }
    public decimal TotalBalance31 { get; set; }
    public decimal TotalBalance50 { get; set; }
    public decimal TotalBalance60 { get; set; }
    public decimal TotalBalance80 { get; set; }
    public decimal TotalBalance90 { get; set; }
    public decimal TotalBalanceOver90 { get; set; }

    /// <summary>
    /// Adds TotalAmount to the six bucket balances and leaves TotalBalance out. Example:
    /// TotalAmount 100 and TotalBalance31 50, with the other buckets at 0, give 150 whatever
    /// TotalBalance holds.
    /// </summary>
    [JsonIgnore]
    public decimal Total => TotalAmount + TotalBalance31 + TotalBalance50 + TotalBalance60 + TotalBalance80 +
                            TotalBalance90 + TotalBalanceOver90;

    public int CustomersCountCurrent { get; set; }
    public int CustomersCount31 { get; set; }
    public int CustomersCount50 { get; set; }
    public int CustomersCount60 { get; set; }
    public int CustomersCount80 { get; set; }
    public int CustomersCount90 { get; set; }
    public int CustomersCountOver90 { get; set; }
    /// <summary>
    /// Adds the seven per-bucket customer counts. Example: CustomersCountCurrent 3 and
    /// CustomersCountOver90 2, with the rest at 0, give 5. It is not serialized.
    /// </summary>
    [JsonIgnore]
    public int TotalCount => CustomersCountCurrent + CustomersCount31 + CustomersCount50 + CustomersCount60 +
                             CustomersCount80 + CustomersCount90 + CustomersCountOver90;
    public long OrdersCountCurrent { get; set; }
    public long OrdersCount31 { get; set; }
    public long OrdersCount50 { get; set; }
    public long OrdersCount60 { get; set; }
    public long OrdersCount80 { get; set; }
    public long OrdersCount90 { get; set; }
    public long OrdersCountOver90 { get; set; }

    /// <summary>
    /// Set directly; no member here computes these figures from the bucket fields.
    /// </summary>
    public int Credits { get; set; }
    public int CustomersWithBalance { get; set; }
    public int PastDueCustomers { get; set; }
    public decimal AverageBalance { get; set; }
}
