/*
 * Fluent NHibernate helpers that every ClassMap uses for the shared columns. MapBase maps Id,
 * CreateDate, UpdateDate and Deleted. MapClientBase builds on MapBase and adds Name, RemoteId and
 * Json.
 */
using OMS.Client.Data.Entities.Base;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Core;

public static class MappingExtensions
{
    public static ClassMap<TEntity> MapBase<TEntity>(this ClassMap<TEntity> classMap)
        where TEntity : EntityBase
    {
        classMap.Id(x => x.Id)
            .GeneratedBy.Native()
            .Access.Property()
            .CustomType<long>();

        // ReadOnly keeps NHibernate from ever inserting or updating this column, so the database
        // must supply the non-null value itself.
        classMap.Map(x => x.CreateDate).Not.Nullable().ReadOnly();
        classMap.Map(x => x.UpdateDate);
        classMap.Map(x => x.Deleted);

        return classMap;
    }

    public static ClassMap<TEntity> MapClientBase<TEntity>(this ClassMap<TEntity> classMap)
        where TEntity : EntityBase, IClientBaseEntity
    {
        classMap.MapBase();

        classMap.Map(x => x.Name);
        classMap.Map(x => x.RemoteId);
        // The name is bracketed so the column name is quoted.
        classMap.Map(x => x.Json).Column("[Json]");

        return classMap;
    }
}
