namespace OMS.Models.Shared.Payment;

/// <summary>
/// Payment refreshed after a bulk reallocation. Written from its caller, which only carries it in
/// BulkReallocationResultDto.RefreshedPayments and reads no member of it.
/// </summary>
public class PaymentForReallocationDto
{
}
