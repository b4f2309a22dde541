/*
 * Data contracts for processing restrictions on sale orders and the approval flow around them. A
 * summary per order bundles its blocked state, per-restriction amounts, approval history, blockers
 * and validation flags. Preview, request, decide and validation-state models carry input, and
 * matching request and decide models exist for ship order payment approval. An approval result
 * returns a message, an optional notification warning and the refreshed summary.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.SaleOrder.ProcessingRestrictions
{
    public class SaleOrderProcessingRestrictionDto
    {
        public SaleOrderProcessingRestrictionType Type { get; set; }
        /// <summary>
        /// IsBlocking and IsOverridden are independent flags, and no property here combines them.
        /// </summary>
        public bool IsBlocking { get; set; }
        public bool IsOverridden { get; set; }
        /// <summary>
        /// Required, paid and remaining amounts are all plain settable values. Nothing here derives
        /// RemainingAmount from the other two, so whoever fills the DTO must keep them consistent.
        /// </summary>
        public decimal RequiredAmount { get; set; }
        public decimal PaidAmount { get; set; }
        public decimal RemainingAmount { get; set; }
        /// <summary>
        /// The deposit and shipping figures are nullable, so they can be left unset for a
        /// restriction that has none.
        /// </summary>
        public decimal? DepositPercent { get; set; }
        public decimal? DepositDue { get; set; }
        public decimal? ShippingDue { get; set; }
        public decimal? DepositRequired { get; set; }
        public decimal? DepositPaid { get; set; }
        public decimal? ShippingRequired { get; set; }
        public decimal? ShippingPaid { get; set; }
    }

    public class SaleOrderProcessingApprovalDto
    {
        public Guid Id { get; set; }
        public SaleOrderProcessingRestrictionType RestrictionType { get; set; }
        public SaleOrderProcessingApprovalStatus Status { get; set; }
        public decimal OrderTotal { get; set; }
        public decimal? Amount { get; set; }
        public string RequestedByUserName { get; set; }
        public DateTime? RequestedAt { get; set; }
        public string RequestReason { get; set; }
        public string DecidedByUserName { get; set; }
        public DateTime? DecidedAt { get; set; }
        public string DecisionReason { get; set; }
        public bool CanDecide { get; set; }
    }

    public class SaleOrderProcessingRestrictionsDto
    {
        public long SaleOrderId { get; set; }
        public string SaleOrderNumber { get; set; }
        public long? CustomerId { get; set; }
        public string CustomerName { get; set; }
        public decimal OrderTotal { get; set; }
        public bool IsBlocked { get; set; }
        public bool CanRequestApproval { get; set; }
        /// <summary>
        /// ApprovalState and DecisionState share one enum type but are set independently of each
        /// other.
        /// </summary>
        public SaleOrderProcessingApprovalState ApprovalState { get; set; }
        public SaleOrderProcessingApprovalState DecisionState { get; set; }
        public bool RequestHoldActive { get; set; }
        public bool HasValidationErrors { get; set; }
        /// <summary>
        /// All three collections start empty, so an order with none of them serializes empty arrays
        /// rather than null.
        /// </summary>
        public IList<string> ProcessingBlockers { get; set; } = new List<string>();
        public IList<SaleOrderProcessingRestrictionDto> Restrictions { get; set; } = new List<SaleOrderProcessingRestrictionDto>();
        public IList<SaleOrderProcessingApprovalDto> Approvals { get; set; } = new List<SaleOrderProcessingApprovalDto>();
    }

    public class PreviewSaleOrderProcessingRestrictionsModel
    {
        public long? SaleOrderId { get; set; }
        public long? CustomerId { get; set; }
        public decimal OrderTotal { get; set; }
        /// <summary>
        /// UnsavedPaymentAmount is a required decimal, while CreditAmount and DepositPercent may be
        /// omitted.
        /// </summary>
        public decimal UnsavedPaymentAmount { get; set; }
        public decimal? CreditAmount { get; set; }
        public decimal? DepositPercent { get; set; }
    }

    public class RequestSaleOrderProcessingApprovalModel
    {
        public long SaleOrderId { get; set; }
        public string Reason { get; set; }
    }

    public class DecideSaleOrderProcessingApprovalModel
    {
        public long SaleOrderId { get; set; }
        /// <summary>
        /// True approves and false declines, with Reason recorded alongside. The ship order model
        /// below uses the same shape.
        /// </summary>
        public bool Approve { get; set; }
        public string Reason { get; set; }
    }

    public class SaleOrderProcessingApprovalResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Kept apart from Message, so one result can carry both an outcome message and a warning.
        /// </summary>
        public string NotificationWarning { get; set; }
        public SaleOrderProcessingRestrictionsDto Restrictions { get; set; }
    }

    public class RequestShipOrderPaymentApprovalModel
    {
        public long ShipOrderId { get; set; }
        public string Reason { get; set; }
    }

    public class DecideShipOrderPaymentApprovalModel
    {
        public long ShipOrderId { get; set; }
        public bool Approve { get; set; }
        public string Reason { get; set; }
    }

    public class SaveSaleOrderValidationStateModel
    {
        public long SaleOrderId { get; set; }
        public bool HasValidationErrors { get; set; }
    }
}
