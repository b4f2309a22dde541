namespace OMS.Models.Shared.Enums;

/// <summary>
/// How much of an order to load. Values 0 to 9 are implicit, ForEdit is explicitly 11, and 10 is
/// skipped.
/// </summary>
public enum OrderLoadType
{
    Full,
    Short,
    Middle,
    Empty,
    NoItems,
    NoItemsBasicInfo,
    Default,
    None,
    All,
    Normal,

    ForEdit = 11,
    AllReturn = 12,
    Print = 13,
    UpdatePickInfo = 14,
}
