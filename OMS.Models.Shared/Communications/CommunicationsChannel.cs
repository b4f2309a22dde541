/*
 * Channels for customer communications: email, SMS or call, numbered 0 to 2.
 */
namespace OMS.Models.Shared.Communications;

public enum CommunicationsChannel
{
    Email = 0,

    Sms = 1,

    Call = 2,
}
