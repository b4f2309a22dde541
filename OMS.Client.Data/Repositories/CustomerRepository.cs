/*
 * Queries customer rows through NHibernate and turns them into shared DTOs for lookups and
 * searches. Lookups filter with an IN restriction on local or remote id. GetDtoByRemoteIds and
 * both search methods convert each entity with JsonObject into CustomerShortDto, and Search then
 * passes those through Map to build CustomerDto. The searches build one QueryOver from the filter:
 * name or phone matching, an optional walk-in restriction, then Skip/Take paging. SaveBulk writes
 * a mixed batch in one stateless-session transaction, inserting new entities before updating
 * existing ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NHibernate.Criterion;
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Customer;
using OMS.Shared.Common.Helpers;

namespace OMS.Client.Data.Repositories;

public class CustomerRepository(DataProvider dataProvider)
    : RepositoryBase<CustomerEntity>(dataProvider), ICustomerRepository
{
    public Task<IList<CustomerEntity>> GetByIds(IList<long> ids)
    {
        return DataProvider
            .QueryOver<CustomerEntity>()
            .WhereRestrictionOn(x => x.Id).IsIn(ids.ToArray())
            .ListAsync<CustomerEntity>();
    }

    public Task<IList<CustomerEntity>> GetByRemoteIds(IList<long> ids)
    {
        return DataProvider
            .QueryOver<CustomerEntity>()
            .WhereRestrictionOn(x => x.RemoteId).IsIn(ids.ToArray())
            .ListAsync<CustomerEntity>();
    }

    public async Task<IList<CustomerShortDto>> GetDtoByRemoteIds(IList<long> ids)
    {
        return (await DataProvider
                .QueryOver<CustomerEntity>()
                .WhereRestrictionOn(x => x.RemoteId).IsIn(ids.ToArray())
                .ListAsync<CustomerEntity>()).Select(x => x.JsonObject())
            .ToList();
    }

    public async Task<IList<CustomerShortDto>> SearchByName(CustomerFilter customerFilter)
    {
        var query = DataProvider.QueryOver<CustomerEntity>();

        // Name serves as the search text. When SearchByPhoneNumberOnly is false it is matched
        // anywhere in Name; when true it is matched only at the end of MainPhone, so typing the
        // last digits of a number finds it.
        if (!string.IsNullOrEmpty(customerFilter.Name) && !customerFilter.SearchByPhoneNumberOnly)
        {
            query.Where(x => x.Name.IsLike(customerFilter.Name, MatchMode.Anywhere));
        }

        if (!string.IsNullOrEmpty(customerFilter.Name) && customerFilter.SearchByPhoneNumberOnly)
        {
            query.Where(x => x.MainPhone.IsLike(customerFilter.Name, MatchMode.End));
        }

        // When IsAnonymous is false, walk-in and regular customers are both returned.
        if (customerFilter.IsAnonymous)
            query.And(x => x.WalkIn);

        // Skip and Take are cast to int, so the filter values must fit in that range.
        query.Skip((int)customerFilter.Skip);
        query.Take((int)customerFilter.Take);

        return (await query.ListAsync<CustomerEntity>()).Select(x => x.JsonObject())
            .ToList();
    }

    public async Task<IList<CustomerDto>> Search(CustomerFilter customerFilter)
    {
        var query = DataProvider.QueryOver<CustomerEntity>();
        // phoneFilter comes from StringHelper.NumericOnly applied to Name, and falls back to
        // CustomerPhone only when Name is null, not when it is empty.
        var phoneFilter = StringHelper.NumericOnly(customerFilter.Name ?? customerFilter.CustomerPhone);

        if (!string.IsNullOrEmpty(customerFilter.Name) && !customerFilter.SearchByPhoneNumberOnly)
        {
            var nameRestriction = Restrictions.InsensitiveLike(Projections.Property<CustomerEntity>(x => x.Name),
                customerFilter.Name,
                MatchMode.Anywhere);
            // A non-empty phoneFilter adds a case-insensitive MainPhone match with OR, so one
            // search text can find customers by either name or number. Otherwise only the name
            // condition applies.
            query.Where(string.IsNullOrEmpty(phoneFilter) ? nameRestriction : Restrictions.Or(
                nameRestriction,
                Restrictions.InsensitiveLike(Projections.Property<CustomerEntity>(x => x.MainPhone),
                    phoneFilter,
                    MatchMode.Anywhere)));
        }

        // Phone-only mode uses phoneFilter, so CustomerPhone can drive the search even when Name
        // is null.
        if (!string.IsNullOrEmpty(phoneFilter) && customerFilter.SearchByPhoneNumberOnly)
        {
            query.Where(x => x.MainPhone
                .IsLike(phoneFilter,
                    MatchMode.Anywhere));
        }

        if (customerFilter.IsAnonymous)
            query.And(x => x.WalkIn);

        query.Skip((int)customerFilter.Skip);
        query.Take((int)customerFilter.Take);

        // Entities become CustomerShortDto first and then CustomerDto through Map, so only the
        // fields Map copies reach the caller.
        return (await query.ListAsync<CustomerEntity>()).Select(x => x.JsonObject())
            .ToList()
            .Select(Map)
            .ToList();
    }

    /// <summary>
    /// Returns price level rows, not customers, filtered by the id of the customer that owns them.
    /// </summary>
    public Task<IList<CustomerPriceLevelEntity>> GetByCustomerIds(IList<long> ids)
    {
        return DataProvider.QueryOver<CustomerPriceLevelEntity>()
            .WhereRestrictionOn(x => x.CustomerId).IsIn(ids.ToArray())
            .ListAsync<CustomerPriceLevelEntity>();
    }

    public CustomerDto Map(CustomerShortDto customerShortDto)
    {
        var customerDto = new CustomerDto();

        customerDto.Id = customerShortDto.Id;
        customerDto.CustomerName = customerShortDto.Name;
        customerDto.MainPhone = customerShortDto.MainPhone;
        // MobilePhone on the result is filled from HomePhone on the short DTO.
        customerDto.MobilePhone = customerShortDto.HomePhone;
        customerDto.CompanyName = customerShortDto.CompanyName;
        customerDto.BillingAddress = customerShortDto.BillingAddress;

        return customerDto;
    }

    public async Task<object> SaveBulk(IList<CustomerEntity> entities)
    {
        // Works like the price level SaveBulk: new entities are inserted first, then existing ones
        // are updated, all in one transaction, and the method returns true only after the commit
        // completes.
        var entitiesToUpdate = entities.Where(x => !x.IsNew).ToList();
        var entitiesToCreate = entities.Where(x => x.IsNew).ToList();

        using (var session = DataProvider.OpenStatelessSession())
        using (var transaction = session.BeginTransaction())
        {
            transaction.Begin();

            foreach (var entity in entitiesToCreate)
                await session.InsertAsync(entity);

            foreach (var entity in entitiesToUpdate)
                await session.UpdateAsync(entity);

            await transaction.CommitAsync();
        }

        return true;
    }
}
