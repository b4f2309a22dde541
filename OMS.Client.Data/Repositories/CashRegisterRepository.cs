/*
 * Reads cash registers through the shared DataProvider, returning entity lists or DTOs built by
 * JsonObject. Lookups by local Id or RemoteId turn the given ids into an SQL IN list. Name search
 * filters and pages in the database. The hardware lookup loads every row and matches in memory.
 */
using NHibernate;
using NHibernate.Criterion;
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.CashRegister;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Client.Data.Repositories
{
    public class CashRegisterRepository : RepositoryBase<CashRegisterEntity>, ICashRegisterRepository
    {
        public CashRegisterRepository(DataProvider dataProvider) : base(dataProvider) { }

        public Task<IList<CashRegisterEntity>> GetAll()
        {
            var query = DataProvider.QueryOver<CashRegisterEntity>();
            return query.ListAsync();
        }

        public Task<IList<CashRegisterEntity>> GetByIds(IList<long> ids)
        {
            var query = DataProvider.QueryOver<CashRegisterEntity>()
                                    .WhereRestrictionOn(x => x.Id)
                                    .IsIn(ids.ToArray());

            return query.ListAsync();
        }

        public async Task<IEnumerable<CashRegisterDto>> Search(NameFilter filter)
        {
            var query = DataProvider.QueryOver<CashRegisterEntity>();

            if (!string.IsNullOrEmpty(filter.Name))
            {
                // Anywhere wraps the text in wildcards on both sides, so "main" matches "Old main
                // register".
                query.Where(x => x.Name.IsLike(filter.Name, MatchMode.Anywhere));
            }

            // Paging comes from the filter: Skip 20 with Take 10 returns matches 21 to 30.
            query.Skip(filter.Skip);
            query.Take(filter.Take);

            var resultDao = await query.ListAsync();
            var result = resultDao.Select(x => x.JsonObject()).ToList();
            return result;
        }

        public Task<IList<CashRegisterEntity>> GetByRemoteIds(IList<long> ids)
        {
            var query = DataProvider.QueryOver<CashRegisterEntity>()
                                    .WhereRestrictionOn(x => x.RemoteId)
                                    .IsIn(ids.ToArray());

            return query.ListAsync();
        }

        public async Task<CashRegisterDto> LoadByHardwareId(string hardwareId)
        {
            var query = DataProvider.QueryOver<CashRegisterEntity>();
            // The query has no restriction, so every cash register is fetched and converted before
            // the match.
            var resultDao = await query.ListAsync();
            // String equality is ordinal and case-sensitive; returns null when no DTO's HardwareId
            // matches.
            var result = resultDao.Select(x => x.JsonObject()).FirstOrDefault(x => x.HardwareId == hardwareId);
            return result;
        }
    }
}
