namespace OMS.Shared.Common.Enums;

/// <summary>
/// Regular is 0, so it is what an unset state reads as.
/// </summary>
public enum BusinessObjectState
{
    Regular,
    Draft,
    IsDropShip,
    BackOrder
}
