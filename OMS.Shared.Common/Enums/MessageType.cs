/*
 * Grades a message as warning, info, error or question; None is zero.
 */
namespace OMS.Shared.Common.Enums
{
    public enum MessageType
    {
        None = 0,
        Warning = 1,
        Info = 2,
        Error = 3,
        Question = 4,
    }
}
