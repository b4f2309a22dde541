/*
 * Reads SaleRepresentativeEntity rows through NHibernate QueryOver. It can return all rows, rows
 * by Id or by RemoteId, or the results of a paged name search whose entities are turned into
 * SalesRepresentativeDto objects through JsonObject.
 */
using OMS.Client.Data.Entities;
using OMS.Client.Data.Core;
using OMS.Models.Shared.Dictionaries.SaleRep;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Models.Shared.Base.Filter;
using NHibernate.Criterion;
using NHibernate.Linq;

namespace OMS.Client.Data.Repositories;

public class SaleRepresentativeRepository : RepositoryBase<SaleRepresentativeEntity>,
    ISaleRepresentativeRepository
{
    public SaleRepresentativeRepository(DataProvider dataProvider) : base(dataProvider)
    {
    }

    /// <summary>
    /// Gets all SaleRepresentative from database
    /// </summary>
    /// <returns></returns>
    public Task<IList<SaleRepresentativeEntity>> GetAll()
        => DataProvider.QueryOver<SaleRepresentativeEntity>()
            .ListAsync();

    /// <summary>
    /// Gets SaleRepresentative with specific ids from database
    /// </summary>
    /// <param name="ids"></param>
    /// <returns></returns>
    public Task<IList<SaleRepresentativeEntity>> GetByIds(IList<long> ids)
        => DataProvider.QueryOver<SaleRepresentativeEntity>()
            .WhereRestrictionOn(x => x.Id)
            .IsIn(ids.ToArray())
            .ListAsync();

    /// <summary>
    /// Gets SaleRepresentative with specific remotids from database
    /// </summary>
    /// <param name="ids"></param>
    /// <returns></returns>
    public Task<IList<SaleRepresentativeEntity>> GetByRemoteIds(IList<long> ids)
        => DataProvider.QueryOver<SaleRepresentativeEntity>()
            .WhereRestrictionOn(x => x.RemoteId)
            .IsIn(ids.ToArray())
            .ListAsync();

    
    /// <summary>
    /// When Name is empty or null, every row is paged; otherwise only names that contain the text
    /// anywhere are kept, through a SQL LIKE with wildcards at both ends. Skip 20 with Take 10
    /// returns at most rows 21 to 30 of the filtered set, in whatever order the database yields,
    /// since no ordering is added.
    /// </summary>
    public async Task<IList<SalesRepresentativeDto>> Search(NameFilter customerFilter)
    {
        var query = DataProvider.QueryOver<SaleRepresentativeEntity>();
        if (!string.IsNullOrEmpty(customerFilter.Name))
        {
            // QueryOver.Where adds the restriction to the same query object, so nothing is lost by
            // ignoring its return value.
            query.Where(x => x.Name.IsLike(customerFilter.Name, MatchMode.Anywhere));
        }

        query.Skip(customerFilter.Skip);
        query.Take(customerFilter.Take);

        return (await query.ListAsync()).Select(x => x.JsonObject()).ToList();
    }
}
