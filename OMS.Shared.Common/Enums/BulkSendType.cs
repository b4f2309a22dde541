/*
 * Chooses the bulk send channel; Sms is 0 and so is the default.
 */
namespace OMS.Shared.Common.Enums;

public enum BulkSendType
{
    Sms,
    Email
}
