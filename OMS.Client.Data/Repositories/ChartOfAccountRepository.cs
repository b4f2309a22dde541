/*
 * Queries the chart of accounts and returns short-info DTOs built by JsonObject. Most searches run
 * synchronously on DataProvider.Session and page with the filter's Skip and Take. The searches
 * take optional name text and two type lists, AccountType and DefaultForType values. They either
 * keep accounts matching those lists or exclude them. RemoteId lookup is asynchronous and returns
 * entities.
 */
using NHibernate.Criterion;
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Enums.ChartOfAccounts;
using OMS.Models.Shared.Filter.ChartOfAccount;
using OMS.Shared.Common.Enums.ChartOfAccounts;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;


namespace OMS.Client.Data.Repositories
{
    public class ChartOfAccountRepository : RepositoryBase<ChartOfAccountEntity>, IChartOfAccountRepository
    {
        public ChartOfAccountRepository(DataProvider dataProvider) : base(dataProvider) { }

        public IList<ChartOfAccountShortInfoDto> SearchByName(NameFilter filter)
        {
            // The filter is checked before the query is built.
            CheckFilterParams(filter);

            var query = DataProvider.Session.QueryOver<ChartOfAccountEntity>();

            if (!string.IsNullOrEmpty(filter.Name))
            {
                // Exact adds no wildcards, so this acts as equality unless the name itself holds
                // LIKE wildcard characters.
                query.WhereRestrictionOn(x => x.Name).IsLike(filter.Name, matchMode: MatchMode.Exact);
            }

            var result = query.Skip(filter.Skip).Take(filter.Take).List().Select(x => x.JsonObject()).ToList();

            return result;
        }

        public ChartOfAccountShortInfoDto LoadByName(string name)
        {

            // Take(1) keeps SingleOrDefault from throwing when several accounts share a name.
            var query = DataProvider.Session.QueryOver<ChartOfAccountEntity>()
                                            .WhereRestrictionOn(x => x.Name).IsLike(name, matchMode: MatchMode.Exact)
                                            .Take(1);

            var dao = query.SingleOrDefault();
            // Returns null when no account has that name.
            var result = dao?.JsonObject();
            
            return result;
        }

       
        public IList<ChartOfAccountShortInfoDto> SearchByNameWithType(ChartOfAccountFilter filter)
        {
            var query = DataProvider.Session.QueryOver<ChartOfAccountEntity>();

            if (!string.IsNullOrEmpty(filter.Name))
            {
                query.AndRestrictionOn(x => x.Name).IsLike(filter.Name, matchMode: MatchMode.Anywhere);
            }

            // With both lists given, extended search matches either list and normal search must
            // match both. With Types {A} and ChartOfAccountTypes {B}, extended keeps accounts of
            // type A or default for B, and normal keeps only accounts that are both. With one
            // list, both modes apply the same single IN. With neither, no type restriction is
            // added.
            if (filter.ExtendedSearch)
            {
                if (filter.Types?.Count > 0 && filter.ChartOfAccountTypes?.Count > 0)
                {
                    query.And(Restrictions.Or(Restrictions.In(Projections.Property<ChartOfAccountEntity>(x => x.AccountType), filter.Types.ToArray()),
                        Restrictions.In(Projections.Property<ChartOfAccountEntity>(x => x.DefaultForType),
                        filter.ChartOfAccountTypes.ToArray())));
                }
                else
                    if (filter.Types?.Count > 0 && (filter.ChartOfAccountTypes is null || filter.ChartOfAccountTypes.Count == 0))
                    {
                        query.AndRestrictionOn(x => x.AccountType).IsIn(filter.Types.ToArray());
                    }
                    else if((filter.Types is null || filter.Types.Count == 0) && filter.ChartOfAccountTypes?.Count > 0)
                    {
                        query.AndRestrictionOn(x => x.DefaultForType).IsIn(filter.ChartOfAccountTypes.ToArray());
                    }
            }
            else
            {
                if (filter.Types?.Count > 0 && filter.ChartOfAccountTypes?.Count > 0)
                {
                    query.And(Restrictions.And(Restrictions.In(Projections.Property<ChartOfAccountEntity>(x => x.AccountType), filter.Types.ToArray()),
                        Restrictions.In(Projections.Property<ChartOfAccountEntity>(x => x.DefaultForType),
                        filter.ChartOfAccountTypes.ToArray())));
                }
                else
                    if (filter.Types?.Count > 0 && (filter.ChartOfAccountTypes is null || filter.ChartOfAccountTypes.Count == 0))
                    {
                        query.AndRestrictionOn(x => x.AccountType).IsIn(filter.Types.ToArray());
                    }
                    else if ((filter.Types is null || filter.Types.Count == 0) && filter.ChartOfAccountTypes?.Count > 0)
                    {
                        query.AndRestrictionOn(x => x.DefaultForType).IsIn(filter.ChartOfAccountTypes.ToArray());
                    }
            }

            // Ordering by Name before Skip and Take gives a fixed order to page through.
            var result = query.OrderBy(x => x.Name).Asc.Skip(filter.Skip).Take(filter.Take).List().Select(x => x.JsonObject()).ToList();

            return result;
        }

        public IList<ChartOfAccountShortInfoDto> SearchByNameWithoutType(ChartOfAccountFilter filter)
        {
            var query = DataProvider.Session.QueryOver<ChartOfAccountEntity>();

            if (!string.IsNullOrEmpty(filter.Name))
            {
                query.AndRestrictionOn(x => x.Name).IsLike(filter.Name, matchMode: MatchMode.Anywhere);
            }

            // Here the lists exclude: accounts whose AccountType is in Types are dropped.
            if (filter.Types?.Count > 0)
            {
                query.AndRestrictionOn(x => x.AccountType).Not.IsIn(filter.Types.ToList());
            }

            if (filter.ChartOfAccountTypes?.Count > 0)
            {
                query.AndRestrictionOn(x => x.DefaultForType).Not.IsIn(filter.ChartOfAccountTypes.ToList());
            }

            // RetailSales accounts are always left out, whatever the filter holds.
            query.And(x => x.AccountType != DefaultAccountTypes.RetailSales);

            // The sort runs in SQL before paging, and the fetched page is sorted again in memory.
            // OrderByDescending replaces Name as the primary key, and the stable sort keeps Name
            // order within each AccountType. For example, types 3,1,3 with names B,A,A give
            // (3,A),(3,B),(1,A).
            var result = query.OrderBy(x => x.AccountType).Desc.ThenBy(x => x.Name).Asc.Skip(filter.Skip).Take(filter.Take).List().Select(x => x.JsonObject()).OrderBy(x => x.Name).OrderByDescending(x => x.AccountType).ToList();

            return result;
        }
        /// <summary>
        /// Matches on RemoteId rather than the local Id and returns entities, not DTOs.
        /// </summary>
        public Task<IList<ChartOfAccountEntity>> GetByRemoteIds(IList<long> ids)
        {
            var query = DataProvider.QueryOver<ChartOfAccountEntity>()
                                    .WhereRestrictionOn(x => x.RemoteId)
                                    .IsIn(ids.ToArray());

            return query.ListAsync();
        }
    }
}
