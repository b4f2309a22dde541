/*
 * One invoice offered for a return, with its ship orders, returnable line count and recommendation
 * flag, plus eligibility.
 */
namespace OMS.Models.Shared.CustomerCredit.InvoiceReturn;

public class InvoiceReturnCandidateDto
{
    public long InvoiceId { get; set; }
    public string Number { get; set; }
    public DateTime InvoiceDate { get; set; }
    public string CustomerPO { get; set; }
    public decimal Amount { get; set; }
    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public IList<string> ShipOrderNumbers { get; set; } = new List<string>();
    public int ReturnableItemCount { get; set; }
    public bool IsRecommended { get; set; }
    public string RecommendationLabel { get; set; }
    /// <summary>
    /// Defaults to true, so a candidate counts as eligible unless code sets it false and, most
    /// likely, fills NotEligibleReason.
    /// </summary>
    public bool IsEligibleForReturn { get; set; } = true;
    public string NotEligibleReason { get; set; }
}
