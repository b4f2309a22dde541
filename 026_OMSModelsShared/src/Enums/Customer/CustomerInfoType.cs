using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Customer;

/// <summary>
/// Contact info kinds. Captions are upper case for display.
/// </summary>
public enum CustomerInfoType
{
    [Description("MAIN PHONE")] MainPhone,
    [Description("WORK PHONE")] WorkPhone,
    [Description("HOME PHONE")] HomePhone,
    [Description("MOBILE")] Mobile,
    [Description("EMAIL")] Email,
    [Description("FAX")] Fax,
    [Description("ALT. PHONE")] AltPhone,
    [Description("ALT. MOBILE")] AltMobile,
    [Description("ALT. FAX")] AltFax,
    /// <summary>
    /// Captions start at ALT. EMAIL 2 and OTHER 2, so there is no caption numbered 1.
    /// </summary>
    [Description("ALT. EMAIL 2")] AltEmail2,
    [Description("LINKEDIN")] LinkedIn,
    [Description("FACEBOOK")] Facebook,
    [Description("TWITTER")] Twitter,
    [Description("URL 1")] Url1,
    [Description("URL 2")] Url2,
    [Description("URL 3")] Url3,
    [Description("URL 4")] Url4,
    [Description("SKYPE ID")] SkypeId,
    [Description("OTHER 2")] Other2,
    [Description("OTHER 3")] Other3
}
