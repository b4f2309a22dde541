/*
 * Records who deleted something, when, why, and any notes; every field may be null.
 */
namespace OMS.Models.Shared.CustomerCredit;

public class DeletionInfoDto
{
    public long? DeletedByUserId { get; set; }
    public string DeletedByUserName { get; set; }
    public DateTime? DeletedDate { get; set; }
    public long? DeletionReasonId { get; set; }
    public string DeletionReasonName { get; set; }
    public string Notes { get; set; }
}
