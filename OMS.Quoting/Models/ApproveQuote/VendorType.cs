/*
 * Vendor groupings for quote approval; each Description holds an upper-case heading text, and None
 * is the zero default value.
 */
using System.ComponentModel;
using OMS.Domain.Enums;
using OMS.Quoting.Models.Enums;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Helpers.Interfaces;

namespace OMS.Quoting.Models.ApproveQuote;

public enum VendorType
{
    [Description("NONE")]
    None,

    [Description("QUOTED VENDORS")]
    Quoted,

    [Description("RELATED VENDORS")]
    Related,

    [Description("NOT QUOTED VENDORS")]
    NotQuoted,
}
