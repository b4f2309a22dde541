/*
 * Result of creating commission bills: the bills made, how many orders were processed, and how
 * many were skipped as not configured.
 */
namespace OMS.Models.Shared.CommissionSettingsRules;

using System.Collections.Generic;
using Bill;

public class CreateCommissionBillsResult
{
    public IList<BillDto> Bills { get; set; }

    public int OrdersProcessedCount { get; set; }

    public int SkippedNotConfiguredCount { get; set; }
}
