/*
 * Recipient kinds To, Cc and Bcc, numbered 0 to 2 with no attributes.
 */
namespace OMS.Shared.Common.Enums
{
    public enum RecipientKind
    {
        To,
        Cc,
        Bcc
    }
}
