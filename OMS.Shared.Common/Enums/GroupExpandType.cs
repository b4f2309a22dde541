using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// How grouped order items are shown; the company setting GroupItemOnOrder holds the member name.
/// It holds only the member its callers (the invoice quick view) read.
/// </summary>
public enum GroupExpandType
{
    [Description("Expanded All")]
    ExpandedAll = 0,
}
