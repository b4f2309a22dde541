/*
 * Records a document tag newly put on an entity, identified by type plus a nullable long id and a
 * nullable Guid.
 */
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.UserTask;

public class NewlyAssignedDocumentTag
{
    public BusinessObjectType EntityType { get; set; }

    public long? EntityId { get; set; }

    public Guid? EntityUid { get; set; }

    public long DocumentTagId { get; set; }
}
