/*
 * Carries one email subject and body for a list of customers, plus a role id, for a bulk
 * marketplace invitation.
 */
using System.Collections.Generic;
using OMS.Models.Shared.BrandOpportunity;

namespace OMS.Models.Shared.Customer;

public class BulkInviteCustomerToMarketplaceEmailModel
{
    public string EmailSubject { get; set; }
    public string EmailBody { get; set; }
    public IList<SendEmailCustomerModel> Customers { get; set; }
    public long RoleId { get; set; }
}
