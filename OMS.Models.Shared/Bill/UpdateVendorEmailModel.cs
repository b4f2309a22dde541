/*
 * Request to change the vendor email on one bill; NewEmail may be null.
 */
namespace OMS.Models.Shared.Bill;

public class UpdateVendorEmailModel
{
    public long BillId { get; set; }
    public string? NewEmail { get; set; }
}
