/*
 * One sender choice shown to the user, built by BuildSenderOptions.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Settings;

public class OutgoingEmailSenderOption
{
    public OutgoingEmailSenderChoice Choice { get; set; }
    public string Label { get; set; }
    public string Address { get; set; }
}
