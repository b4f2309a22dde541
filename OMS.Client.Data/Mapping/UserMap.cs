/*
 * Maps UserEntity to the Users table with the shared client columns plus a bracketed Email column.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using FluentNHibernate.Mapping;

namespace OMS.Client.Data.Mapping;

public class UserMap: ClassMap<UserEntity>
{
    public UserMap()
    {
        Table("[Users]");

        this.MapClientBase();

        Map(x => x.Email).Column("[Email]");
    }
}
