/*
 * Maps raw draft fields onto an EmailModel meant to be sent as-is, with no body parsing and no PDF
 * attachment.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;

namespace OMS.Managers.Email.OutlookDraft;

public class OutlookDraftEmailModelFactory
{
    /// <summary>
    /// The HTML body fills both Body and HtmlBody. To stays a single string while Copy and
    /// BlindCopy are split into arrays, and a null fileIds becomes an empty list.
    /// </summary>
    public EmailModel Build(string? subject, string? htmlBody, string? to, string? copy, string? blindCopy,
        long? entityId, BusinessObjectType businessObjectType, long? userId, long? emailTemplateId, IList<long>? fileIds)
    {
        return new EmailModel
        {
            Subject = subject,
            HtmlBody = htmlBody,
            Body = htmlBody,
            NeedToParseEmailBody = false,
            NeedToAttachPdf = false,
            To = to,
            Copy = Split(copy),
            BlindCopy = Split(blindCopy),
            EntityId = entityId,
            BusinessObjectType = businessObjectType,
            UserId = userId,
            EmailTemplateId = emailTemplateId,
            FileIds = fileIds ?? new List<long>()
        };
    }

    /// <summary>
    /// A null input stays null, while separators with nothing between them produce no empty
    /// entries; a string of only separators gives an empty array.
    /// </summary>
    private string[]? Split(string? recipients)
    {
        return recipients?.Split(GlobalConstants.EmailSeparators, StringSplitOptions.RemoveEmptyEntries);
    }
}
