/*
 * Client-side wrapper for the server's invoice API. Each method builds a request body (id lists,
 * filters, or contracts produced by the mappers), sends it as a GET or POST through one shared
 * HttpApiClient, and returns the raw result or maps the response DTOs into view models. All calls
 * go through the client whose root segment is set to "Invoice" once in the constructor. Save and
 * Approve carry the most logic: they turn an InvoiceModel into an InvoiceContract, remap items and
 * expenses against the contract's customer, and reshape the payment into the list-of-amounts form
 * the contract expects. The class serves three search contracts, and the filter type picks which
 * endpoint a Search call hits.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Invoice.Cost;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.RecentTransaction;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.Actions;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Invoice.CreateNewInvoice.Params;
using OMS.Models.Shared.Invoice.CreateNewInvoiceItem;
using OMS.Models.Shared.Invoice.Load;
using OMS.Models.Shared.Invoice.ProfitAndLoss;
using OMS.Models.Shared.Invoice.Save;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Save;
using OMS.Models.Shared.RecentTransaction;
using OMS.Models.Shared.SaleOrder;
using OMS.Reports.DataSources;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Managers.Invoice.Models;

namespace OMS.Remote.Services.Invoice;

/// <summary>
/// Implements ISearchService for three filter/result pairs, so the three Search overloads are
/// chosen at compile time by the filter type passed in.
/// </summary>
public class InvoiceService : ISearchService<InvoiceListItemModel, InvoiceFilter>, 
                              ISearchService<CustomerOrderHistoryListItemDto, CustomerOrderHistoryFilter>,
                              ISearchService<InvoiceItemListHistoryDto, InvoiceItemListHistoryFilter>
{
    /// <summary>
    /// Shared HTTP client; the constructor changes its root segment, so every request from this
    /// service goes under "Invoice".
    /// </summary>
    private readonly HttpApiClient _httpClient;
    /// <summary>
    /// Converts between invoice DTOs, contracts and models in both directions, including list
    /// items, P&amp;L rows and unpaid-invoice rows.
    /// </summary>
    private readonly InvoiceMapper _invoiceMapper;
    /// <summary>
    /// Used only to map recent-transaction responses.
    /// </summary>
    private readonly RecentTransactionMapper _recentTransactionMapper;
    /// <summary>
    /// Used only by Save and Approve to turn the model's payment into a PaymentForOrderContract.
    /// </summary>
    private readonly PaymentMapper _paymentMapper;
    /// <summary>
    /// Maps notes both ways for LoadInvoiceNote and SaveInvoiceNote.
    /// </summary>
    private readonly OrderNoteMapper _orderNoteMapper;

    public InvoiceService(InvoiceMapper invoiceMapper, HttpApiClient httpApiClient, RecentTransactionMapper recentTransactionMapper, PaymentMapper paymentMapper, OrderNoteMapper orderNoteMapper)
    {
        _invoiceMapper = invoiceMapper;
        _recentTransactionMapper = recentTransactionMapper;
        _paymentMapper = paymentMapper;
        _orderNoteMapper = orderNoteMapper;
        _httpClient = httpApiClient;
        // Sets the root segment on the injected client instance, so it must happen before any
        // request; the endpoint names below are passed under this root.
        _httpClient.SetRootSegments("Invoice");
    }

    /// <summary>
    /// The params array is copied into the IdsModel list; calling with no ids sends an empty list,
    /// and the server's boolean is returned unchanged.
    /// </summary>
    public async Task<bool> ReSync(params long[] ids)
    {
        var r = await _httpClient.Post<IdsModel, bool>("ReSync", new IdsModel { Ids = ids.ToList() });
        return r;
    }

    public async Task<bool> PushToEcommerce(params long[] ids)
    {
        var r = await _httpClient.Post<IdsModel, bool>("PushToEcommerce", new IdsModel { Ids = ids.ToList() });
        return r;
    }

    /// <summary>
    /// Wraps the single id in a one-element list and returns a materialized copy of the response
    /// list.
    /// </summary>
    public async Task<IList<ConnectedObjectDto>> LoadConnectedObjects(long id)
    {
        var dto = await _httpClient.PostList<LoadConnectedObjectsModel, ConnectedObjectDto>("LoadConnectedObjects", new()
        {
            Ids = new List<long>() { id }
        });
        return dto.List.ToList();
    }

    /// <summary>
    /// Delegates to Load with a one-element array; FirstOrDefault yields null when the server
    /// returns no invoice for that id.
    /// </summary>
    public async Task<InvoiceModel> Get(long id, OrderLoadType type = OrderLoadType.Default)
    {
        var models = await Load(new long[] { id }, type);
        var r = models.FirstOrDefault();
        return r;
    }

    /// <summary>
    /// Declares IdsModel as the body type but passes a LoadInvoicesModel, which must therefore be
    /// assignable to IdsModel; the LoadType field travels on that object.
    /// </summary>
    public async Task<IList<InvoiceModel>> Load(IList<long> ids, OrderLoadType type = OrderLoadType.Default)
    {
        var dtos = await _httpClient.PostList<IdsModel, InvoiceDto>("Load", new LoadInvoicesModel()
        {
            Ids = ids,
            LoadType = type
        });

        // Each InvoiceDto is mapped independently, so the result order follows the server's
        // response order, not necessarily the order of ids.
        var models = dtos.List.ToList().Select(_invoiceMapper.Map).ToList();
        return models;
    }

    /// <summary>
    /// Returns the id the server reports after recalculation, which may be null; a null input id is
    /// sent as is.
    /// </summary>
    public async Task<long?> RecalculateProformaInvoice(long? id)
    {
        var newId = await _httpClient.Post<IdModel, long?>("RecalculateProformaInvoice", new IdModel { Id = id });
        return newId;
    }

    /// <summary>
    /// The item id list narrows which sale order lines become invoice lines; the returned DTO is
    /// mapped to a model before returning.
    /// </summary>
    public async Task<InvoiceModel> CreateBySaleOrder(long? saleOrderId, IList<long?> saleOrderItemIds)
    {
        var dto = await _httpClient.Post<CreateInvoiceBySaleOrderModel, InvoiceDto>("CreateBySaleOrder", new CreateInvoiceBySaleOrderModel
        {
            SaleOrderId = saleOrderId,
            SaleOrderItemIds = saleOrderItemIds
        });

        var model = _invoiceMapper.Map(dto);
        return model;
    }

    /// <summary>
    /// customerId and loadCommissionItemOnly are forwarded as filters alongside the invoice ids;
    /// with defaults, no customer filter is sent and the flag is false.
    /// </summary>
    public async Task<IList<InvoiceItemModel>> LoadItems(IList<long> invoiceIds, long? customerId = null, bool loadCommissionItemOnly = false)
    {
        var dtos = await _httpClient.PostList<LoadInvoiceItemsModel, InvoiceItemDto>("LoadItems", new ()
        {
            Ids = invoiceIds,
            CustomerId = customerId,
            LoadCommissionItemOnly = loadCommissionItemOnly
        });

        var models = dtos.List.ToList().Select(_invoiceMapper.Map).ToList();
        return models;
    }

    /// <summary>
    /// Payment stays null when the model has no payment, and the contract is then sent without one.
    /// </summary>
    public async Task<long?> Save(InvoiceModel model, string reason, bool dontRevertRelatedShipOrders)
    {
        //we pass one transaction to PaymentContract model 
        // because old contract model has an array of payment amounts and web api can not work with single PaymentTransaction model properly
        OMS.Models.Shared.Payment.Save.PaymentForOrderContract? payment = null;
        if (model.Payment != null)
        {
            // The mapped payment's single-value fields are reshaped below into one Amounts entry.
            payment = _paymentMapper.Map(model.Payment);
            // Only the first transaction is used, and any further transactions on the model are
            // not sent.
            var transaction = model.Payment.Transactions.FirstOrDefault();
            payment.Amounts = new List<PaymentAmountModel>
                {
                    new()
                    {
                        // With no transaction, Id and Amount fall back to their defaults. The
                        // write-off amount and account are read from the mapped payment here, so
                        // this must run before they are cleared below.
                        Id = transaction == null ? default : transaction.Id,
                        Amount = transaction == null ? default : transaction.Amount,
                        IsCheck = false,
                        WriteOffAmount = payment.WriteOffAmount,
                        WriteOffChartOfAccount = payment.WriteOfChartOfAccountId.HasValue ? new() { Id = payment.WriteOfChartOfAccountId } : null
                    }
                };
            // After the write-off values are copied into the Amounts entry, the top-level
            // write-off fields and OldWriteOffs are nulled so they appear only inside the amount
            // entry.
            payment.WriteOffAmount = null;
            payment.WriteOfChartOfAccountId = null;
            payment.OldWriteOffs = null;
        }

        // invoice.CustomerId is taken from this mapped contract, so the item and expense mapping
        // below must run after this line.
        var invoice = _invoiceMapper.Map(model);
        invoice.Reason = reason;
        invoice.DontRevertRelatedShipOrders = dontRevertRelatedShipOrders;
        // Each order item and expense is mapped with the contract's customer id. For example, a
        // model with 3 items and 1 expense produces 3 InvoiceItems and 1 InvoiceExpenses entry.
        invoice.InvoiceItems = model.OrderItems.Select(x => _invoiceMapper.Map(x, invoice.CustomerId)).ToList();
        invoice.InvoiceExpenses = model.Expenses.Select(x => _invoiceMapper.Map(x, invoice.CustomerId)).ToList();
        invoice.Payment = payment;

        // Returns the saved invoice id reported by the server, which may be null.
        var result = await _httpClient.Post<InvoiceContract, long?>("Save", invoice);
        return result;
    }

    /// <summary>
    /// Builds the same contract as Save and posts it to "Approve". Unlike Save, the write-off
    /// values are not moved into the amount entry, and the payment's top-level write-off fields are
    /// left in place.
    /// </summary>
    public async Task<long?> Approve(InvoiceModel model, string reason, bool dontRevertRelatedShipOrders)
    {
        //we pass one transaction to PaymentContract model 
        // because old contract model has an array of payment amounts and web api can not work with single PaymentTransaction model properly
        OMS.Models.Shared.Payment.Save.PaymentForOrderContract? payment = null;
        if (model.Payment != null)
        {
            payment = _paymentMapper.Map(model.Payment);
            var transaction = model.Payment.Transactions.FirstOrDefault();
            // Same first-transaction rule as Save: with no transaction, Id and Amount are
            // defaults, and IsCheck is false.
            payment.Amounts = new List<PaymentAmountModel>
                {
                    new()
                    {
                        Id = transaction == null ? default : transaction.Id,
                        Amount = transaction == null ? default : transaction.Amount,
                        IsCheck = false
                    }
                };
        }

        var invoice = _invoiceMapper.Map(model);
        invoice.Reason = reason;
        invoice.Payment = payment;
        invoice.DontRevertRelatedShipOrders = dontRevertRelatedShipOrders;
        invoice.InvoiceItems = model.OrderItems.Select(x => _invoiceMapper.Map(x, invoice.CustomerId)).ToList();
        invoice.InvoiceExpenses = model.Expenses.Select(x => _invoiceMapper.Map(x, invoice.CustomerId)).ToList();

        var result = await _httpClient.Post<InvoiceContract, long?>("Approve", invoice);
        return result;
    }

    /// <summary>
    /// Serves the InvoiceFilter search; each list row DTO is mapped to InvoiceListItemModel.
    /// </summary>
    public async Task<IList<InvoiceListItemModel>> Search(InvoiceFilter filter)
    {
        var dtos = await _httpClient.PostList<InvoiceFilter, InvoiceListItemDto>("Search", filter);
        var list = dtos.List.Select(_invoiceMapper.Map).ToList();
        return list;
    }

    /// <summary>
    /// Sends the same filter as Search and returns the server's counters without mapping.
    /// </summary>
    public async Task<InvoiceCounters> LoadCounters(InvoiceFilter filter)
    {
        var counters = await _httpClient.Post<InvoiceFilter, InvoiceCounters>("LoadCounters", filter);
        return counters;
    }

    /// <summary>
    /// Returns the response list directly, without copying it.
    /// </summary>
    public async Task<IList<DocumentTagCounterDto>> LoadTagCounters(InvoiceFilter filter)
    {
        var counters = await _httpClient.PostList<InvoiceFilter, DocumentTagCounterDto>("LoadTagCounters", filter);
        return counters.List;
    }

    /// <summary>
    /// Same filter, returning name/count pairs from the server as is.
    /// </summary>
    public async Task<IList<NameCountDto>> LoadAttentionNeededReasonCounters(InvoiceFilter filter)
    {
        var counters = await _httpClient.PostList<InvoiceFilter, NameCountDto>("LoadAttentionNeededReasonCounters", filter);
        return counters.List;
    }

    /// <summary>
    /// Sends the invoice ids and maps one grouped RelatedTransactionInfoDto; the sibling method
    /// differs only in its endpoint, which groups by invoice instead of owner.
    /// </summary>
    public async Task<RelatedTransactionInfoModel> LoadInvoiceRecentTransactionsGroupByOwner(IList<long> invoiceIds)
    {
        var dto = await _httpClient.Post<IdsModel, RelatedTransactionInfoDto>("LoadInvoiceRecentTransactionsGroupByOwner", new IdsModel()
        {
            Ids = invoiceIds
        });
        var model = _recentTransactionMapper.Map(dto);
        return model;
    }

    /// <summary>
    /// Uses the same mapper as the owner-grouped variant, so both return the same model shape.
    /// </summary>
    public async Task<RelatedTransactionInfoModel> LoadInvoiceRecentTransactionsGroupByInvoices(IList<long> invoiceIds)
    {
        var dto = await _httpClient.Post<IdsModel, RelatedTransactionInfoDto>("LoadInvoiceRecentTransactionsGroupByInvoices", new IdsModel()
        {
            Ids = invoiceIds
        });
        var model = _recentTransactionMapper.Map(dto);
        return model;
    }

    /// <summary>
    /// A null itemIds is sent as null, and a non-null list is copied into a new list before
    /// sending.
    /// </summary>
    public async Task<InitReturnResult> InitReturn(long invoiceId, IList<long>? itemIds = null)
    {
        var result = await _httpClient.Post<ReturnInvoiceModel, InitReturnResult>("InitReturn", new ReturnInvoiceModel
        {
            Id = invoiceId,
            ItemIds = itemIds?.ToList()
        });

        return result;
    }

    /// <summary>
    /// GET request whose parameters come from an anonymous object carrying the id.
    /// </summary>
    public async Task<IList<InvoiceFreightPackingRowDto>> LoadFreightPacking(long id)
    {
        var dto = await _httpClient.GetList<object, InvoiceFreightPackingRowDto>("LoadFreightPacking", new { id });
        return dto.List.ToList();
    }

    /// <summary>
    /// The invoice id is sent under the parameter name "id".
    /// </summary>
    public async Task<bool> IsOpenBalanceInvoice(long invoiceId)
    {
        var result = await _httpClient.Get<object, bool>("IsOpenBalanceInvoice", new { id = invoiceId });
        return result;
    }

    /// <summary>
    /// Rows are mapped one by one; the sibling GetUnpaidInvoices uses the same mapping and a
    /// different endpoint.
    /// </summary>
    public async Task<IList<UnpaidInvoiceModel>> GetUnpaidAndOverDueDateInvoices(long customerId)
    {
        var dto = await _httpClient.GetList<object, UnpaidInvoiceDto>("GetUnpaidAndOverDueDateInvoices", new { customerId });
        return dto.List.Select(_invoiceMapper.Map).ToList();
    }

    public async Task<IList<UnpaidInvoiceModel>> GetUnpaidInvoices(long customerId)
    {
        var dto = await _httpClient.GetList<object, UnpaidInvoiceDto>("GetUnpaidInvoices", new { customerId });
        return dto.List.Select(_invoiceMapper.Map).ToList();
    }

    /// <summary>
    /// Both the unit of measure and the warehouse may be null and are forwarded as given.
    /// </summary>
    public async Task<decimal> LoadAvailableInStock(long invoiceItemId, long? unitOfMeasureId, long? warehouseId)
    {
        var result = await _httpClient.Get<object, decimal>("LoadAvailableInStock", new 
        {
            invoiceItemId,
            unitOfMeasureId,
            warehouseId
        });
        return result;
    }

    /// <summary>
    /// The endpoint name differs from the method name: this posts to
    /// "UnlinkAllPaymentsFromInvoice".
    /// </summary>
    public async Task<bool> UnlinkAllPayments(long id)
    {
        var result = await _httpClient.Post<object, bool>("UnlinkAllPaymentsFromInvoice", new { id });
        return result;
    }

    public async Task<DeleteInvoiceResult> DeleteInvoice(DeleteInvoiceModel model)
    {
        var r = await _httpClient.Post<DeleteInvoiceModel, DeleteInvoiceResult>("DeleteInvoice", model);
        return r;
    }

    /// <summary>
    /// Uses a null-conditional copy, so a response with no list returns null instead of an empty
    /// list.
    /// </summary>
    public async Task<IList<DeleteInvoiceResult>> DeleteInvoices(IList<long> ids)
    {
        var r =await _httpClient.PostList<IdsModel, DeleteInvoiceResult>("DeleteInvoices", new IdsModel(ids));
        return r.List?.ToList();
    }

    /// <summary>
    /// Ship order ids are sent, and every returned invoice DTO is mapped to a full InvoiceModel.
    /// </summary>
    public async Task<IList<InvoiceModel>> LoadInvoiceModelsByShipOrderIds(IList<long> ids)
    {
        var dtos = await _httpClient.PostList<IdsModel, InvoiceDto>("LoadInvoiceModelsByShipOrderIds", new IdsModel
        {
            Ids = ids
        });

        var models = dtos.List.ToList().Select(_invoiceMapper.Map).ToList();
        return models;
    }

    /// <summary>
    /// The bulk model is posted unchanged, and the method returns the server's boolean.
    /// </summary>
    public async Task<bool> BulkApprove(BulkApproveInvoicesModel model)
    {
        var result = await _httpClient.Post<BulkApproveInvoicesModel, bool>("BulkApprove", model);
        return result;
    }

    /// <summary>
    /// Takes invoice item ids, not invoice ids, and returns one summary per entry the server sends
    /// back.
    /// </summary>
    public async Task<IList<InvoiceProfitAndLossSummary>> LoadProfitAndLossItemSummary(IList<long> invoiceItemIds)
    {
        var result = await _httpClient.PostList<IdsModel, InvoiceProfitAndLossSummary>("LoadProfitAndLossItemSummary", new IdsModel()
        {
            Ids = invoiceItemIds
        });
        return result.List.ToList();
    }

    /// <summary>
    /// Sends unsaved item data instead of ids, so a summary can be computed before saving; the
    /// server returns a single combined summary.
    /// </summary>
    public async Task<InvoiceProfitAndLossSummary> LoadProfitAndLossItemSummaryByModels(IList<InvoiceProfitAndLossItemShortModel> invoiceItems, bool calculateCommission)
    {
        var result = await _httpClient.Post<LoadProfitAndLossItemSummaryByModelsModel, InvoiceProfitAndLossSummary>("LoadProfitAndLossItemSummaryByModels", new LoadProfitAndLossItemSummaryByModelsModel
        {
            InvoiceItems = invoiceItems,
            CalculateCommission = calculateCommission
        });
        return result;
    }

    /// <summary>
    /// Same shape as the item-level summary, but the ids are invoice ids.
    /// </summary>
    public async Task<IList<InvoiceProfitAndLossSummary>> LoadProfitAndLossSummary(IList<long> invoiceIds)
    {
        var result = await _httpClient.PostList<IdsModel, InvoiceProfitAndLossSummary>("LoadProfitAndLossSummary", new IdsModel()
        {
            Ids = invoiceIds,
        });
        return result.List.ToList();
    }

    public async Task<OrderProfitAndLossTotal> LoadProfitAndLossTotal(InvoiceFilter filter)
    {
        var result = await _httpClient.Post<InvoiceFilter, OrderProfitAndLossTotal>("LoadProfitAndLossTotal", filter);
        return result;
    }

    /// <summary>
    /// Wraps the id into the list overload; FirstOrDefault gives null when no row comes back.
    /// </summary>
    public async Task<InvoiceProfitAndLossModel> LoadProfitAndLoss(long invoiceId, bool calculateCommission)
    {
        var result = (await LoadProfitAndLoss(new List<long>() { invoiceId }, calculateCommission))?.FirstOrDefault();
        return result;
    }

    public async Task<List<InvoiceProfitAndLossModel>> LoadProfitAndLoss(IList<long> invoiceIds, bool calculateCommission)
    {
        var response = await _httpClient.PostList<LoadProfitAndLossModel, InvoiceProfitAndLossDto>("LoadProfitAndLoss", new LoadProfitAndLossModel()
        {
            Ids = invoiceIds,
            CalculateCommission = calculateCommission
        });

        var result = new List<InvoiceProfitAndLossModel>();
        // Maps each row's header first; the nested item list is mapped separately only when the
        // DTO has one, so a null item list leaves whatever the header mapping set.
        foreach (var dto in response.List)
        {
            var item = _invoiceMapper.Map(dto);

            if (dto.ProfitAndLossItems != null)
            {
                item.ProfitAndLossItems = _invoiceMapper.Map(dto.ProfitAndLossItems);
            }

            result.Add(item);
        }

        return result;
    }

    /// <summary>
    /// GET with the invoice id sent under the parameter name "id".
    /// </summary>
    public async Task<decimal> LoadInvoiceLandedCostAmount(long invoiceId)
    {
        var result = await _httpClient.Get<object, decimal>("LoadInvoiceLandedCostAmount", new { id = invoiceId });
        return result;
    }

    /// <summary>
    /// CustomerOrderHistoryFilter search, routed to "LoadInvoiceHistory"; the DTOs are returned
    /// without mapping.
    /// </summary>
    public async Task<IList<CustomerOrderHistoryListItemDto>> Search(CustomerOrderHistoryFilter filter)
    {
        var dtos = await _httpClient.PostList<CustomerOrderHistoryFilter, CustomerOrderHistoryListItemDto>("LoadInvoiceHistory", filter);
        return dtos.List.ToList();
    }

    /// <summary>
    /// InvoiceItemListHistoryFilter search, routed to "LoadInvoiceItemHistory".
    /// </summary>
    public async Task<IList<InvoiceItemListHistoryDto>> Search(InvoiceItemListHistoryFilter filter)
    {
        var dtos = await _httpClient.PostList<InvoiceItemListHistoryFilter, InvoiceItemListHistoryDto>("LoadInvoiceItemHistory", filter);
        return dtos.List.ToList();
    }

    /// <summary>
    /// Takes invoice item ids and returns the landed cost rows as sent.
    /// </summary>
    public async Task<IList<LandedCostItemInfoDto>> LoadItemLandedCostInfo(IList<long> invoiceItemIds)
    {
        var result = await _httpClient.PostList<IdsModel, LandedCostItemInfoDto>("LoadItemLandedCostInfo", new IdsModel()
        {
            Ids = invoiceItemIds
        });

        return result.List.ToList();
    }

    public async Task<TargetNoteModel> LoadInvoiceNote(long id)
    {
        // A null Notes list becomes an empty collection. Each note is mapped with
        // BusinessObjectType.Invoice so it is tagged as belonging to an invoice.
        var dto = await _httpClient.Get<object, TargetNotesDto>("LoadInvoiceNote", new { id });
        var model = new TargetNoteModel
        {
            Id = dto.Id,
            Notes = new(dto.Notes?.Select(x => _orderNoteMapper.Map(x, BusinessObjectType.Invoice)).ToList() ?? new List<OrderNoteModel>())
        };

        return model;
    }

    public async Task<bool> SaveInvoiceNote(TargetNoteModel model)
    {
        // Reverse of LoadInvoiceNote: null notes are sent as an empty list, so the server receives
        // a list either way.
        var dto = new TargetNotesDto
        {
            Id = model.Id,
            Notes = model.Notes?.Select(_orderNoteMapper.Map).ToList() ?? new List<OrderNoteDto>()
        };

        var r = await _httpClient.Post<TargetNotesDto, bool>("SaveInvoiceNote", dto);
        return r;
    }

    /// <summary>
    /// The customer, warehouse and allocation warehouse are all optional and sent alongside the
    /// item info. The result holds both created items and info entries and is returned unmapped.
    /// </summary>
    public async Task<CreateNewObjectResult<NewInvoiceItemModel, InvoiceItemInfo>> CreateByInfo(IList<InvoiceItemInfo> info, long? customerId, long? warehouseId, long? allocationWarehouseId)
    {
        var result = await _httpClient.Post<CreateInvoiceItemsByInfoModel, CreateNewObjectResult<NewInvoiceItemModel, InvoiceItemInfo>>("CreateByInfo", new CreateInvoiceItemsByInfoModel
        {
            CustomerId = customerId,
            WarehouseId = warehouseId,
            AllocationWarehouseId = allocationWarehouseId,
            Info = info
        });

        return result;
    }

    public async Task<IList<InvoiceInfoModel>> CreateInvoicesByInfo(IList<InvoiceInfo> infos)
    {
        // The response items are typed InvoiceInfo and mapped into InvoiceInfoModel.
        var response = await _httpClient.PostList<IList<InvoiceInfo>, InvoiceInfo>("CreateInvoicesByInfo", infos);
        return response.List.Select(_invoiceMapper.Map).ToList();
    }

    public async Task<IList<long>> BulkCreate(BulkCreateInvoicesProgressBarModel models)
    {
        // Returns the ids the server reports for the invoices it created.
        var results = await _httpClient.PostList<BulkCreateInvoicesProgressBarModel, long>("BulkCreate", models);
        return results.List.ToList();
    }

    public async Task<string> GenerateNumber()
    {
        // Post with no request body, returning the number string from the server.
        var result = await _httpClient.Post<string>("GenerateNumber");
        return result;
    }

    /// <summary>
    /// Returns a name entry per result from the server for the given ship orders.
    /// </summary>
    public async Task<IList<NameDto>> CreateInvoicesByShipOrders(IList<long> shipOrderIds)
    {
        var result = await _httpClient.PostList<IdsModel, NameDto>("CreateInvoicesByShipOrders", new IdsModel()
        {
            Ids = shipOrderIds
        });
        return result.List.ToList();
    }
    
    /// <summary>
    /// This single-id overload posts to "CreateAdvanceBillingSaleOrder" with the invoice id and
    /// returns the id the server responds with.
    /// </summary>
    public async Task<long?> CreateInvoicesByShipOrders(long? invoiceId)
    {
        var result = await _httpClient.Post<IdModel, long?>("CreateAdvanceBillingSaleOrder", new IdModel
        {
            Id = invoiceId
        });
        return result;
    }

    /// <summary>
    /// Creates a sale order from the saved invoice and returns its id.
    /// </summary>
    public async Task<long?> CreateSaleOrder(long invoiceId)
    {
        // Unlike the overload above, this posts to "CreateSaleOrder".
        var result = await _httpClient.Post<IdModel, long?>("CreateSaleOrder", new IdModel
        {
            Id = invoiceId
        });
        return result;
    }

    /// <summary>
    /// Posts the bulk model unchanged and returns the server's boolean.
    /// </summary>
    public async Task<bool> BulkCreateAdvanceBillingSaleOrder(BulkCreateSaleOrdersFromInvoicesModel model)
    {
        var result = await _httpClient.Post<BulkCreateSaleOrdersFromInvoicesModel, bool>("BulkCreateAdvanceBillingSaleOrder", model);
        return result;
    }

    /// <summary>
    /// The new date and target invoices are carried by the model; only the server's boolean comes
    /// back.
    /// </summary>
    public async Task<bool> BulkChangeInvoiceDate(BulkChangeInvoiceDateModel model)
    {
        var result = await _httpClient.Post<BulkChangeInvoiceDateModel, bool>("BulkChangeInvoiceDate", model);
        return result;
    }
    /// <summary>
    /// The model carries the invoice id together with a reason, and both are posted to
    /// "ConvertToInReview".
    /// </summary>
    public async Task<bool> ConvertToInReview(IdReasonModel model)
    {
        var result = await _httpClient.Post<IdReasonModel, bool>("ConvertToInReview", model);
        return result;
    }
}
