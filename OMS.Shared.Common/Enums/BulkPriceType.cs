using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// Which item-master price a bulk price write sets.
/// </summary>
public enum BulkPriceType
{
    [Description("MSRP")]
    Msrp = 0,
    [Description("Case Price")]
    CasePrice = 1,
}
