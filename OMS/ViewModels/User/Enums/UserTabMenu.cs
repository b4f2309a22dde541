/*
 * User edit tabs: basic details and SMTP settings.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.ViewModels.User.Enums;

public enum UserTabMenu
{
    BasicDetails = 0,
    SmtpSettings = 1
}
