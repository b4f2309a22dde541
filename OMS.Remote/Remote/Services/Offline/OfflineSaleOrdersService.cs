/*
 * Searches and counts sale orders kept in the local repository rather than over HTTP. Each call
 * asks the repository factory for a transaction provider and a sale order repository, then runs
 * one query. The provider's session is closed in a finally block, even when the query throws,
 * before the using declaration disposes the factory result at method end. Search builds a
 * NameDateDtoEx from each stored entity by reading two JSON payloads: the saved order supplies the
 * date, and the other supplies the domain model.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Client.Data.Core;
using OMS.Client.Data.Filters;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.SaleOrder.Save;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Offline;

public class OfflineSaleOrdersService : ISearchService<NameDateDtoEx<Domain.Models.SaleOrders.SaleOrderModel>, OfflineSaleOrderFilter>
{
    private readonly IRepositoryFactory _repositoryFactory;

    public OfflineSaleOrdersService(IRepositoryFactory repositoryFactory)
    {
        _repositoryFactory = repositoryFactory;
    }

    public async Task<IList<NameDateDtoEx<Domain.Models.SaleOrders.SaleOrderModel>>> Search(OfflineSaleOrderFilter filter)
    {
        // The factory result pairs Instance, the transaction provider, with Instance2, the
        // repository; null is passed as the factory's argument.
        using var factoryResult = _repositoryFactory.CreateInstance<ITransactionProvider, ISaleOrderRepository>(null);

        var transactionProvider = factoryResult.Instance;
        var repository = factoryResult.Instance2;
        
        try
        {
            var entities = await repository.Search(filter);

            var items = new List<NameDateDtoEx<Domain.Models.SaleOrders.SaleOrderModel>>();

            foreach (var entity in entities)
            {
                // This is parsed only to take SaleOrder.SalesOrderDate, because the domain model
                // comes from the second payload below.
                SaveSaleOrderModel model = entity.JsonObject();

                var saleOrderModel = entity.ModelJsonObject();

                var item = new NameDateDtoEx<Domain.Models.SaleOrders.SaleOrderModel>
                {
                    Id = entity.Id,
                    Name = entity.Name,
                    Date = model.SaleOrder.SalesOrderDate,
                    Model = saleOrderModel
                };

                items.Add(item);
            }

            return items;
        }
        finally
        {
            transactionProvider.CloseSession();
        }
    }

    public async Task<int> Count(OfflineSaleOrderFilter filter)
    {
        using var factoryResult = _repositoryFactory.CreateInstance<ITransactionProvider, ISaleOrderRepository>(null);

        var transactionProvider = factoryResult.Instance;
        var repository = factoryResult.Instance2;

        try
        {
            return await repository.GetCount(filter);
        }
        finally
        {
            transactionProvider.CloseSession();
        }
    }
}
