/*
 * Short view of a customer contact card with its title, email, phones, fax, sale order flag and
 * contact group. NestedLevel, IsParent, IsGroup and CheckedByDefault describe where the card sits
 * in a nested contact list.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer;

public class CustomerContactCardShortDto : BaseDto
{
    public long? CustomerId { get; set; }
    public string ContactName { get; set; }
    public string Title { get; set; }
    public string Email { get; set; }
    public bool SaleOrder { get; set; }
    public string Phone { get; set; }
    public string Phone2 { get; set; }
    public string Mobile { get; set; }
    public string Fax { get; set; }
    public long? CustomerContactGroupId { get; set; }
    public string CustomerContactGroupName { get; set; }

    public int NestedLevel { get; set; }

    public bool IsParent { get; set; }
    public bool IsGroup { get; set; }
    public bool CheckedByDefault { get; set; }

    /// <summary>
    /// Joins the group name and the contact name with a space. For example, group Billing and
    /// contact Accounts give "Billing Accounts", and a null group gives " Accounts".
    /// </summary>
    public override string ToString()
    {
        return CustomerContactGroupName + " " + ContactName;
    }
}
