namespace OMS.Domain.Enums;

/// <summary>
/// Whether the application runs in its default mode or in point-of-sale mode.
/// </summary>
public enum ApplicationMode
{
    Default,
    PointOfSale,
}
