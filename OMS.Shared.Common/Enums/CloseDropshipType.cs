/*
 * Dropship close options, explicitly numbered 0 to 2, with no attributes.
 */
namespace OMS.Shared.Common.Enums
{
    public enum CloseDropshipType
    {
        KeepOrderOpen = 0,
        CloseOrder = 1,
        CloseOrderAndCreateRequest = 2
    }
}
