/*
 * Reads and writes gift card rows through NHibernate, querying via the DataProvider and saving
 * batches through a stateless session. Cards with a RemoteId are what Search and Count page over
 * and count, while LoadNew hands out cards still lacking one, oldest first. NumberUnique checks a
 * card number against existing rows, and SaveBulk writes new and existing cards in one
 * transaction.
 */
namespace OMS.Client.Data.Repositories
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Core;
    using Entities;
    using Interfaces;
    using NHibernate;
    using NHibernate.Criterion;
    using OMS.Models.Shared.Base.Filter;

    public class GiftCardRepository : RepositoryBase<GiftCardEntity>, IGiftCardRepository
    {
        public GiftCardRepository(DataProvider dataProvider)
            : base(dataProvider)
        {
        }

        public Task<IList<GiftCardEntity>> GetByRemoteIds(IList<long> ids)
        {
            return DataProvider.Session.QueryOver<GiftCardEntity>()
                .WhereRestrictionOn(x => x.RemoteId).IsIn(ids.ToArray())
                .ListAsync();
        }

        public Task<GiftCardEntity> GetByNumber(string number)
        {
            // Yields null when no card has this number and fails if more than one does.
            return DataProvider.Session.QueryOver<GiftCardEntity>()
                .Where(x => x.Number == number)
                .SingleOrDefaultAsync();
        }

        public Task<IList<GiftCardEntity>> Search(NameFilter filter)
        {
            // With an empty or null Name the number filter is skipped; otherwise Number must
            // contain it anywhere, ignoring case, so "12" matches "A-1234".
            var result = DataProvider.Session.QueryOver<GiftCardEntity>();
            if (!string.IsNullOrEmpty(filter.Name))
            {
                result = result.WhereRestrictionOn(x => x.Number).IsInsensitiveLike(filter.Name, MatchMode.Anywhere);
            }
            
            return result
                .Where(x => x.RemoteId != null)
                .Skip((int)filter.Skip)
                .Take((int)filter.Take)
                .ListAsync();
        }

        public Task<int> Count(NameFilter filter)
        {
            // Applies the same filters as Search but without paging, so the total agrees with the
            // pages Search returns.
            var result = DataProvider.Session.QueryOver<GiftCardEntity>();
            if (!string.IsNullOrEmpty(filter.Name))
            {
                result = result.WhereRestrictionOn(x => x.Number).IsInsensitiveLike(filter.Name, MatchMode.Anywhere);
            }
            
            return result
                .Where(x => x.RemoteId != null)
                .RowCountAsync();
        }

        /// <summary>
        /// True when no other card has this number. A given remoteId excludes cards sharing it,
        /// else a given id excludes that card, else every card with the number counts: for remoteId
        /// 5, a card with RemoteId 5 is ignored, while one with RemoteId 7 or none makes the result
        /// false.
        /// </summary>
        public bool NumberUnique(string number, long? remoteId, long? id)
        {
            var query = DataProvider.QueryOver<GiftCardEntity>().Where(x => x.Number == number);

            if (remoteId.HasValue)
            {
                // RemoteId is compared for inequality; cards with a null RemoteId are matched
                // explicitly, since SQL inequality against null never holds.
                query = query.Where(x => x.RemoteId != remoteId || x.RemoteId == null);
            }
            else if (id.HasValue)
            {
                query = query.Where(x => x.Id != id);
            }
            
            return query.RowCount() == 0;
        }

        public Task<IList<GiftCardEntity>> LoadNew(int skip, int take)
        {
            // Pages through cards that have no RemoteId yet, ordered by CreateDate ascending.
            return DataProvider.Session.QueryOver<GiftCardEntity>()
                .Where(x => x.RemoteId == null)
                .OrderBy(x => x.CreateDate).Asc
                .Skip(skip)
                .Take(take)
                .ListAsync();
        }

        /// <summary>
        /// Returns a list of gift cards by their primary keys.
        /// </summary>
        public Task<IList<GiftCardEntity>> LoadByIds(long[] ids)
        {
            return DataProvider.Session.QueryOver<GiftCardEntity>()
                .WhereRestrictionOn(x => x.Id)
                .IsIn(ids)
                .ListAsync();
        }

        public async Task<object> SaveBulk(IList<GiftCardEntity> entities)
        {
            // Splits the batch on IsNew, since a stateless session needs an explicit Insert or
            // Update call for each entity.
            var entitiesToUpdate = entities.Where(x => !x.IsNew).ToList();
            var entitiesToInsert = entities.Where(x => x.IsNew).ToList();

            using (var session = DataProvider.OpenStatelessSession())
            {
                using (var transaction = session.BeginTransaction())
                {
                    transaction.Begin();
                    foreach (var entity in entitiesToInsert)
                    {
                        await session.InsertAsync(entity);
                    }

                    foreach (var entity in entitiesToUpdate)
                    {
                        await session.UpdateAsync(entity);
                    }
                    
                    // Nothing is written unless every insert and update succeeds; an exception
                    // skips the commit, and the transaction is disposed uncommitted.
                    await transaction.CommitAsync();
                    return true;
                }
            }
        }
    }
}
