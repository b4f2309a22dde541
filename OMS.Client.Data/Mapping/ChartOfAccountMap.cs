/*
 * Maps ChartOfAccountEntity to ChartOfAccounts with the shared client columns plus two enum
 * columns.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Models.Shared.Enums.ChartOfAccounts;
using FluentNHibernate.Mapping;
using OMS.Shared.Common.Enums.ChartOfAccounts;

namespace OMS.Client.Data.Mapping;

public class ChartOfAccountMap : ClassMap<ChartOfAccountEntity>
{
    public ChartOfAccountMap()
    {
        Table("[ChartOfAccounts]");

        this.MapClientBase();

        // CustomType with the enum type stores the values as numbers rather than Fluent
        // NHibernate's default enum names.
        Map(x => x.AccountType).CustomType<DefaultAccountTypes>();
        Map(x => x.DefaultForType).CustomType<DefaultChartOfAccountTypes>();
    }
}
