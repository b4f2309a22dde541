/*
 * The root entity, with audit dates and a Deleted flag. IsNew stays true until an Id is assigned.
 */
using System;

namespace OMS.Client.Data.Entities.Base;

public class EntityBase
{
    public virtual bool IsNew => !Id.HasValue;

    public virtual long? Id { get; set; }

    public virtual DateTime CreateDate { get; set; }
    public virtual DateTime? UpdateDate { get; set; }

    public virtual bool Deleted { get; set; }
}
