namespace OMS.Models.Shared.PickOrder;

/// <summary>
/// How the cases of a pick order are confirmed while picking.
/// </summary>
public enum AllowCaseConfirmation
{
    /// <summary>
    /// Each case is confirmed by scanning it.
    /// </summary>
    Scan = 0,
}

/// <summary>
/// The case confirmation of a pick order as it stands on the screen: the mode chosen and a way to
/// start over.
/// </summary>
public interface ICaseConfirmationState
{
    AllowCaseConfirmation Mode { get; }

    void Reset();
}
