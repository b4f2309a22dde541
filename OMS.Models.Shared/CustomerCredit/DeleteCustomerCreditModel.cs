/*
 * Input for deleting a credit, with an optional reason and notes.
 */
namespace OMS.Models.Shared.CustomerCredit;

public class DeleteCustomerCreditModel
{
    public long? Id { get; set; }
    public long? DeletionReasonId { get; set; }
    public string Notes { get; set; }
}
