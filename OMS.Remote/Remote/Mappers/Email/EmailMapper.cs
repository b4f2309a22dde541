/*
 * Converts an email log record into the shared email log model, copying each field across
 * unchanged.
 */
using OMS.Models.Shared.Email;

namespace OMS.Remote.Mappers.Email;

public class EmailMapper
{
    public EmailLogModel Map(EmailLogDto contract)
    {
        // The sender address is taken from the record's replied-from address, not from a plain
        // sender field.
        return new EmailLogModel
        {
            To = contract.To,
            From = contract.RepliedFromEmail,
            Subject = contract.Subject,
            Body = contract.Body,
            Copy = contract.Copy,
            BlindCopy = contract.BlindCopy,
            EntityId = contract.EntityId,
            EmailTemplateName = contract.EmailTemplateName,
            Files = contract.Files,
        };
    }
}
