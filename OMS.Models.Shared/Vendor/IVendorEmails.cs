/*
 * Vendor id with replaceable lists of vendor and vendor rate emails.
 */
namespace OMS.Models.Shared.Vendor;

public interface IVendorEmails
{
    public long VendorId { get; }
    public IList<string> VendorEmails { get; set; }
    public IList<string> VendorRateEmails { get; set; }
}
