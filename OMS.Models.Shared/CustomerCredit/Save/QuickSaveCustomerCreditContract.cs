/*
 * Edits a few header fields of a credit by its optional id.
 */
namespace OMS.Models.Shared.CustomerCredit.Save;

public class QuickSaveCustomerCreditContract
{
    public long? Id { get; set; }
    public DateTime? ReturnDate { get; set; }
    public string CustomerPO { get; set; }
    public long? CarrierId { get; set; }
}
