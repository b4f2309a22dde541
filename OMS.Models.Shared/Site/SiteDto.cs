using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Site;

/// <summary>
/// A site of the company (the warehouse a user works in) with its address and order rules.
/// </summary>
public class SiteDto
{
    public long? SiteId { get; set; }
    public string SiteName { get; set; }
    public string SiteAddress1 { get; set; }
    public string SiteAddress2 { get; set; }
    public string SiteAddress3 { get; set; }
    public string SiteCity { get; set; }
    public string SiteState { get; set; }
    public string SiteZip { get; set; }
    public string SiteCountry { get; set; }
    public string FormattedAddress { get; set; }

    /// <summary>
    /// The site keeps its stock in several bin locations.
    /// </summary>
    public bool MultiLocationSite { get; set; }

    /// <summary>
    /// The hold state orders of the site start with.
    /// </summary>
    public HoldOnStatus HoldType { get; set; }
}
