/*
 * Two production request numbering modes; Immediate is 0 and so the default.
 */
namespace OMS.Shared.Common.Enums
{
    public enum ProductionRequestNumbering
    {
        Immediate,
        DeferUntilStamped
    }
}
