/*
 * Adds a contact email, password and invite link to the B2B save model for a new customer.
 */
namespace OMS.Models.Shared.Customer
{
    public class NewCustomerB2BSaveModel : CustomerB2bSaveModel
    {
        public string ContactEmail { get; set; }
        public string Password { get; set; }
        public string InviteLink { get; set; }
    }
}
