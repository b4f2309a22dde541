/*
 * Attention-needed header fields: the reason's id, name and description, plus the created date and
 * user name; the id and date are nullable.
 */
using System;

namespace OMS.Models.Shared.Interfaces;

public interface IAttentionNeededHeaderDto
{
    long? AttentionNeededReasonId { get; set; }
    string AttentionNeededReasonName { get; set; }
    string AttentionNeededReasonDescription { get; set; }
    DateTime? AttentionNeededCreatedDate { get; set; }
    string AttentionNeededUserName { get; set; }
}
