/*
 * Request to invite customers by e-mail: the named customers, the message model and a role id.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Email
{
    public class InviteCustomerEmailDto
    {
        public IList<NameDto> Customers { get; set; }
        public EmailModel EmailModel { get; set; }
        public long RoleId { get; set; }
    }
}
