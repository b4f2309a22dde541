/*
 * Client-side gateway for sale orders. Most public methods build a request contract, send it
 * through the HTTP client under a route named after the method or a literal route, and map the
 * reply into screen models with the injected mappers. Saving works differently. SaveQuote first
 * writes the order to the local store through the repository factory, then either keeps it there
 * (offline, or when asked) or sends it to the server and deletes the local copy. SaveAndClose
 * builds on that path. While offline, GetNewEmptyOrderInfo, IsProcessed and the private numbering
 * helper read local repositories instead of the server. SaveQuote and DeleteOfflineOrder close the
 * transaction session in a finally block.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Repositories;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Core.Base.Security;
using OMS.Domain.Models;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.RecentTransaction;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.SaleOrders.Cost;
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.Actions;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter.SaleOrder;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Messaging;
using OMS.Models.Shared.Reports.SaleOrder;
using OMS.Models.Shared.SaleOrder.Restriction;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.GiftCards;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Payment.Save;
using OMS.Models.Shared.RecentTransaction;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.CreateNewSaleOrder;
using OMS.Models.Shared.SaleOrder.OrderPaymentTerm;
using OMS.Models.Shared.SaleOrder.Return;
using OMS.Models.Shared.SaleOrder.Save;
using OMS.Models.Shared.SaleOrder.Scoring;
using OMS.Models.Shared.SaleOrder.ProfitAndLoss;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.SaleOrder.SplitSaleOrderComparison;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.SaleOrder.Models;
using OMS.Models.Shared;
using OMS.Remote.Mappers;
using OMS.Remote.Mappers.Customer;
using OMS.Remote.Mappers.SaleOrder;
using OMS.Remote.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Orders.SaleOrder;

/// <summary>
/// Implements three search contracts: the sale order list, customer order history and point-of-sale
/// filters. Each one has its own Search overload with a different route and result shape.
/// </summary>
public class SaleOrderService : ISearchService<SaleOrderListItemModel, SaleOrderFilter>,
        ISearchService<CustomerOrderHistoryListItemDto, CustomerOrderHistoryFilter>,
        ISearchService<SaleOrderListItemModel, PointOfSaleFilter>
{
    /// <summary>
    /// The one client behind every server call in this class. Its root segment is set once in the
    /// constructor, and each method passes only its own route name.
    /// </summary>
    private readonly HttpApiClient _httpClient;
    private readonly RecentTransactionMapper _recentTransactionMapper;
    private readonly SaleOrderMapper _saleOrderMapper;
    private readonly SaleOrderItemMapper _saleOrderItemMapper;
    private readonly PaymentMapper _paymentMapper;
    private readonly CustomerMapper _customerMapper;
    private readonly OrderNoteMapper _orderNoteMapper;
    /// <summary>
    /// IsOffline is read at each use, not cached. A method therefore picks its offline or online
    /// branch at the moment it runs.
    /// </summary>
    private readonly IOfflineManager _offlineManager;
    private readonly SecurityManager _securityManager;
    /// <summary>
    /// Creates local-store repositories on demand. Each caller holds the result in a using
    /// declaration, so the instances are disposed when that method returns.
    /// </summary>
    private readonly IRepositoryFactory _repositoryFactory;
    /// <summary>
    /// One generator per service instance, used only to make offline sale order numbers.
    /// </summary>
    private readonly Uuid64 _uuid64;

    /// <summary>
    /// Every collaborator arrives through the constructor except the uuid generator, which is
    /// created here. Setting the client's root is the last step.
    /// </summary>
    public SaleOrderService(SaleOrderMapper saleOrderMapper, SaleOrderItemMapper saleOrderItemMapper,
        PaymentMapper paymentMapper, HttpApiClient httpApiClient, RecentTransactionMapper recentTransactionMapper,
        CustomerMapper customerMapper, OrderNoteMapper orderNoteMapper,
        IOfflineManager offlineManager, SecurityManager securityManager, IRepositoryFactory repositoryFactory)
    {
        _saleOrderMapper = saleOrderMapper;
        _saleOrderItemMapper = saleOrderItemMapper;
        _paymentMapper = paymentMapper;
        _recentTransactionMapper = recentTransactionMapper;
        _customerMapper = customerMapper;
        _orderNoteMapper = orderNoteMapper;
        _offlineManager = offlineManager;
        _securityManager = securityManager;
        _repositoryFactory = repositoryFactory;
        _uuid64 = new Uuid64();

        _httpClient = httpApiClient;

        // Every route below, whether nameof(...) or a literal such as "Split", is passed relative
        // to this root.
        _httpClient.SetRootSegments("SaleOrder");
    }

    /// <summary>
    /// Asks the server which payment term fits a customer and an order total. Both inputs may be
    /// null and are sent as they are. The answer is a nullable term id, and this is one of the few
    /// calls that accepts a cancellation token.
    /// </summary>
    public async Task<long?> LoadCorrespondingSaleOrderPaymentTerm(long? customerId, decimal? total, CancellationToken cancellationToken = default)
    {
        return await _httpClient.Post<LoadCorrespondingSaleOrderPaymentTermModel, long?>(nameof(LoadCorrespondingSaleOrderPaymentTerm),
            new LoadCorrespondingSaleOrderPaymentTermModel { CustomerId = customerId, Total = total }, cancellationToken: cancellationToken);
    }

    /// <summary>
    /// Here, open means being in any of the five listed buckets. Orders fully in transit are left
    /// out, and partial-transit details are requested for the rest.
    /// </summary>
    public Task<IList<QuickSearchSaleOrderListItemDto>> GetOpenByCustomer(long customerId)
    {
        var filter = new QuickSearchSaleOrderFilter
        {
            CustomerId = customerId,
            Buckets = new List<SaleOrderBucket>
            {
                SaleOrderBucket.ReadyToPick,
                SaleOrderBucket.ReadyToPack,
                SaleOrderBucket.ReadyToShip,
                SaleOrderBucket.Shipped,
                SaleOrderBucket.Others
            },
            ExcludeFullyInTransit = true,
            LoadPartiallyInTransitInfo = true,
            Skip = 0,
            Take = int.MaxValue
        };

        // Goes through QuickSearch, so the rows come back as DTOs with no mapping.
        return QuickSearch(filter);
    }

    /// <summary>
    /// The quick-search rows of the given orders.
    /// </summary>
    public Task<IList<QuickSearchSaleOrderListItemDto>> GetQuickSearchSaleOrderListItemsWithIds(IList<long> ids)
    {
        // With Skip 0 and Take int.MaxValue, every matching order comes back in one page, so
        // callers do not need to page.
        return QuickSearch(new QuickSearchSaleOrderFilter
        {
            Ids = ids,
            Skip = 0,
            Take = int.MaxValue
        });
    }

    /// <summary>
    /// Returns the raw DTO list without mapping. GetOpenByCustomer and the id lookup both end up
    /// here.
    /// </summary>
    public async Task<IList<QuickSearchSaleOrderListItemDto>> QuickSearch(QuickSearchSaleOrderFilter filter)
    {
        var response = await _httpClient.PostList<QuickSearchSaleOrderFilter, QuickSearchSaleOrderListItemDto>(nameof(QuickSearch), filter);

        return response.List;
    }

    /// <summary>
    /// Sends the mapped order, items and payment straight to the server under the
    /// SaveCustomerAcknowledge route, with no local copy, unlike SaveQuote. Only the SaleOrderId of
    /// the result is passed back.
    /// </summary>
    public async Task<long> SaveCustomerAcknowledge(SaleOrderModel model, List<SaleOrderItemModel> saleOrderItems, ReceivePaymentModel payment)
    {
        var saveContract = new SaveSaleOrderModel
        {
            SaleOrder = _saleOrderMapper.Map(model),
            OrderItems = _saleOrderItemMapper.Map(saleOrderItems),
            Payment = _paymentMapper.Map(payment),
        };

        // Reuses SaveSaleOrderModel with no hold, quick-save or draft flags set, so those fields
        // keep their defaults.
        var response = await _httpClient.Post<SaveSaleOrderModel, SaveSaleOrderResult>(nameof(SaveCustomerAcknowledge), saveContract);

        return response.SaleOrderId;
    }

    /// <summary>
    /// Creates on the server the pick order of the given lines of the sale order.
    /// </summary>
    public async Task<ActionResult<TrackOrderPickResult>> CreatePickOrder(long saleOrderId, IList<long> saleOrderItemIds, string emailTrackerUid)
    {
        return await _httpClient.Post<CreatePickOrderModel, ActionResult<TrackOrderPickResult>>(nameof(CreatePickOrder),
            new CreatePickOrderModel { SaleOrderId = saleOrderId, SaleOrderItemIds = saleOrderItemIds, EmailTrackerUID = emailTrackerUid });
    }

    /// <summary>
    /// The ids go in an IdsModel wrapper. MarkAsUnRead and the bulk calls that follow use the same
    /// wrapper and differ only in route and result type.
    /// </summary>
    public async Task<bool> MarkAsRead(IList<long> ids)
    {
        return await _httpClient.Post<IdsModel, bool>(nameof(MarkAsRead), new IdsModel { Ids = ids });
    }

    public async Task<bool> MarkAsUnRead(IList<long> ids)
    {
        return await _httpClient.Post<IdsModel, bool>(nameof(MarkAsUnRead), new IdsModel { Ids = ids });
    }

    public async Task<BulkProcessResult> BulkProcess(IList<long> ids)
    {
        return await _httpClient.Post<IdsModel, BulkProcessResult>(nameof(BulkProcess), new IdsModel { Ids = ids });
    }

    public async Task<IList<OrderRelatedStateDto>> LoadRelatedOrderStates(IList<long> ids)
    {
        var response = await _httpClient.PostList<IdsModel, OrderRelatedStateDto>(nameof(LoadRelatedOrderStates), new IdsModel { Ids = ids });

        return response.List;
    }

    /// <summary>
    /// Returns a result object rather than a bool, so the caller can read more than a yes or no
    /// from it.
    /// </summary>
    public async Task<CanBulkProcessResult> CanBulkProcess(IList<long> ids)
    {
        return await _httpClient.Post<IdsModel, CanBulkProcessResult>(nameof(CanBulkProcess), new IdsModel { Ids = ids });
    }

    public async Task<NotReservedSaleOrdersTotalInfo> CalculateNotReservedSaleOrdersTotal(IList<long> ids)
    {
        return await _httpClient.Post<IdsModel, NotReservedSaleOrdersTotalInfo>(nameof(CalculateNotReservedSaleOrdersTotal), new IdsModel { Ids = ids });
    }

    /// <summary>
    /// Saves a quote or draft. Hold reason, sub status, hold, quick-save and validation flags go
    /// into the contract unchanged. saveDraft affects only the local entity, and offlineSave
    /// decides whether the server is called at all.
    /// </summary>
    public async Task<SaveSaleOrderResultModel> SaveQuote(SaleOrderModel model, List<SaleOrderItemModel> saleOrderItems, ReceivePaymentModel payment, OrderHoldOnReason holdOnReason = OrderHoldOnReason.None,
        SaleOrderRequestedSubStatus saleOrderRequestedSubStatus = SaleOrderRequestedSubStatus.Default,
        bool isHold = false,
        bool isQuickSave = false,
        Dictionary<int, IList<SaveGiftCardResultModel>> giftCards = null,
        bool saveDraft = true, bool offlineSave = false, bool hasValidationErrors = false)
    {
        // Gift cards are attached by item position: giftCards[i] belongs to saleOrderItems[i]. An
        // index with no key in the dictionary throws KeyNotFoundException, so when giftCards is
        // non-empty it needs an entry for every item index. Items that already carry gift cards
        // keep them.
        if (giftCards?.Count > 0)
        {
            for (int i = 0; i < saleOrderItems.Count; i++)
            {
                if (saleOrderItems[i].GiftCards == null)
                {
                    // Example: with items 0, 1 and 2, where only item 1 has no gift cards,
                    // giftCards[1] is assigned and the lists on items 0 and 2 stay as they were.
                    saleOrderItems[i].GiftCards = giftCards[i];
                }
            }
        }

        // Built after the gift cards are attached, so the mapped item contract carries them.
        var saveContract = new SaveSaleOrderModel
        {
            SaleOrder = _saleOrderMapper.Map(model),
            OrderItems = _saleOrderItemMapper.Map(saleOrderItems),
            Payment = _paymentMapper.Map(payment),
            OrderHoldOnReason = holdOnReason,
            SaleOrderRequestedSubStatus = saleOrderRequestedSubStatus,
            IsHold = isHold,
            IsQuickSave = isQuickSave,
            SimpleWorkOrder = model.SimpleWorkOrder,
            HasValidationErrors = hasValidationErrors
        };

        // Every save, online or offline, first writes the order to the local store. If the server
        // call below throws, the local draft stays behind and is not deleted.
        using var factoryResult = _repositoryFactory.CreateInstance<ISaleOrderRepository, ITransactionProvider>();

        // The repository and the transaction provider come from the same factory result, and the
        // provider's session is closed in the finally block below.
        var repository = factoryResult.Instance;

        var transactionProvider = factoryResult.Instance2;

        // Declared outside the try so it can be read after the finally block. An exception in the
        // try also skips every later line that reads it.
        long? offlineId;

        try
        {
            // RemoteId starts at 0 because the server has not assigned an id yet. TemporaryOrder
            // is true when online, so the local row is only a staging copy that is deleted after
            // the server save succeeds. When offline it is the order itself.
            var entity = new SaleOrderEntity()
            {
                RemoteId = 0,
                SaveDraft = saveDraft,
                TemporaryOrder = !_offlineManager.IsOffline,
                Name = $"{model.Customer?.DisplayName} - {model.Total}"
            };

            // Offline there is no way to reserve stock, so every item is stored as unallocated and
            // to-be-ordered. This runs before SetJson so that the stored contract carries these
            // values.
            if (_offlineManager.IsOffline)
            {
                // The loop walks the mapped contract's items. An empty item list changes nothing,
                // and the save still goes ahead.
                foreach (var add in saveContract.OrderItems)
                {
                    // This changes the mapped contract, not the caller's SaleOrderItemModel
                    // objects.
                    add.AllocationType = AllocationType.None;
                    add.NotReserveAllocationSubType = NotReserveAllocationSubType.None;
                    add.Status = SaleOrderItemStatus.ToBeOrdered;
                }
            }

            // Three separate blobs are stored: the server contract, the card payments on their
            // own, and the screen model. Later code reads the contract back with JsonObject() and
            // the model with ModelJsonObject().
            entity.SetJson(saveContract);
            // Only the ByCards part of the payment goes into this blob. With no payment, the
            // null-conditional passes null.
            entity.SetMerchantJson(saveContract.Payment?.ByCards);
            // Keeps the unmapped screen model. IsProcessed reads this blob back with
            // ModelJsonObject to get the status.
            entity.SetModelJson(model);

            // At this point the entity Name is the customer display name and the total, for
            // example "Walk-in - 120.50", or " - 120.50" when there is no customer. Offline
            // numbering may replace it.
            await repository.Save(entity);

            // Save must assign Id before this line. With no Id, offlineId becomes 0, and 0 is what
            // gets returned or deleted later.
            offlineId = entity.Id.GetValueOrDefault();

            // Runs only after the first Save, because the number is written onto an entity that
            // already has an Id. This saves the same entity a second time. Online, the server
            // assigns the number instead.
            if (_offlineManager.IsOffline)
            {
                // If numbering throws, the first save has already happened, so the local row stays
                // without a number and the finally block still closes the session.
                await SetSaleOrderNumberOffline(model, entity, saveContract);
            }
        }
        finally
        {
            // The session is closed even if Save or numbering throws. Because of that, offlineId
            // is only read after this block.
            transactionProvider.CloseSession();
        }

        // When offlineSave is true, the order stays local even while online. SaveAndClose relies
        // on this so it can send its own contract with the close-specific fields.
        if (_offlineManager.IsOffline || offlineSave)
        {
            // Only SaleOrderId is filled in. Any number or barcode made offline is missing from
            // this result, which is why SaveAndClose reads them back from the store.
            return new SaveSaleOrderResultModel
            {
                SaleOrderId = offlineId.Value
            };
        }

        // The server save must finish before the local copy is deleted. If it fails, the exception
        // skips DeleteOfflineOrder and the draft survives for a retry.
        var result = await SaveQuote(saveContract);

        await DeleteOfflineOrder(offlineId.Value);

        // The returned Id is the server's mapped answer, not the local Id that was just deleted.
        return result;
    }

    /// <summary>
    /// Posts a prepared contract under the SaveQuote route and touches no local store. The
    /// model-based overload calls it only when online and offlineSave is false.
    /// </summary>
    public async Task<SaveSaleOrderResultModel> SaveQuote(SaveSaleOrderModel model)
    {
        var response = await _httpClient.Post<SaveSaleOrderModel, SaveSaleOrderResult>(nameof(SaveQuote), model);

        return _saleOrderMapper.MapSaveResult(response);
    }
    /// <summary>
    /// Sends an admin override for a held order and returns the server's result object unchanged.
    /// </summary>
    public async Task<HoldedOrderAdminOverrideResult> Override(HoldedOrderAdminOverrideInfoDto model)
    {
        return await _httpClient.Post<HoldedOrderAdminOverrideInfoDto, HoldedOrderAdminOverrideResult>(nameof(Override), model);
    }

    /// <summary>
    /// Works in two steps. First it saves locally with saveDraft false. Then, when online, it sends
    /// a freshly built contract to the SaveAndClose route and deletes the local copy.
    /// forceCreatePickOrder and the dates mode reach only the server call, never the stored copy.
    /// </summary>
    public async Task<SaveSaleOrderResultModel> SaveAndClose(SaleOrderModel model, List<SaleOrderItemModel> saleOrderItems,
        ReceivePaymentModel payment, bool forceCreatePickOrder, PointOfSaleUpdateDatesMode pointOfSaleUpdateDatesMode = PointOfSaleUpdateDatesMode.None)
    {
        // Saves locally only, with saveDraft false, so a finished order is never lost. The Id it
        // returns is a local store Id, not a server Id.
        var saveQuoteResult = await SaveQuote(model, saleOrderItems, payment, saveDraft: false, offlineSave: true);

        // A second factory instance is opened because the SaveQuote call above disposed its own
        // before returning.
        using var factoryResult = _repositoryFactory.CreateInstance<ISaleOrderRepository>();

        // Reads back the stored contract, which picks up any number and barcode that
        // SetSaleOrderNumberOffline assigned.
        var saveModel = (await factoryResult.Instance.GetEntityById(saveQuoteResult.SaleOrderId))?.JsonObject();

        // Offline results carry the local Id. If no number could be generated (no warehouse uid,
        // no cash register, or no register uid), the number falls back to "SO-" plus that Id, for
        // example "SO-42".
        if (_offlineManager.IsOffline)
        {
            // IsOffline is read again here. If the stored entity could not be found, saveModel is
            // null, so the number falls back to the "SO-" form and Barcode is null.
            return new SaveSaleOrderResultModel()
            {
                SaleOrderId = saveQuoteResult.SaleOrderId,
                SaleOrderNumber = !string.IsNullOrEmpty(saveModel?.SaleOrder.Number) ? saveModel?.SaleOrder.Number : $"SO-{saveQuoteResult.SaleOrderId}",
                Barcode = saveModel?.SaleOrder.Barcode
            };
        }

        // The contract is rebuilt from the caller's model rather than the stored one. Values
        // written only to the stored copy, such as offline allocation or a generated number, are
        // not sent here.
        var saveContract = new SaveSaleOrderModel
        {
            SaleOrder = _saleOrderMapper.Map(model),
            OrderItems = _saleOrderItemMapper.Map(saleOrderItems),
            Payment = _paymentMapper.Map(payment),
            OnAccountMode = model.OnAccountMode,
            ForceCreatePickOrder = forceCreatePickOrder,
            SimpleWorkOrder = model.SimpleWorkOrder,
            PointOfSaleUpdateDatesMode = pointOfSaleUpdateDatesMode
        };

        // Calls the contract overload, which posts the contract and maps the server's answer.
        var result = await SaveAndClose(saveContract);

        // Deleted only after the server accepts the order; a failure leaves the local copy in
        // place.
        await DeleteOfflineOrder(saveQuoteResult.SaleOrderId);

        return result;
    }

    /// <summary>
    /// Posts an already built contract and touches no local store. The model-based SaveAndClose
    /// calls it only when online.
    /// </summary>
    public async Task<SaveSaleOrderResultModel> SaveAndClose(SaveSaleOrderModel saveModel)
    {
        var response = await _httpClient.Post<SaveSaleOrderModel, SaveSaleOrderResult>(nameof(SaveAndClose), saveModel);

        return _saleOrderMapper.MapSaveResult(response);
    }

    /// <summary>
    /// Keeps a line of an open point-of-sale order as an open transaction on the server; the
    /// answer carries the transaction the line is kept under.
    /// </summary>
    public async Task<SaleOrderOpenTransactionModel> SaveOpenTransaction(SaleOrderOpenTransactionModel model)
    {
        return await _httpClient.Post<SaleOrderOpenTransactionModel, SaleOrderOpenTransactionModel>(nameof(SaveOpenTransaction), model);
    }

    /// <summary>
    /// Releases an order that was opened for editing, so others may edit it again.
    /// </summary>
    public async Task<bool> ReleaseForEdit(long id)
    {
        // The id goes in an anonymous object, so the request body carries a single property named
        // id.
        return await _httpClient.Post<object, bool>(nameof(ReleaseForEdit), new { id });
    }

    /// <summary>
    /// Sends only the order and its items. Payment, hold flags and the local draft that SaveQuote
    /// writes are all skipped.
    /// </summary>
    public async Task<SaveSaleOrderResultModel> QuickSave(SaleOrderModel model, List<SaleOrderItemModel> saleOrderItems)
    {
        var saveContract = new SaveSaleOrderModel
        {
            SaleOrder = _saleOrderMapper.Map(model),
            OrderItems = _saleOrderItemMapper.Map(saleOrderItems),
        };

        return await QuickSave(saveContract);
    }

    public async Task<SaveSaleOrderResultModel> QuickSave(SaveSaleOrderModel saveModel)
    {
        var response = await _httpClient.Post<SaveSaleOrderModel, SaveSaleOrderResult>(nameof(QuickSave), saveModel);

        return _saleOrderMapper.MapSaveResult(response);
    }

    /// <summary>
    /// The order mapper builds the header from the DTO. When ProfitAndLossItems is present, the
    /// item mapper then replaces Items; otherwise Items keeps whatever the order mapper set.
    /// </summary>
    public async Task<SaleOrderProfitAndLossModel> LoadProfitAndLoss(long saleOrderId)
    {
        var response = await _httpClient.Get<object, SaleOrderProfitAndLossDto>(nameof(LoadProfitAndLoss), new { saleOrderId });

        var result = _saleOrderMapper.Map(response);

        if (response.ProfitAndLossItems != null)
        {
            result.Items = _saleOrderItemMapper.Map(response.ProfitAndLossItems);
        }

        return result;
    }

    public async Task<IList<SaleOrderProfitAndLossSummary>> LoadProfitAndLossSummary(IList<long> saleOrderIds)
    {
        var response =
            await _httpClient.PostList<IdsModel, SaleOrderProfitAndLossSummary>(nameof(LoadProfitAndLossSummary), new IdsModel { Ids = saleOrderIds });

        // ToList copies the server list into a new List before returning it.
        return response.List.ToList();
    }

    /// <summary>
    /// Unlike UpdateProcessedPosSaleOrder, this variant also sends the landed-cost reapply flag,
    /// the expense ids to reapply, and forceCreatePickOrder.
    /// </summary>
    public async Task<SaveSaleOrderResultModel> UpdateProcessedSaleOrder(SaleOrderModel model, List<SaleOrderItemModel> items,
                                                                         IList<ActionModel> actions, ReceivePaymentModel payment, bool forceCreatePickOrder)
    {
        var contract = new UpdateProcessedSaleOrderModel
        {
            SaleOrder = _saleOrderMapper.Map(model),
            OrderItems = _saleOrderItemMapper.Map(items),
            Actions = actions,
            Payment = _paymentMapper.Map(payment),
            ReapplyLandedCost = model.ReapplyLandedCost,
            ReapplyLandedCostExpenseIds = model.ReapplyLandedCostExpenseIds,
            ForceCreatePickOrder = forceCreatePickOrder
        };

        var result = await _httpClient.Post<UpdateProcessedSaleOrderModel, SaveSaleOrderResult>(nameof(UpdateProcessedSaleOrder), contract);

        return _saleOrderMapper.MapSaveResult(result);
    }

    public async Task<string> GetWebLink(long id, string userEmail)
    {
        return await _httpClient.Get<object, string>(nameof(GetWebLink), new { id, userEmail });
    }

    /// <summary>
    /// Ids of the vouchers already sold on the given order lines; lines without an id are left out.
    /// </summary>
    public async Task<IList<long>> GetUsedVouchersIdsByOrderItemsIds(IList<long?> orderItemsIds)
    {
        // Example: [5, null, 7] sends [5, 7]. A null input sends an empty list rather than null.
        var ids = orderItemsIds?.Where(x => x.HasValue).Select(x => x.Value).ToList() ?? new List<long>();
        return await _httpClient.Post<IList<long>, IList<long>>(nameof(GetUsedVouchersIdsByOrderItemsIds), ids);
    }

    public async Task<long> GetNewCopySaleOrder(InitNewCopySaleOrderCommandModel model)
    {
        return await _httpClient.Post<InitNewCopySaleOrderCommandModel, long>(nameof(GetNewCopySaleOrder), model);
    }

    public async Task<ActionResult<CopySaleOrderToCustomerResultModel>> CopySaleOrder(CopySaleOrderToCustomerModel model)
    {
        return await _httpClient.Post<CopySaleOrderToCustomerModel, ActionResult<CopySaleOrderToCustomerResultModel>>(nameof(CopySaleOrder), model);
    }

    public async Task<bool> HasExpenseOrderItems(long saleOrderId)
    {
        return await _httpClient.Post<IdModel, bool>(nameof(HasExpenseOrderItems), new IdModel { Id = saleOrderId });
    }

    public async Task<OrderHoldDetailDto> LoadHoldDetail(long saleOrderId)
    {
        return await _httpClient.Post<IdModel, OrderHoldDetailDto>("HoldDetail", new IdModel { Id = saleOrderId });
    }

    /// <summary>
    /// The sale orders the ship orders ship, one row a ship order, with their hold state.
    /// </summary>
    public async Task<List<SaleOrderListResultDto>> LoadBulkList(IList<long> shipOrderIds)
    {
        var response = await _httpClient.PostList<IdsModel, SaleOrderListResultDto>(nameof(LoadBulkList), new IdsModel { Ids = shipOrderIds });

        return response.List.ToList();
    }

    public async Task<IList<SaleOrderRestrictionEntryDto>> LoadRestrictions(IList<long> saleOrderIds)
    {
        var response = await _httpClient.PostList<IdsModel, SaleOrderRestrictionEntryDto>(nameof(LoadRestrictions), new IdsModel { Ids = saleOrderIds });

        return response.List.ToList();
    }

    /// <summary>
    /// Goes through MapModel, so payment, address, contact and item fields are filled the same way
    /// as for Get.
    /// </summary>
    public async Task<SaleOrderModel> GetNewCopyFromInvoice(CopySaleOrderFromInvoiceModel model)
    {
        var result = await _httpClient.Post<CopySaleOrderFromInvoiceModel, SaleOrderFullEditDto>(nameof(GetNewCopyFromInvoice), model);

        return MapModel(result);
    }

    public async Task<long> GetNewChangeOrder(long id)
    {
        return await _httpClient.Get<object, long>(nameof(GetNewChangeOrder), new { id });
    }


    public async Task<IList<SaleOrderListItemModel>> Search(SaleOrderFilter filter)
    {
        // The cancellation token comes from the filter, so starting a new search can cancel the
        // one still in flight. With no token source, the call cannot be cancelled.
        var response =
            await _httpClient.PostList<SaleOrderFilter, SaleOrderListItemDto>(nameof(Search),
                filter, cancellationToken: filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None);

        // Each DTO row becomes a list model through the mapper's single-row Map, passed as a
        // method group.
        return response.List.Select(_saleOrderMapper.Map).ToList();
    }

    public async Task<IList<ConnectedObjectDto>> LoadConnectedObjects(IList<long> ids, ActionType action)
    {
        var response = await _httpClient.PostList<LoadConnectedObjectsModel, ConnectedObjectDto>
            (nameof(LoadConnectedObjects), new LoadConnectedObjectsModel { Ids = ids, Action = action });

        return response.List;
    }

    public async Task<SaleOrderAllMenuCounters> LoadCounters(SaleOrderFilter filter)
    {
        // Counters use a separate token from Search, so cancelling a list search does not cancel
        // the counter load, and the reverse.
        return await _httpClient.Post<SaleOrderFilter, SaleOrderAllMenuCounters>(nameof(LoadCounters), filter, 
            cancellationToken: filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<IList<NameCountDto>> LoadLabelCounts(SaleOrderFilter filter, IList<long> labelIds)
    {
        // Wraps the filter and the label ids in one body, so the counts are taken over the same
        // filter as the list.
        var response = await _httpClient.PostList<LoadLabelCountDto, NameCountDto>
            (nameof(LoadLabelCounts), new LoadLabelCountDto { Filter = filter, LabelIds = labelIds });

        // Returns null, not an empty list, when the response or its list is null.
        return response?.List?.ToList();
    }

    /// <summary>
    /// Uses the counter token rather than the search token, like LoadCounters and
    /// LoadProfitAndLossTotal. A null response or list gives null, not an empty list.
    /// </summary>
    public async Task<IList<ShipOrderSchedulingBucketCountDto>> LoadShipOrderSchedulingBucketCounts(SaleOrderFilter filter)
    {
        var response = await _httpClient.PostList<SaleOrderFilter, ShipOrderSchedulingBucketCountDto>(nameof(LoadShipOrderSchedulingBucketCounts),
            filter, cancellationToken: filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);

        return response?.List?.ToList();
    }

    public async Task<OrderProfitAndLossTotal> LoadProfitAndLossTotal(SaleOrderFilter filter)
    {
        return await _httpClient.Post<SaleOrderFilter, OrderProfitAndLossTotal>(nameof(LoadProfitAndLossTotal), filter,
            cancellationToken: filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
    }

    public async Task<SaleOrderStatus> GetStatus(long saleOrderId)
    {
        return await _httpClient.Get<object, SaleOrderStatus>(nameof(GetStatus), new { saleOrderId });
    }

    /// <summary>
    /// saleOrderId defaults to null for a long?, so a caller that leaves it out sends no order id
    /// with the other four values.
    /// </summary>
    public async Task<OrderHoldOnReason> GetDraftSaleOrderHoldOnReason(long customerId, decimal total, decimal prepayment, decimal? depositPercent, long? saleOrderId = default)
    {
        return await _httpClient.Get<object, OrderHoldOnReason>(nameof(GetDraftSaleOrderHoldOnReason), new { customerId, total, prepayment, depositPercent, saleOrderId });
    }

    public async Task<AcknowledgementLogModel> LastAcknowledgementLog(long saleOrderId)
    {
        AcknowledgementLogDto response = await _httpClient.Get<object, AcknowledgementLogDto>(nameof(LastAcknowledgementLog), new { saleOrderId });

        // A null response gives null rather than an empty log model, and the mapper is not called.
        if (response is not null)
        {
            return _saleOrderMapper.MapAcknowledgementLog(response);
        }

        return null;
    }

    public async Task<bool> CheckCustomerPOUnique(long? id, string customerPo, long customerId)
    {
        // id may be null. It is sent as it is, together with the PO text and the customer id.
        return await _httpClient.Get<object, bool>(nameof(CheckCustomerPOUnique), new { id = id, customerPo = customerPo, customerId = customerId });
    }

    //---------- Operation

    public async Task<bool> DeleteOrder(ActionModel model)
    {
        return await _httpClient.Post<ActionModel, bool>(nameof(DeleteOrder), model);
    }

    public async Task<bool> BulkDeleteOrders(BulkDeleteSaleOrdersModel models)
    {
        return await _httpClient.Post<BulkDeleteSaleOrdersModel, bool>(nameof(BulkDeleteOrders), models);
    }

    /// <summary>
    /// Builds an ActionModel with only ObjectId set. All its other fields keep their defaults.
    /// </summary>
    public async Task<bool> IsQueuedForDeletion(long id)
    {
        var model = new ActionModel { ObjectId = id };

        return await _httpClient.Post<ActionModel, bool>(nameof(IsQueuedForDeletion), model);
    }

    public async Task<bool> VoidOrder(ActionModel model)
    {
        return await _httpClient.Post<ActionModel, bool>(nameof(VoidOrder), model);
    }

    public async Task<bool> CloseOrder(ActionModel model)
    {
        return await _httpClient.Post<ActionModel, bool>(nameof(CloseOrder), model);
    }

    public async Task<bool> CompleteEstimate(ActionModel model)
    {
        return await _httpClient.Post<ActionModel, bool>(nameof(CompleteEstimate), model);
    }

    public async Task<bool> RejectEstimate(ActionModel model)
    {
        return await _httpClient.Post<ActionModel, bool>(nameof(RejectEstimate), model);
    }

    public async Task<bool> BulkCloseOrder(ReasonModel model)
    {
        return await _httpClient.Post<ReasonModel, bool>(nameof(BulkCloseOrder), model);
    }

    public async Task<bool> ConvertOrderToDraft(ActionModel model)
    {
        return await _httpClient.Post<ActionModel, bool>(nameof(ConvertOrderToDraft), model);
    }

    /// <summary>
    /// The message and the order id travel together in one OrderMessageModel.
    /// </summary>
    public async Task<bool> ApproveOrder(long saleOrderId, string message)
    {
        return await _httpClient.Post<OrderMessageModel, bool>(nameof(ApproveOrder), new OrderMessageModel { OrderId = saleOrderId, Message = message });
    }

    /// <summary>
    /// The processing restrictions of a sale order (blocking deposit and the like) and its approval
    /// requests.
    /// </summary>
    public async Task<OMS.Models.Shared.SaleOrder.ProcessingRestrictions.SaleOrderProcessingRestrictionsDto> LoadProcessingRestrictions(long saleOrderId) =>
        await _httpClient.Get<object, OMS.Models.Shared.SaleOrder.ProcessingRestrictions.SaleOrderProcessingRestrictionsDto>(nameof(LoadProcessingRestrictions), new { saleOrderId });

    /// <summary>
    /// The target-typed new() takes its type from the Post type argument, so it builds a
    /// RequestSaleOrderProcessingApprovalModel.
    /// </summary>
    public async Task<OMS.Models.Shared.SaleOrder.ProcessingRestrictions.SaleOrderProcessingApprovalResult> RequestProcessingApproval(long saleOrderId, string reason) =>
        await _httpClient.Post<OMS.Models.Shared.SaleOrder.ProcessingRestrictions.RequestSaleOrderProcessingApprovalModel, OMS.Models.Shared.SaleOrder.ProcessingRestrictions.SaleOrderProcessingApprovalResult>(
            nameof(RequestProcessingApproval), new() { SaleOrderId = saleOrderId, Reason = reason });

    /// <summary>
    /// Approve and reject share one contract type. They differ only in the Approve flag and the
    /// route name.
    /// </summary>
    public async Task<OMS.Models.Shared.SaleOrder.ProcessingRestrictions.SaleOrderProcessingApprovalResult> ApproveProcessingApproval(long saleOrderId, string reason) =>
        await _httpClient.Post<OMS.Models.Shared.SaleOrder.ProcessingRestrictions.DecideSaleOrderProcessingApprovalModel, OMS.Models.Shared.SaleOrder.ProcessingRestrictions.SaleOrderProcessingApprovalResult>(
            nameof(ApproveProcessingApproval), new() { SaleOrderId = saleOrderId, Approve = true, Reason = reason });

    public async Task<OMS.Models.Shared.SaleOrder.ProcessingRestrictions.SaleOrderProcessingApprovalResult> RejectProcessingApproval(long saleOrderId, string reason) =>
        await _httpClient.Post<OMS.Models.Shared.SaleOrder.ProcessingRestrictions.DecideSaleOrderProcessingApprovalModel, OMS.Models.Shared.SaleOrder.ProcessingRestrictions.SaleOrderProcessingApprovalResult>(
            nameof(RejectProcessingApproval), new() { SaleOrderId = saleOrderId, Approve = false, Reason = reason });

    /// <summary>
    /// The shipping-payment variants also send the business type of the outbound shipping.
    /// </summary>
    public async Task<OMS.Models.Shared.SaleOrder.ProcessingRestrictions.SaleOrderProcessingApprovalResult> RequestShippingProcessingApproval(long saleOrderId, string reason, BusinessObjectType? businessType) =>
        await _httpClient.Post<object, OMS.Models.Shared.SaleOrder.ProcessingRestrictions.SaleOrderProcessingApprovalResult>(
            nameof(RequestShippingProcessingApproval), new { SaleOrderId = saleOrderId, Reason = reason, BusinessType = businessType });

    /// <summary>
    /// These are sent as anonymous objects, so the property names written here become the body's
    /// field names. A null businessType stays null in the object.
    /// </summary>
    public async Task<OMS.Models.Shared.SaleOrder.ProcessingRestrictions.SaleOrderProcessingApprovalResult> ApproveShippingProcessingApproval(long saleOrderId, string reason, BusinessObjectType? businessType) =>
        await _httpClient.Post<object, OMS.Models.Shared.SaleOrder.ProcessingRestrictions.SaleOrderProcessingApprovalResult>(
            nameof(ApproveShippingProcessingApproval), new { SaleOrderId = saleOrderId, Approve = true, Reason = reason, BusinessType = businessType });

    public async Task<OMS.Models.Shared.SaleOrder.ProcessingRestrictions.SaleOrderProcessingApprovalResult> RejectShippingProcessingApproval(long saleOrderId, string reason, BusinessObjectType? businessType) =>
        await _httpClient.Post<object, OMS.Models.Shared.SaleOrder.ProcessingRestrictions.SaleOrderProcessingApprovalResult>(
            nameof(RejectShippingProcessingApproval), new { SaleOrderId = saleOrderId, Approve = false, Reason = reason, BusinessType = businessType });

    /// <summary>
    /// Online, the server builds the empty order. Offline, only the type, the current user's sales
    /// rep and this machine's cash register are filled in, and either of the last two may be null.
    /// </summary>
    public async Task<SaleOrderModel> GetNewEmptyOrderInfo(SaleOrderType saleOrderType, string barcode = null, DateTime? createDate = null)
    {
        // Each branch below fills result before MapModel runs.
        SaleOrderFullEditDto result = null;

        if (!_offlineManager.IsOffline)
        {
            // Online, the barcode and create date go to the server with the order type.
            result = await _httpClient.Get<object, SaleOrderFullEditDto>(nameof(GetNewEmptyOrderInfo), new { saleOrderType, barcode, createDate });
        }
        else
        {
            using var factoryResult = _repositoryFactory.CreateInstance<ISaleRepresentativeRepository, ICashRegisterRepository>();

            var saleRepresentativeRepository = factoryResult.Instance;
            var cashRegisterRepository       = factoryResult.Instance2;

            // All reps are loaded and then filtered in memory, because the user match is on a
            // field inside each rep's stored JSON.
            var items = await saleRepresentativeRepository.GetAll();

            // Select is lazy, so each rep is deserialized only as FirstOrDefault scans, and
            // scanning stops at the first match.
            var saleReps = items.Select(x => x.JsonObject());

            // Picks the first sales rep linked to the current user. If none is linked, this is
            // null.
            var selectedSalesRep = saleReps.Select(x => x).FirstOrDefault(x => x.UserId == _securityManager.CurrentUser.Id);

            // The register is matched by this machine's hardware id, so the register id used for
            // offline numbering depends on the device, not the user.
            var cashRegister = await cashRegisterRepository.LoadByHardwareId(_securityManager.HardwareId);

            // Offline, the barcode and createDate arguments are not used. They reach only the
            // online server call.
            result = new SaleOrderFullEditDto
            {
                SaleOrderType = saleOrderType,
                SalesRepresentative = selectedSalesRep,
                CashRegisterId = cashRegister?.Id,
            };
        }

        return MapModel(result);
    }

    public async Task<bool> IsRequiredAcknowledgement(long? customerId, IList<long> itemIds)
    {
        // customerId may be null. The item ids travel as ChildIds in the same body.
        return await _httpClient.Post<IdModelWithChild, bool>(nameof(IsRequiredAcknowledgement),
            new IdModelWithChild { Id = customerId, ChildIds = itemIds });
    }

    /// <summary>
    /// The sale orders the server builds from the given container loads (one per drop ship when
    /// the request asks for it).
    /// </summary>
    public async Task<IList<SaleOrderModel>> GetSaleOrderModelFromContainerLoadOrder(OMS.Models.Booking.BookingContainerLoadListRequestModel request)
    {
        var response = await _httpClient.PostList<OMS.Models.Booking.BookingContainerLoadListRequestModel, SaleOrderFullEditDto>(nameof(GetSaleOrderModelFromContainerLoadOrder), request);

        // Each DTO goes through MapModel. If the mapper returns null for a DTO, the list gets a
        // null entry in its place.
        return response.List.Select(MapModel).ToList();
    }

    public async Task<SaleOrderModel> Get(long id, OrderLoadType loadType = OrderLoadType.Default)
    {
        var contract = await _httpClient.Get<object, SaleOrderFullEditDto>
            (nameof(Get), new { id = id, loadType = loadType });

        // Loads the full edit DTO and runs MapModel, which copies the extra fields after the order
        // mapper.
        return MapModel(contract);
    }

    public async Task<SaleOrderShortDto> GetShortSaleOrderById(long id)
    {
        return await _httpClient.Get<object, SaleOrderShortDto>(nameof(GetShortSaleOrderById), new { id });
    }

    public async Task<SaleOrderModel> CreateFromPurchaseOrders(long id)
    {
        // The server endpoint takes a list, so the single id is wrapped in one.
        var result = await _httpClient.Post<IdsModel, SaleOrderFullEditDto>(nameof(CreateFromPurchaseOrders), new IdsModel { Ids = new List<long> { id } });

        return MapModel(result);
    }
    /// <summary>
    /// Unlike CreateFromPurchaseOrders, several ids go in one request, and a single mapped order
    /// comes back.
    /// </summary>
    public async Task<SaleOrderModel> CreateFromContainerLoadOrders(IList<long> ids)
    {
        var result = await _httpClient.Post<IdsModel, SaleOrderFullEditDto>(nameof(CreateFromContainerLoadOrders), new IdsModel { Ids = ids });

        return MapModel(result);
    }

    public async Task<long> GetNewLinkedSaleOrder(GetNewLinkedSaleOrderModel model)
    {
        return await _httpClient.Post<GetNewLinkedSaleOrderModel, long>(nameof(GetNewLinkedSaleOrder), model);
    }

    /// <summary>
    /// Sends the order and its items with no payment, and returns the items as the server sent them
    /// back, remapped to screen models.
    /// </summary>
    public async Task<IList<SaleOrderItemModel>> SaveSaleOrderItems(SaleOrderModel model, List<SaleOrderItemModel> saleOrderItems)
    {
        var saveContract = new SaveSaleOrderModel
        {
            SaleOrder = _saleOrderMapper.Map(model),
            OrderItems = _saleOrderItemMapper.Map(saleOrderItems),
        };

        var response = await _httpClient.PostList<SaveSaleOrderModel, SaleOrderItemDto>(nameof(SaveSaleOrderItems), saveContract);

        return _saleOrderItemMapper.Map(response.List.ToList());
    }

    public async Task<IList<SaleOrderItemModel>> SaveSaleOrderExpenses(SaleOrderModel model, List<SaleOrderItemModel> saleOrderItems, List<SaleOrderItemModel> expenses)
    {
        var saveContract = new SaveSaleOrderModel
        {
            SaleOrder = _saleOrderMapper.Map(model),
            OrderItems = _saleOrderItemMapper.Map(saleOrderItems),
        };
        // Expenses are set on the mapped order contract rather than on the item list, so this can
        // only happen after the order is mapped.
        saveContract.SaleOrder.Expenses = _saleOrderItemMapper.Map(expenses);

        var response = await _httpClient.PostList<SaveSaleOrderModel, SaleOrderItemDto>(nameof(SaveSaleOrderExpenses), saveContract);

        return _saleOrderItemMapper.Map(response.List.ToList());
    }

    public async Task<bool> ReopenEstimate(long? id)
    {
        return await _httpClient.Post<IdModel, bool>(nameof(ReopenEstimate), new IdModel { Id = id });
    }

    public async Task<IList<OpenSaleOrderDto>> LoadOpenSaleOrders(long customerId)
    {
        // A GET list call with the customer id in an anonymous object. The result is copied with
        // ToList.
        var response = await _httpClient.GetList<object, OpenSaleOrderDto>(nameof(LoadOpenSaleOrders), new { customerId });

        return response.List.ToList();
    }

    public async Task<SaleOrderRelatedShipOrderInfoModel> GetRelatedShipOrderInfo(long id)
    {
        var response = await _httpClient.Get<object, SaleOrderRelatedShipOrderInfoDto>(nameof(GetRelatedShipOrderInfo), new { id });

        return _saleOrderMapper.Map(response);
    }

    /// <summary>
    /// This and LoadRelatedTransactionInfo map the same DTO type with the recent-transaction
    /// mapper. Only the route differs.
    /// </summary>
    public async Task<RelatedTransactionInfoModel> LoadSaleOrderRecentTransactionsGroupByOwner(long id)
    {
        var dto = await _httpClient.Get<object, RelatedTransactionInfoDto>(nameof(LoadSaleOrderRecentTransactionsGroupByOwner), new { id });
        return _recentTransactionMapper.Map(dto);
    }

    public async Task<RelatedTransactionInfoModel> LoadRelatedTransactionInfo(long id)
    {
        var response = await _httpClient.Get<object, RelatedTransactionInfoDto>(nameof(LoadRelatedTransactionInfo), new { id });

        return _recentTransactionMapper.Map(response);
    }

    public async Task<bool> SaleOrderHasPickOrders(long id)
    {
        return await _httpClient.Get<object, bool>(nameof(SaleOrderHasPickOrders), new { id });
    }

    public async Task<SplitSaleOrderResult> Split(IList<SplitSaleOrderCustomerModel> models)
    {
        // The route is passed as a literal string because it differs from the method name; the
        // same applies to Merge, Reject, HoldDetail and the history and point-of-sale searches.
        return await _httpClient.Post<IList<SplitSaleOrderCustomerModel>, SplitSaleOrderResult>("Split", models);
    }

    public async Task<ActionResult<long?>> Merge(IList<long> ids, string reason)
    {
        return await _httpClient.Post<ActionReasonModel, ActionResult<long?>>("Merge", new ActionReasonModel { Ids = ids, Reason = reason });
    }

    /// <summary>
    /// History rows come back as DTOs with no mapping, unlike the other two Search overloads, and
    /// no cancellation token is used.
    /// </summary>
    public async Task<IList<CustomerOrderHistoryListItemDto>> Search(CustomerOrderHistoryFilter filter)
    {
        var response =
            await _httpClient.PostList<CustomerOrderHistoryFilter, CustomerOrderHistoryListItemDto>("LoadSaleOrderHistory", filter);

        return response.List;
    }

    public async Task<IList<long>> CheckItemsForPackageRules(IList<long> saleOrderIds)
    {
        var response =
            await _httpClient.PostList<IdsModel, long>(nameof(CheckItemsForPackageRules), new IdsModel { Ids = saleOrderIds });

        // The null-conditionals turn a null response or list into null rather than an empty list.
        return response?.List?.ToList();
    }

    public async Task<SaleOrderTypeDto> GetOrderType(long saleOrderId)
    {
        return await _httpClient.Get<object, SaleOrderTypeDto>(nameof(GetOrderType), new { saleOrderId });
    }

    /// <summary>
    /// autoShip defaults to true and is sent as it is, together with the order id.
    /// </summary>
    public async Task<bool> ReceiveAndShipPickUpSaleOrder(long saleOrderId, bool autoShip = true)
    {
        var contract = new ReceiveAndShipPickUpSaleOrderContract 
        {
            SaleOrderId = saleOrderId,
            AutoShip = autoShip,
         };

        return await _httpClient.Post<ReceiveAndShipPickUpSaleOrderContract, bool>(nameof(ReceiveAndShipPickUpSaleOrder), contract);
    }
    public async Task<TargetNoteModel> LoadSaleOrderNote(long id)
    {
        var result = await _httpClient.Get<object, TargetNotesDto>(nameof(LoadSaleOrderNote), new { id });

        // A null Notes list on the reply becomes an empty collection. Each note is mapped with the
        // sale order business type.
        return new TargetNoteModel
        {
            Id = result.Id,
            Notes = new ObservableCollection<OrderNoteModel>(
                result.Notes?.Select(x => _orderNoteMapper.Map(x, BusinessObjectType.SaleOrder)).ToList() ?? [])
        };
    }

    public async Task<bool> SaveSaleOrderNote(TargetNoteModel model)
    {
        // A null Notes collection on the model is sent as an empty list, so the contract's Notes
        // is not null.
        var contract = new TargetNotesDto
        {
            Id = model.Id,
            Notes = model.Notes?.Select(_orderNoteMapper.Map).ToList() ?? []
        };

        return await _httpClient.Post<TargetNotesDto, bool>(nameof(SaveSaleOrderNote), contract);
    }

    public async Task<int> GetUnReadSaleOrderCount()
    {
        // A GET with no request object, only the route.
        return await _httpClient.Get<int>(nameof(GetUnReadSaleOrderCount));
    }

    /// <summary>
    /// The payment is mapped before the call. forceShipHoldOrder defaults to false.
    /// </summary>
    public async Task<bool> PayAndShipSaleOrder(long saleOrderId, ReceivePaymentModel paymentModel, bool forceShipHoldOrder = false)
    {
        var paymentContract = _paymentMapper.Map(paymentModel);

        return await _httpClient.Post<PayAndShipSaleOrderModel, bool>(nameof(PayAndShipSaleOrder),
            new PayAndShipSaleOrderModel { SaleOrderId = saleOrderId, Payment = paymentContract, ForceShipHoldOrder = forceShipHoldOrder });
    }

    /// <summary>
    /// Reuses PayAndShipSaleOrderModel with ForceShipHoldOrder left at its default. Only the route
    /// differs from PayAndShipSaleOrder.
    /// </summary>
    public async Task<bool> PaySaleOrder(long saleOrderId, ReceivePaymentModel paymentModel)
    {
        var paymentContract = _paymentMapper.Map(paymentModel);

        return await _httpClient.Post<PayAndShipSaleOrderModel, bool>(nameof(PaySaleOrder),
            new PayAndShipSaleOrderModel { SaleOrderId = saleOrderId, Payment = paymentContract });
    }

    public async Task<bool> ShipBySaleOrderId(long? saleOrderId, bool forceShipHoldOrder = false)
    {
        return await _httpClient.Post<ShipBySaleOrderModel, bool>(nameof(ShipBySaleOrderId), new ShipBySaleOrderModel { Id = saleOrderId, ForceShipHoldOrder = forceShipHoldOrder });
    }

    public async Task<SaleOrderReturnModel> LoadSaleOrderReturnModel(long id)
    {
        // The server returns the screen model type directly, so no mapper runs.
        return await _httpClient.Get<object, SaleOrderReturnModel>(nameof(LoadSaleOrderReturnModel), new { id });
    }

    public async Task<bool> RejectOrder(long saleOrderId, string reason)
    {
        return await _httpClient.Post<ReasonModel, bool>("Reject", new ReasonModel { Id = saleOrderId, Reason = reason });
    }
    /// <summary>
    /// The three date setters below repeat this exact contract shape. Only the route name changes.
    /// </summary>
    public async Task<long> SaveSalesOrderDate(long? saleOrderId, DateTime date)
    {
        var contract = new SaveSalesOrderDateContract
        {
            Id = saleOrderId,
            SalesOrderDate = date,
        };

        return await _httpClient.Post<SaveSalesOrderDateContract, long>(nameof(SaveSalesOrderDate), contract);
    }

    public async Task<long> SaveInvoiceDate(long? saleOrderId, DateTime date)
    {
        // Uses the date contract's SalesOrderDate field. Here it holds the invoice date, and which
        // date it means depends on the endpoint called.
        var contract = new SaveSalesOrderDateContract
        {
            Id = saleOrderId,
            SalesOrderDate = date,
        };

        return await _httpClient.Post<SaveSalesOrderDateContract, long>(nameof(SaveInvoiceDate), contract);
    }

    public async Task<long> SaveRequestedShipDate(long? saleOrderId, DateTime date)
    {
        var contract = new SaveSalesOrderDateContract
        {
            Id = saleOrderId,
            SalesOrderDate = date,
        };

        return await _httpClient.Post<SaveSalesOrderDateContract, long>(nameof(SaveRequestedShipDate), contract);
    }

    public async Task<long> SaveDateOfShipping(long? saleOrderId, DateTime date)
    {
        var contract = new SaveSalesOrderDateContract
        {
            Id = saleOrderId,
            SalesOrderDate = date,
        };

        return await _httpClient.Post<SaveSalesOrderDateContract, long>(nameof(SaveDateOfShipping), contract);
    }

    public async Task<bool> HasWalkInItems(long? saleOrderId)
    {
        return await _httpClient.Post<IdModel, bool>(nameof(HasWalkInItems), new IdModel { Id = saleOrderId });
    }

    /// <summary>
    /// Posts to the SearchPointOfSale route and maps rows like the main Search, but with no
    /// cancellation token.
    /// </summary>
    public async Task<IList<SaleOrderListItemModel>> Search(PointOfSaleFilter filter)
    {
        var response =
            await _httpClient.PostList<PointOfSaleFilter, SaleOrderListItemDto>("SearchPointOfSale", filter);

        return response.List.Select(_saleOrderMapper.Map).ToList();
    }

    public async Task<IList<NameDto>> LoadSaleOrdersByInvoiceIds(IList<long> ids)
    {
        var response = await _httpClient.PostList<IdsModel, NameDto>(nameof(LoadSaleOrdersByInvoiceIds), new IdsModel { Ids = ids });

        return response.List.ToList();
    }

    public async Task<bool> ReSyncEcpOrders(List<long> saleOrderIds)
    {
        return await _httpClient.Post<IdsModel, bool>(nameof(ReSyncEcpOrders), new IdsModel { Ids = saleOrderIds });
    }

    public async Task<bool> RePullOrdersFromChannel(List<long> saleOrderIds)
    {
        return await _httpClient.Post<IdsModel, bool>(nameof(RePullOrdersFromChannel), new IdsModel { Ids = saleOrderIds });
    }

    public async Task<IList<OrderUnReserveResult>> UnReserveOrders(IList<long> ids)
    {
        var response = await _httpClient.PostList<IdsModel, OrderUnReserveResult>(nameof(UnReserveOrders), new IdsModel { Ids = ids });

        return response.List.ToList();
    }

    public async Task<IList<NameDto>> SearchShortInfoByName(ShortSaleOrderFilter filter)
    {
        var response = await _httpClient.PostList<ShortSaleOrderFilter, NameDto>(nameof(SearchShortInfoByName), filter);

        return response.List.ToList();
    }

    public Task<decimal?> GetSaleOrderPreviousBalance(long saleOrderId, long customerId)
    {
        // Not async: the client's task is returned directly without awaiting.
        return _httpClient.Get<object, decimal?>(nameof(GetSaleOrderPreviousBalance), new { saleOrderId, customerId });
    }

    public async Task<IList<SaleOrderInfo>> CreateSaleOrdersByInfo(IList<SaleOrderInfo> infos)
    {
        // Sends and receives the same SaleOrderInfo type, and returns the server's list as a new
        // List.
        var response = await _httpClient.PostList<IList<SaleOrderInfo>, SaleOrderInfo>(nameof(CreateSaleOrdersByInfo), infos);

        return response.List.ToList();
    }

    public async Task<IList<long>> BulkCreate(BulkCreateSaleOrdersProgressBarModel models)
    {
        // Returns the id list from the server's response, copied with ToList.
        var response = await _httpClient.PostList<BulkCreateSaleOrdersProgressBarModel, long>(nameof(BulkCreate), models);

        return response.List.ToList();
    }

    public async Task<bool> MoveToDelivery(IList<long> ids)
    {
        return await _httpClient.Post<IdsModel, bool>(nameof(MoveToDelivery), new IdsModel { Ids = ids });
    }

    public async Task<bool> MoveToPickup(IList<long> ids)
    {
        return await _httpClient.Post<IdsModel, bool>(nameof(MoveToPickup), new IdsModel { Ids = ids });
    }

    public async Task<decimal> LoadBalance(long? saleOrderId)
    {
        return await _httpClient.Get<object, decimal>(nameof(LoadBalance), new { saleOrderId });
    }

    /// <summary>
    /// Point-of-sale variant: no landed-cost fields and no forceCreatePickOrder, unlike
    /// UpdateProcessedSaleOrder.
    /// </summary>
    public async Task<SaveSaleOrderResultModel> UpdateProcessedPosSaleOrder(SaleOrderModel model, List<SaleOrderItemModel> items, IList<ActionModel> actions, ReceivePaymentModel payment)
    {
        var contract = new UpdateProcessedSaleOrderModel
        {
            SaleOrder = _saleOrderMapper.Map(model),
            OrderItems = _saleOrderItemMapper.Map(items),
            Actions = actions,
            Payment = _paymentMapper.Map(payment),
        };

        var result = await _httpClient.Post<UpdateProcessedSaleOrderModel, SaveSaleOrderResult>(nameof(UpdateProcessedPosSaleOrder), contract);

        return _saleOrderMapper.MapSaveResult(result);
    }

    public async Task<SaleOrderStatisticsModel> GetSaleOrderStatisticsForUser()
    {
        return await _httpClient.Get<SaleOrderStatisticsModel>(nameof(GetSaleOrderStatisticsForUser));
    }

    public async Task<IList<SaleOrdersAvailabilityDto>> CheckAvailabilitySaleOrders(IList<long> ids)
    {
        var result = await _httpClient.PostList<IdsModel, SaleOrdersAvailabilityDto>(nameof(CheckAvailabilitySaleOrders), new IdsModel { Ids = ids });

        return result.List.ToList();
    }

    /// <summary>
    /// Deleting an Id that is not in the store does nothing. The session is closed in every case.
    /// </summary>
    private async Task DeleteOfflineOrder(long offlineId)
    {
        using var factoryResult = _repositoryFactory.CreateInstance<ISaleOrderRepository, ITransactionProvider>();

        var repository     = factoryResult.Instance;
        var transProviders = factoryResult.Instance2;

        try
        {
            // Looked up by local Id, the same Id that SaveQuote returned for the local entity.
            var item = await repository.GetEntityById(offlineId);

            if (item != null)
            {
                await repository.Delete(item);
            }
        }
        finally
        {
            transProviders.CloseSession();
        }
    }

    /// <summary>
    /// Returns null when the mapper gives null. In that case none of the extra fields are copied.
    /// </summary>
    private SaleOrderModel MapModel(SaleOrderFullEditDto contract)
    {
        var result = _saleOrderMapper.Map(contract);

        if (result == null)
        {
            return null;
        }

        // The fields from here on are copied straight from the DTO, replacing whatever the mapper
        // set for them.
        result.PaymentTerm = contract.PaymentTerm;

        result.CustomerShippingAddress = contract.CustomerShippingAddress;

        result.AddressModel = contract.CustomerShippingAddressModel;

        // A null contact card list stays null rather than becoming empty.
        result.ContactCards = contract.ContactCards?.Select(_customerMapper.MapContactCard).ToArray();

        result.TaxItem = contract.TaxItem;

        result.ReceivePayment = _paymentMapper.Map(contract.Payment);

        result.InventoryStatus = contract.InventoryStatus;

        result.IsDeleted = contract.IsDeleted;

        result.PaymentParts = contract.PaymentParts;

        result.CustomDataInfoModel = contract.CustomDataInfoModel;

        if (contract.PhoneContactCard is not null)
        {
            result.PhoneContactCard = _customerMapper.MapContactCard(contract.PhoneContactCard);
        }

        // A phone contact group overwrites a phone contact card when both are present.
        if (contract.PhoneContactGroup is not null)
        {
            result.PhoneContactCard = _customerMapper.MapContactCard(contract.PhoneContactGroup);
        }

        if (contract.SaleOrderItems is not null)
        {
            // Items are replaced only when the DTO carries them. Otherwise the mapper's value
            // stays.
            result.OrderItems = _saleOrderItemMapper.Map(contract.SaleOrderItems);
        }

        if (contract.Expenses is not null)
        {
            result.Expenses = _saleOrderItemMapper.Map(contract.Expenses).ToArray();
        }

        // SaveAsDefault is copied only when both addresses have the same name (case-insensitive).
        // A null name on the order address leaves it unchanged.
        if (result.OrderShippingAddress is not null && result.AddressModel is not null)
        {
            // Example: "Main" and "MAIN" match, so the flag is copied. "Main" and "Main 2" do not
            // match, so it is left alone.
            if (result.OrderShippingAddress.Name?.Equals(result.AddressModel.Name, StringComparison.InvariantCultureIgnoreCase) == true)
            {
                result.OrderShippingAddress.SaveAsDefault = result.AddressModel.IsDefault;
            }
        }

        return result;
    }

    /// <summary>
    /// Generates a number only when there is a warehouse uid, a cash register id and no existing
    /// number. An order that already has a number keeps it. The method always returns true, even
    /// when it skips.
    /// </summary>
    private async Task<bool> SetSaleOrderNumberOffline(SaleOrderModel model, SaleOrderEntity saleOrderEntity, SaveSaleOrderModel saveModel)
    {
        if (model.Warehouse?.WarehouseUid is not null && model.CashRegisterId.HasValue && string.IsNullOrEmpty(model.Number))
        {
            using var factoryResult = _repositoryFactory.CreateInstance<ICashRegisterRepository, ISaleOrderRepository>();

            var cashRegisterRepository = factoryResult.Instance;

            var saleOrderRepository = factoryResult.Instance2;

            // The cash register is looked up by its server id. If that register was never stored
            // locally, nothing is generated.
            var item = (await cashRegisterRepository.GetByRemoteIds(new[] { model.CashRegisterId.Value })).FirstOrDefault();

            // A stored register with a null CashRegisterUid also stops numbering, just like a
            // missing register.
            var cashRegister = item?.JsonObject();

            if (cashRegister is not null && cashRegister.CashRegisterUid is not null)
            {
                // A fresh uuid is drawn for each order that gets numbered.
                var uuid = _uuid64.GenerateUuid64();

                // Format is "SO-{warehouseUid}-{registerUid}-{uuid}". Including the warehouse and
                // register separates numbers made on different devices, and the uuid separates
                // orders made on the same one.
                var saleOrderNumber = $"SO-{model.Warehouse.WarehouseUid}-{cashRegister.CashRegisterUid}-{uuid}";

                // The entity name changes from the customer-and-total label to the new number.
                saleOrderEntity.Name = saleOrderNumber;

                saveModel.SaleOrder.Number = saleOrderNumber;

                if (!string.IsNullOrEmpty(saveModel.SaleOrder.Number))
                {
                    // The barcode is derived from the number, so any change to the number format
                    // changes the barcode as well.
                    saveModel.SaleOrder.Barcode = saveModel.SaleOrder.Number.StringToNumber().ToString();
                }

                // The contract JSON, the model JSON and the entity name are all updated before the
                // second save, so the three stay in agreement.
                saleOrderEntity.SetJson(saveModel);

                // The caller's model object is changed as well, so the screen sees the number and
                // barcode once SaveQuote returns.
                model.Number = saleOrderNumber;

                model.Barcode = saveModel.SaleOrder.Barcode;

                saleOrderEntity.SetModelJson(model);

                // A second save of the same entity, now carrying the number in its name and in
                // both JSON blobs.
                await saleOrderRepository.Save(saleOrderEntity);
            }
        }

        return true;
    }

    public async Task<bool> IsProcessed(long id)
    {
        // Offline, an order counts as processed when it exists locally and its status is not a
        // not-processed one. An order that is missing locally counts as not processed. An order
        // with a null status counts as processed.
        if (_offlineManager.IsOffline)
        {
            using var factoryResult = _repositoryFactory.CreateInstance<ISaleOrderRepository>();

            // The offline lookup is by remote id. A local-only order saved with RemoteId 0 is not
            // found by a server id.
            SaleOrderModel saleOrder = (await factoryResult.Instance.GetByRemoteIds(new List<long> { id })).FirstOrDefault()?.ModelJsonObject();

            if (saleOrder?.Status is not null && saleOrder.Status.IsNotProcessed())
            {
                return false;
            }

            return saleOrder is not null;
        }

        // Online, the server decides.
        return await _httpClient.Get<object, bool>(nameof(IsProcessed), new { id });
    }

    public async Task<IList<SaleOrderPaymentTermOrderDto>> LoadPaymentTermOrders(long saleOrderId)
    {
        var response =
            await _httpClient.GetList<object, SaleOrderPaymentTermOrderDto>(nameof(LoadPaymentTermOrders), new { saleOrderId });

        return response.List.ToList();
    }

    public async Task<SalesShippingScoreResultDto> ScoreShipping(SaleOrderModel model, IList<SaleOrderItemModel> orderItems)
    {
        // Returns null, without calling the server, when there is nothing to score or no shipment
        // date.
        if (model is null || orderItems is null) { return null; }
        if (model.ShipmentDate is null) { return null; }

        var orders = new SalesShippingScoreOrderFilter
        {
            Orders = new List<CustomerSalesShippingTransactionDto>()
        };

        foreach (var item in orderItems)
        {
            // Items with no catalogue id are left out. If none remain, an empty order list is
            // still sent.
            if (item.Item?.Id is not null)
            {
                // StockAvailable is true only when stock exceeds the quantity. With qty 5, stock
                // of 5 gives false and stock of 6 gives true.
                var row = new CustomerSalesShippingTransactionDto
                {
                    CustomerId = model.CustomerId,
                    ItemId = item.Item.Id.Value,
                    OrderDate = model.SalesOrderDate,
                    ScheduleShipDate = model.ShipmentDate.Date,
                    Qty = item.Qty,
                    StockAvailable = item.Item.InStock > item.Qty
                };
                orders.Orders.Add(row);
            }
        }

        // Sent even when the filter's order list is empty.
        return await _httpClient.Post<SalesShippingScoreOrderFilter, SalesShippingScoreResultDto>(nameof(ScoreShipping), orders);
    }

    #region Replacement Purchase Orders To Vendors
    /// <summary>
    /// combineReplacementPos defaults to false. The server's answer is a list of ids.
    /// </summary>
    public async Task<IList<long>> CreateDraftPurchaseOrder(long saleOrderId, IList<long> saleOrderItemIds, bool combineReplacementPos = false)
    {
        return await _httpClient.Post<CreateDraftPurchaseOrderModel, IList<long>>(nameof(CreateDraftPurchaseOrder),
            new CreateDraftPurchaseOrderModel { Id = saleOrderId, ChildIds = saleOrderItemIds, CombineReplacementPos = combineReplacementPos });
    }

    public async Task<bool> IsReplacementPurchaseOrderSplitMixed(long saleOrderId, IList<long> saleOrderItemIds)
    {
        return await _httpClient.Post<IdModelWithChild, bool>(nameof(IsReplacementPurchaseOrderSplitMixed),
            new IdModelWithChild() { Id = saleOrderId, ChildIds = saleOrderItemIds });
    }
    #endregion

    public async Task<IList<LotSoldHistoryItemDto>> LotSoldHistory(LotSoldHistoryModel model)
    {
        return await _httpClient.Post<LotSoldHistoryModel, IList<LotSoldHistoryItemDto>>(nameof(LotSoldHistory), model);
    }

    #region Customer Approval

    public async Task<IdDateBooleanModel> SavePendingCustomerApproval(long saleOrderId)
    {
        return await _httpClient.Post<IdModel, IdDateBooleanModel>(nameof(SavePendingCustomerApproval), new IdModel { Id = saleOrderId });
    }

    public async Task<bool> RemovePendingCustomerApproval(long saleOrderId, bool keepCopyOfSignedProposal)
    {
        var contract = new RemoveSaleOrderCustomerApprovalContract
        {
            SaleOrderId = saleOrderId,
            KeepCopyOfSignedProposal = keepCopyOfSignedProposal,
        };

        return await _httpClient.Post<RemoveSaleOrderCustomerApprovalContract, bool>(nameof(RemovePendingCustomerApproval), contract);
    }

    #endregion

    #region Additional Fields

    public async Task<bool> HasRelatedFiles(long? id)
    {
        return await _httpClient.Get<object, bool>(nameof(HasRelatedFiles), new { id });
    }
    #endregion

    #region Document Tags

    /// <summary>
    /// Document tag counts use the same filter but take no cancellation token.
    /// </summary>
    public async Task<IList<DocumentTagCounterDto>> LoadTagCounters(SaleOrderFilter filter)
    {
        var response = await _httpClient.PostList<SaleOrderFilter, DocumentTagCounterDto>(nameof(LoadTagCounters), filter);

        return response.List;
    }
    #endregion

    public async Task<IList<NameCountDto>> LoadAttentionNeededReasonCounters(SaleOrderFilter filter)
    {
        var response = await _httpClient.PostList<SaleOrderFilter, NameCountDto>(nameof(LoadAttentionNeededReasonCounters), filter);
        // Like LoadTagCounters, returns the server's list as it is, without copying.
        return response.List;
    }
}
