/*
 * Holds the customer credit id, number and customer name returned after creating a return.
 */
namespace OMS.Models.Shared.CreateReturn;

public class CreateReturnResultDto
{
	public long CustomerCreditId { get; set; }
	public string Number { get; set; }
	public string CustomerName { get; set; }
}
