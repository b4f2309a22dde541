using OMS.Models.Shared.User;

namespace OMS.Models.Shared.PickOrder;

/// <summary>
/// Checker row with tote counts in each verification stage.
/// </summary>
public class CheckerAssignedCountsDto : UserListItemDto
{
    /// <summary>
    /// Temporary tote with status = 'PendingVerification'. User can take it.
    /// </summary>
    public int PendingVerificationCount { get; set; }

    /// <summary>
    /// Temporary totes taken by the user.
    /// </summary>
    public int InCheckingCount { get; set; }

    /// <summary>
    /// Temporary totes already verified by the user but not yet moved to preparation.
    /// </summary>
    public int VerifiedNotPickedCount { get; set; }
}
