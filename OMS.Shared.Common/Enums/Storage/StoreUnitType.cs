namespace OMS.Shared.Common.Enums.Storage;

/// <summary>
/// Kind of store unit a number-generation setting of BusinessObjectType.StoreUnit is for (its SubType).
/// </summary>
public enum StoreUnitType
{
    Pallet = 1,
    Box = 2,
}
