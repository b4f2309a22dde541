/*
 * Read-only display row copied from a SaleOrderProcessingApprovalDto: the restriction type, status
 * and amount, plus who requested and who decided the approval, when and why. All values are taken
 * once in the constructor and cannot change afterwards.
 */
using OMS.Models.Shared.SaleOrder.ProcessingRestrictions;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Customer.CustomerAccountVerification.Models;

public class CustomerAccountVerificationApprovalRow
{
    public CustomerAccountVerificationApprovalRow(SaleOrderProcessingApprovalDto dto)
    {
        RestrictionType = dto.RestrictionType;
        Status = dto.Status;
        Amount = dto.Amount;
        RequestedByUserName = dto.RequestedByUserName;
        RequestedAt = dto.RequestedAt;
        RequestReason = dto.RequestReason;
        DecidedByUserName = dto.DecidedByUserName;
        DecidedAt = dto.DecidedAt;
        DecisionReason = dto.DecisionReason;
    }

    public SaleOrderProcessingRestrictionType RestrictionType { get; }
    public SaleOrderProcessingApprovalStatus Status { get; }
    public decimal? Amount { get; }
    public string? RequestedByUserName { get; }
    public DateTime? RequestedAt { get; }
    public string? RequestReason { get; }
    public string? DecidedByUserName { get; }
    public DateTime? DecidedAt { get; }
    public string? DecisionReason { get; }

    /// <summary>
    /// Judged only by DecidedAt; Status and DecidedByUserName are not consulted.
    /// </summary>
    public bool IsDecided => DecidedAt.HasValue;
}
