/*
 * Dimension used for auto-resolving: None to Jamb are 0 to 3, and NotResolved is 4.
 */
namespace OMS.Models.Shared.Enums.SaleOrder.CreateRequirements;
public enum AutoResolveDimensionBy
{
    None,
    Height,
    Width,
    Jamb,

    NotResolved = 4
}
