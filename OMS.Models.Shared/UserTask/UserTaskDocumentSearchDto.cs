/*
 * A document found by search for a task. It adds a raw int object type and int status, entity uid,
 * owner names and type, document and update dates, and an optional total to the inherited name
 * fields.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.UserTask;

public class UserTaskDocumentSearchDto : NameDto
{
    public int ObjectType { get; set; }

    public Guid? EntityUid { get; set; }

    public string EntityOwnerName { get; set; }

    public string EntityOwnerDisplayName { get; set; }

    public string EntityOwnerType { get; set; }

    public DateTime? DocumentDate { get; set; }

    public int? DocumentStatus { get; set; }

    public DateTime? UpdateDate { get; set; }

    public decimal? DocumentTotal { get; set; }
}
