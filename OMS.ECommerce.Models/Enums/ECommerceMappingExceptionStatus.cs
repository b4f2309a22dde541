/*
 * Mapping exception status: None is 0, Open is 1, Resolved is 2.
 */
namespace OMS.ECommerce.Models.Enums
{
    public enum ECommerceMappingExceptionStatus
    {
        None = 0,
        Open = 1,
        Resolved = 2
    }
}
