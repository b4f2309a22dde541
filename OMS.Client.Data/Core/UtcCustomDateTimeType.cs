/*
 * NHibernate user type for DateTime columns that writes local times as UTC and marks every value
 * read back as UTC. It is immutable, so the copy, replace, assemble and disassemble members hand
 * the value through unchanged.
 */
using System.Data.Common;
using NHibernate;
using NHibernate.Engine;
using NHibernate.SqlTypes;
using NHibernate.UserTypes;

namespace OMS.Client.Data.Core;

/// <summary>
/// Stores a date as UTC and reads it back marked as UTC.
/// </summary>
public class UtcCustomDateTimeType : IUserType
{
    public SqlType[] SqlTypes => new[] { SqlTypeFactory.DateTime };

    public Type ReturnedType => typeof(DateTime);

    public bool IsMutable => false;

    public new bool Equals(object x, object y) => object.Equals(x, y);

    public int GetHashCode(object x) => x?.GetHashCode() ?? 0;

    public object NullSafeGet(DbDataReader rs, string[] names, ISessionImplementor session, object owner)
    {
        var value = NHibernateUtil.DateTime.NullSafeGet(rs, names[0], session);
        // The column stores no kind, so the read value is relabelled UTC without shifting its
        // clock time.
        return value == null ? null : DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc);
    }

    public void NullSafeSet(DbCommand cmd, object value, int index, ISessionImplementor session)
    {
        if (value is DateTime date)
        {
            // Only Local values are converted; Utc and Unspecified values pass through unchanged,
            // so an Unspecified value is taken as already UTC.
            var utc = date.Kind == DateTimeKind.Local ? date.ToUniversalTime() : date;
            NHibernateUtil.DateTime.NullSafeSet(cmd, DateTime.SpecifyKind(utc, DateTimeKind.Unspecified), index, session);
            return;
        }

        // Any value that is not a DateTime, null included, is written as a database null.
        NHibernateUtil.DateTime.NullSafeSet(cmd, null, index, session);
    }

    public object DeepCopy(object value) => value;

    public object Replace(object original, object target, object owner) => original;

    public object Assemble(object cached, object owner) => cached;

    public object Disassemble(object value) => value;
}
