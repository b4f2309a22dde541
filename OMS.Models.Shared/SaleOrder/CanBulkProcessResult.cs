/*
 * Lists the orders a bulk process cannot handle, grouped by reason: validation errors, contract
 * lock, deposit restrictions, or a per-order blocked result. Every list starts empty, so callers
 * can add to it without null checks.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.SaleOrder.ProcessingRestrictions;

namespace OMS.Models.Shared.SaleOrder;

public class CanBulkProcessResult
{
    public CanBulkProcessResult()
    {
        SaleOrderWithValidationErrors = new List<NameDto>();
    }

    public IList<NameDto> SaleOrderWithValidationErrors { get; set; }
    public IList<NameDto> SaleOrderBlockedByContractLock { get; set; } = new List<NameDto>();
    public IList<SaleOrderProcessingRestrictionsDto> SaleOrderBlockedByDeposit { get; set; } = new List<SaleOrderProcessingRestrictionsDto>();
    public IList<BulkProcessOrderResult> BlockedOrders { get; set; } = new List<BulkProcessOrderResult>();
}
