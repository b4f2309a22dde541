/*
 * Extends the statement request with a recipient address, a subject and a body for emailing it.
 */
namespace OMS.Models.Shared.Customer;

public class CreateCustomerStatementEmailModel : CreateCustomerStatementModel
{
    public string Email { get; set; }
    public string EmailSubject { get; set; }
    public string EmailBody { get; set; }
}
