/*
 * Reports the outcome of a sale order save: the saved id and number, and purchase order and ship
 * order counts or ids. It also reports account lock, contract lock and processing blocks, each as
 * a flag with a message, totals or a detail object. Errors starts as an empty list, so it can be
 * appended to without a null check.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.SaleOrder.ProcessingRestrictions;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.SaleOrder.Save;

public class SaveSaleOrderResult : IErrorsResult
{

    public long? UniquePoDraftId { get; set; }
    public long SaleOrderId { get; set; }
    public string SaleOrderNumber { get; set; }
    public bool HasRelatedProductionRequests { get; set; }
    public long? ShipOrderId { get; set; }
    public bool AutoOpenShipOrder { get; set; }
    public long DraftPOCount { get; set; }
    public long AttentionPOCount { get; set; }
    public long? UniquePoAttentionId { get; set; }
    public bool OrderNotSaved { get; set; }

    public bool AccountLockBlocked { get; set; }
    public string AccountLockBlockMessage { get; set; }

    public bool ContractLockBlocked { get; set; }
    public string ContractLockBlockMessage { get; set; }
    /// <summary>
    /// A non-nullable enum, so it holds its default value even when ContractLockBlocked is false.
    /// </summary>
    public ContractLockBlockReason ContractLockBlockReason { get; set; }
    public decimal? ContractLockedTotal { get; set; }
    public decimal? ContractLockCurrentTotal { get; set; }

    public bool ProcessingBlocked { get; set; }
    public SaleOrderProcessingRestrictionsDto ProcessingRestrictions { get; set; }

    public string ErrorKey { get; set; }

    public IList<string> Errors { get; set; } = new List<string>();
}
