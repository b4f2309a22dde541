namespace OMS.Shared.Common.Enums.Item;

/// <summary>
/// How an item's selling price is worked out, as the server's item carries it. The client code only
/// copies the value from one item model to another, so no member is named here yet.
/// </summary>
public enum PriceCalculationType
{
}
