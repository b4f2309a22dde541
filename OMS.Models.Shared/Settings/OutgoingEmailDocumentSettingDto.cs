/*
 * Per-document-type outgoing email row read and cleaned by OutgoingEmailSenderHelper.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notification;

namespace OMS.Models.Shared.Settings;

public class OutgoingEmailDocumentSettingDto
{
    /// <summary>
    /// Both permissions default to true and BccEmails to an empty list, so a fresh row with
    /// TempStore mode is one IsConfigured rejects.
    /// </summary>
    public bool AllowUserToChangeBcc { get; set; } = true;
    public bool AllowUserToChangeSender { get; set; } = true;
    public List<string> BccEmails { get; set; } = new List<string>();
    public BusinessObjectType? DocumentType { get; set; }
    public OutgoingEmailSendFromMode SendFromMode { get; set; }
    public long? SendFromUserId { get; set; }
}
