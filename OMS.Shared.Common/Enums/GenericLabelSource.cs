namespace OMS.Shared.Common.Enums;

public enum GenericLabelSource
{
    /// <summary>
    /// None is 0, meaning the label has no pick source.
    /// </summary>
    None         = 0,
    ShipOrder    = 1,  // pick wave built from a filtered Ship Order List cache
    LocationTag  = 2,  // source location tag picked into a new pick order
}
