/*
 * Email model part that gives the order's id, number, customer and sales representative, plus a
 * settable company name from settings.
 */
namespace OMS.Shared.Common.Models.Emails;

public interface IEmailWithCustomer
{
    long? Id { get; }

    long? CustomerId { get; }

    string Number { get; }

    long? SalesRepresentativeId { get; }

    string CompanyNameSettings { get; set; }

}
