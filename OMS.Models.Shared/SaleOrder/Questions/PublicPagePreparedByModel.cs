/*
 * Bundles a contact name, email and phone as three plain strings.
 */
namespace OMS.Models.Shared.SaleOrder.Questions;

public class PublicPagePreparedByModel
{
    public string Name { get; set; }

    public string Email { get; set; }

    public string Phone { get; set; }
}
