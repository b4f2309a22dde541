using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// How grouped order items are shown; the company setting GroupItemOnOrder holds the member name.
/// Written from its callers (the invoice quick view), so it holds only the member they read.
/// </summary>
public enum GroupExpandType
{
    [Description("Expanded All")]
    ExpandedAll = 0,
}
