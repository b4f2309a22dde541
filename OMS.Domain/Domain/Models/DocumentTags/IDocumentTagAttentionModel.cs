/*
 * Describes a document carrying a tag and an attention-needed record.
 */
using System;

namespace OMS.Domain.Models.DocumentTags
{
    public interface IDocumentTagAttentionModel
    {
        /// <summary>
        /// Id and Number are read-only. The tag and attention fields below are settable, so callers
        /// can fill them after the document is loaded.
        /// </summary>
        long? Id { get; }

        string Number { get; }

        long? TagId { get; set; }

        string TagName { get; set; }

        string TagColor { get; set; }

        long? AttentionNeededReasonId { get; set; }

        string AttentionNeededReasonName { get; set; }

        string AttentionNeededReasonDescription { get; set; }

        DateTime? AttentionNeededCreatedDate { get; set; }

        string AttentionNeededUserName { get; set; }
    }
}
