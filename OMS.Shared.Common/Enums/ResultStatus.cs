/*
 * Result states numbered 0 to 3; Deleted's explicit 3 matches its implicit value.
 */
namespace OMS.Shared.Common.Enums
{
    public enum ResultStatus
    {
        None = 0,
        Success,
        Failed,

        Deleted = 3
    }
}
