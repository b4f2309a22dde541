/*
 * Manufacturing kinds: None at 0, and Door as the only other.
 */
namespace OMS.Shared.Common.Enums.Manufacturing
{
    public enum ManufacturingType
    {
        None = 0,
        Door = 1
    }
}
