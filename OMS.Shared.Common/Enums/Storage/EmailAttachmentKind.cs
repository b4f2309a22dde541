/*
 * Kinds of email attachment. Regular is 0 and the default.
 */
namespace OMS.Shared.Common.Enums.Storage;

public enum EmailAttachmentKind
{
    Regular = 0,
    InlineBody = 1,
    RawEmailSource = 2
}
