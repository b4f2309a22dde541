namespace OMS.Models.Shared.ShipOrder;

/// <summary>
/// The past-due check of an order: whether it passed and the message that explains it.
/// </summary>
public class PastDueOrderValidationDetailsDto
{
    public bool Success { get; set; }

    public string Message { get; set; }
}
