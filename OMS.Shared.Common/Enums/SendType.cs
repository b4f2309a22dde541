/*
 * Send channels: None is 0 and Telegram is 1.
 */
namespace OMS.Shared.Common.Enums
{
    public enum SendType
    {
        None = 0,
        Telegram = 1
    }
}
