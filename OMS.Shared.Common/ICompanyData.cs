/*
 * Declares settable company profile properties: contact and address strings, a nullable Id and
 * logo file id, and two enum settings for customer and vendor PDFs.
 */
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.Vendor;

namespace OMS.Shared.Common
{
    public interface ICompanyData
    {
        string CompanyLogoUrl { get; set; }
        string CompanyName { get; set; }
        string CompanySlogan { get; set; }
        string CompanyEmail { get; set; }
        string CompanyPhone { get; set; }
        string CompanyFax { get; set; }
        string CompanyWebsite { get; set; }
        string CompanyHeadquatersAddress { get; set; }
        string CompanyWharehouseAddress { get; set; }

        long? Id { get; set; }
        /// <summary>
        /// CompanyLogoFileId sits beside CompanyLogoUrl, and the two can be set independently.
        /// </summary>
        long? CompanyLogoFileId { get; set; }

        CustomerSettingsInPdf UseCustomerCompanySettings { get; set; }
        VendorSettingsInPdf UseVendorCompanySettings { get; set; }
    }
}
