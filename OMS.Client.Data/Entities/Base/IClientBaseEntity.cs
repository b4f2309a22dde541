/*
 * Exposes the client-entity columns without ClientBaseEntity's type argument. IsNew is a default
 * member, so it is reachable only through this interface type.
 */
using System;

namespace OMS.Client.Data.Entities.Base;

public interface IClientBaseEntity
{
    long? Id { get; set; }
    long? RemoteId { get; set; }

    DateTime CreateDate { get; set; }
    DateTime? UpdateDate { get; set; }

    bool Deleted { get; set; }
    string Name { get; set; }
    string Json { get; set; }

    public bool IsNew => !Id.HasValue;
}
