/*
 * Result of completing verification: a flag, plus the ids of the items still unverified.
 */
namespace OMS.Models.Shared.PickOrder;

public class CompleteVerificationResult
{
    public bool HasUnverifiedItems { get; set; }
    public IList<long> UnverifiedItemIds { get; set; }
}
