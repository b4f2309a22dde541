/*
 * Abstract base row carrying company branding and contact fields shared by report rows, plus an
 * optional record id and a logo file reference. The class and each of its properties carry
 * DevExpress object-binding highlight attributes, so they stand out in the report designer's data
 * source wizard.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.Vendor;

namespace OMS.Reports.DataSources;

[HighlightedClass]
public abstract class BaseReportRow : ICompanyLogo, ICompanyData
{
    [HighlightedMember]
    public string CompanyLogoUrl { get; set; }
    [HighlightedMember]
    public string CompanyName { get; set; }
    [HighlightedMember]
    public string CompanySlogan { get; set; }
    [HighlightedMember]
    public string CompanyEmail { get; set; }
    [HighlightedMember]
    public string CompanyPhone { get; set; }
    [HighlightedMember]
    public string CompanyFax { get; set; }
    [HighlightedMember]
    public string CompanyWebsite { get; set; }
    [HighlightedMember]
    public string CompanyHeadquatersAddress { get; set; }
    [HighlightedMember]
    public string CompanyWharehouseAddress { get; set; }

    [HighlightedMember]
    public long? Id { get; set; }
    [HighlightedMember]
    public long? CompanyLogoFileId { get; set; }
    /// <summary>
    /// This property holds a reference to an open stream, and nothing in this type reads or
    /// disposes it.
    /// </summary>
    [HighlightedMember]
    public Stream CompanyLogoStream { get; set; }
    [HighlightedMember]
    public CustomerSettingsInPdf UseCustomerCompanySettings { get; set; }
    [HighlightedMember]
    public VendorSettingsInPdf UseVendorCompanySettings { get; set; }
}
