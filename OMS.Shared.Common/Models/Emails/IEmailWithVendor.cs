/*
 * Email model part that gives a vendor id and a settable company name from settings.
 */
namespace OMS.Shared.Common.Models.Emails;

public interface IEmailWithVendor
{
    long? VendorId { get; }

    string CompanyNameSettings { get; set; }

}
