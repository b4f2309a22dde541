/*
 * An NHibernate interceptor that stamps UpdateDate with the current UTC time whenever an entity
 * that already has an id is saved or flushed as dirty. OnFlushDirty and OnSave both route the
 * entity's state array into SetBaseProperties. SQL passes through OnPrepareStatement unchanged.
 */
using System;
using System.Collections.Generic;
using NHibernate;
using NHibernate.SqlCommand;
using NHibernate.Type;

namespace OMS.Client.Data.Core;

public class DataInterceptor : EmptyInterceptor
{
    private const string UpdateDateProperty = "UpdateDate";

    public DataInterceptor()
    {}

    public override bool OnFlushDirty(object entity
        , object id
        , object[] currentState
        , object[] previousState
        , string[] propertyNames
        , IType[] types)
    {
        return SetBaseProperties(currentState, propertyNames, id);
    }

    public override bool OnSave(object entity
        , object id
        , object[] state
        , string[] propertyNames
        , IType[] types)
    {
        return SetBaseProperties(state, propertyNames, id);
    }

    /// <summary>
    /// Writes into the state array NHibernate will persist, not into the entity object. Because
    /// IndexOf returns -1 for a missing name, every entity that reaches this with an id needs an
    /// UpdateDate property.
    /// </summary>
    private bool SetBaseProperties(IList<object> state, string[] propertyNames, object id)
    {
        if (id != null)
        {
            // for updates
            var now = DateTime.UtcNow;

            var updateIndex = Array.IndexOf(propertyNames, UpdateDateProperty);

            state[updateIndex] = now;
        }

        // Always returns true, which tells NHibernate the state may have changed and must be
        // reread.
        return true;
    }

    public override SqlString OnPrepareStatement(SqlString sql)
    {
        return sql;
    }
}
