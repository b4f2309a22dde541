/*
 * Contact details for a lead, built on BaseDto: customer name, address text, contact name, email
 * and phone.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Workspace.Lead
{
    public class LeadCustomerDto : BaseDto
    {
        public string CustomerName { get; set; }
        public string Address { get; set; }
        public string ContactName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
    }
}
