/*
 * Names one sales rep and optional date bounds, and carries an optional cancellation token with
 * the filter.
 */
using System;
using System.Threading;

namespace OMS.Models.Shared.Dashboard.Filter;

public class SalesRepCommissionInfoFilterModel
{
    public long SalesRepId { get; set; }
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    public CancellationToken? CancellationToken { get; set; }
}
