/*
 * Requests (0) and Quotes (1) tabs, labelled by Description.
 */
using System.ComponentModel;

namespace OMS.Quoting.Models.Enums;

public enum VendorManagementQuotingTabType
{
    [Description("Requests")]
    Requests,
    [Description("Quotes")]
    Quotes
}
