/*
 * Expiration status filter for reports; None at 0 has an empty Name and Description, while the
 * other two carry matching text.
 */
namespace OMS.Models.Shared.Filter.Reports;

using OMS.Shared.Common.Attributes;
using System.ComponentModel;

public enum ExpirationDateReportStatus
{
    [Name("")]
    [Description("")]
    None=0,
    [Name("Not Expired")]
    [Description("Not Expired")]
    NotExpired = 1,
    [Name("Expired")]
    [Description("Expired")]
    Expired = 2
}
