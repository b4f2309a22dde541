namespace OMS.Models.Shared.Payment;

/// <summary>
/// One problem found while validating a bulk reallocation.
/// </summary>
public class ValidationIssueDto
{
    public string Message { get; set; }
}
