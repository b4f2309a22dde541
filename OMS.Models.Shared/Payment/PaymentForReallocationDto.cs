namespace OMS.Models.Shared.Payment;

/// <summary>
/// Payment refreshed after a bulk reallocation. Its caller only carries it in
/// BulkReallocationResultDto.RefreshedPayments and reads no member of it.
/// </summary>
public class PaymentForReallocationDto
{
}
