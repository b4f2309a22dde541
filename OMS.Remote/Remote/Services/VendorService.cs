/*
 * Client-side gateway to the server's Vendor endpoints. Each method turns its arguments into a
 * request and sends it through the injected HttpApiClient. Get calls carry an anonymous query
 * object, and Post calls carry a filter, model or contract. Each method then returns the reply:
 * either a single value, or the List taken from a list wrapper. VendorMapper converts between UI
 * models and transport DTOs in both directions, and PaymentMapper is used only by AcceptPayment.
 * The class serves two search contracts, vendor lists and vendor transactions, through two Search
 * overloads that call different endpoints.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.RecentTransaction;
using OMS.Domain.Models.Vendor;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Payment.Save;
using OMS.Models.Shared.RecentTransaction;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Vendor.ContactCard;
using OMS.Remote.Mappers;
using OMS.Remote.Mappers.Vendor;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services;

public class VendorService :
    ISearchService<VendorListDto, VendorFilter>, ISearchService<VendorTransactionModel, VendorTransactionFilter>
{
    private readonly VendorMapper _vendorMapper;
    private readonly PaymentMapper _paymentMapper;
    private readonly HttpApiClient _httpClient;

    public VendorService(VendorMapper vendorMapper, PaymentMapper paymentMapper, HttpApiClient httpClient)
    {
        _vendorMapper = vendorMapper;
        _paymentMapper = paymentMapper;
        _httpClient = httpClient;
        // The injected client is changed in place so that every call below, which passes only an
        // endpoint name, goes under the Vendor root segment.
        _httpClient.SetRootSegments("Vendor");
    }

    #region ISearchService<VendorListDto>

    /// <summary>
    /// A null paymentId is not rejected here; it is sent in the query object as it is.
    /// </summary>
    public async Task<VendorListDto> GetByPayment(long? paymentId) =>
        await _httpClient.Get<object, VendorListDto>("GetByPayment", new { paymentId });

    /// <summary>
    /// Wraps the single id in a one-element list and reuses LoadByIds. When the server returns no
    /// match, FirstOrDefault yields the type's default.
    /// </summary>
    public async Task<VendorListDto> LoadById(long id) =>
        (await LoadByIds([id])).FirstOrDefault();

    /// <summary>
    /// The ids travel in an IdsModel body instead of the query string, so a long list of ids does
    /// not lengthen the URL.
    /// </summary>
    public async Task<IList<VendorListDto>> LoadByIds(IList<long> ids) =>
        (await _httpClient.PostList<IdsModel, VendorListDto>("LoadByIds",
            new IdsModel { Ids = ids })).List.ToList();

    public async Task<IList<VendorListDto>> Search(VendorFilter filter)
    {
        var result = await _httpClient.PostList<VendorFilter, VendorListDto>("Search", filter);
        return result.List;
    }

    /// <summary>
    /// Runs the ordinary vendor Search with only LoadCashPayoutVendor set and keeps the first hit.
    /// If nothing matches, it returns the default.
    /// </summary>
    public async Task<VendorListDto> LoadFirstCashPayoutVendor() =>
        (await Search(new VendorFilter { LoadCashPayoutVendor = true })).FirstOrDefault();

    /// <summary>
    /// Unlike the list lookups, this fetches the full VendorDto and maps it to a VendorModel.
    /// </summary>
    public async Task<VendorModel> Get(long id)
    {
        var dto = await _httpClient.Get<object, VendorDto>("Get", new { id });

        return _vendorMapper.Map(dto);
    }

    public async Task<IList<OwnerTemplates>> LoadVendorsEmailTemplates(IList<long> ids, BusinessObjectType? orderType)
    {
        // A null orderType is passed through unchanged inside the filter.
        var filter = new OwnerTemplatesFilter { Ids = ids, OrderType = orderType };
        var result = await _httpClient.PostList<OwnerTemplatesFilter, OwnerTemplates>("LoadVendorsEmailTemplates", filter);
        
        return result.List.ToList();
    }

    /// <summary>
    /// This and the next two uniqueness checks send the nullable record id together with the value
    /// to test, and return the server's boolean answer.
    /// </summary>
    public async Task<bool> EmailUnique(long? id, string email)
    {
        return await _httpClient.Get<object, bool>("EmailUnique", new { id, email });
    }

    public async Task<bool> DisplayNameUnique(long? id, string displayName, bool isInternalVendor)
        => await _httpClient.Get<object, bool>("DisplayNameUnique", new { id, displayName, isInternalVendor });

    public async Task<bool> AccountNumberUnique(long? id, string accountNumber)
        => await _httpClient.Get<object, bool>("AccountNumberUnique", new { id, accountNumber });

    /// <summary>
    /// Has the server sync the given records with QuickBooks again: each pair is a record id and its
    /// document type (as a number). A refusal reaches the caller as a ConstraintViolationException
    /// with the server's message.
    /// </summary>
    public async Task ReSyncVendors(IEnumerable<KeyValuePair<long, int>> entities)
    {
        // The entities are materialized with ToList because the request body type is IList. A lazy
        // sequence is enumerated exactly once here.
        var result = await _httpClient.Post<IList<KeyValuePair<long, int>>, ErrorResultModel<bool>>("ReSyncVendors", entities.ToList());
        // The property pattern does not match a null result, so a missing reply passes silently.
        // Only an explicit Success of false throws.
        if (result is { Success: false })
        {
            throw new ConstraintViolationException(result.ErrorMessage);
        }
    }

    public async Task<IList<VendorListDto>> SearchVendors(VendorBaseFilter filter)
    {
        var result = await _httpClient.PostList<VendorBaseFilter, VendorListDto>("SearchVendors", filter);
        return result.List.ToList();
    }

    /// <summary>
    /// This overload takes no request body; only the reply type is given.
    /// </summary>
    public async Task<IList<VendorListDto>> LoadVendorsAwaitingPo() =>
        (await _httpClient.PostList<VendorListDto>("LoadVendorsAwaitingPo")).List.ToList();

    /// <summary>
    /// nameof keeps the endpoint name equal to the method name, so renaming the method also renames
    /// the endpoint it calls.
    /// </summary>
    public async Task<IList<VendorListDto>> GetListForSalePurchase() =>
        (await _httpClient.PostList<VendorListDto>(nameof(GetListForSalePurchase))).List.ToList();

    #endregion

    public async Task<IList<VendorListDto>> SearchVendorsLinkedToSlt(SearchVendorLinkedToSltFilter filter)
    {
        var result = await _httpClient.PostList<SearchVendorLinkedToSltFilter, VendorListDto>("SearchVendorsLinkedToSlt", filter);
        return result.List.ToList();
    }

    public async Task<VendorSummaryTransactionModel> LoadSummaryTransactionInfo(long vendorId)
    {
        var dto = await _httpClient.Get<object,VendorSummaryTransactionDto>("LoadSummaryTransactionInfo", new {vendorId});
        return _vendorMapper.Map(dto);
    }

    public async Task<List<VendorContactCardShortModel>> SearchShortContactCards(VendorContactCardFilterModel filter)
    {
        // The UI filter model is mapped to the transport filter before sending. Each returned
        // short DTO is then mapped back to a short model.
        var dtoFilter = _vendorMapper.MapFilter(filter);
        var result = await _httpClient.PostList<VendorContactCardFilter, VendorContactCardShortDto>("SearchShortContactCards", dtoFilter);

        return result.List.Select(_vendorMapper.MapContactCard).ToList();
    }

    public async Task<List<VendorContactCardShortModel>> LoadShortContactCardsByIds(IList<long> ids)
    {
        // ToList copies the ids into a List for the IdsModel body.
        var result = await _httpClient.PostList<IdsModel, VendorContactCardShortDto>("LoadShortContactCardsByIds", 
            new IdsModel { Ids = ids.ToList() });        
        
        return result.List.Select(_vendorMapper.MapContactCard).ToList();
    }

    public async Task<long> SaveContactCard(VendorContactCardModel model)
    {
        var dto = _vendorMapper.MapContactCardDto(model);
        // The server's long reply is returned as it is, with no mapping.
        return await _httpClient.Post<VendorContactCardDto, long>("SaveContactCard", dto);
    }

    public async Task<List<VendorContactCardModel>> GetContactCards(long id)
    {
        var result = await _httpClient.GetList<object, VendorContactCardDto>("GetContactCards", new { id });
        return result.List.Select(x => _vendorMapper.MapContactCard(x)).ToList();
    }

    /// <summary>
    /// Being params, the method accepts one or more ids inline, or an existing array. All of them
    /// are checked in a single request.
    /// </summary>
    public async Task<bool> ContactCardIsInUse(params long[] ids) =>
        await _httpClient.Post<object, bool>("ContactCardIsInUse", new IdsModel { Ids = ids });

    public async Task<VendorModel> Save(VendorSaveModel model)
    {
        // Builds the save contract in steps: first the vendor itself, then its related collections
        // are attached. ContactCards, ContactGroups and VendorContactCardEmailSettings must not be
        // null, because Select on a null source throws.
        var contract = _vendorMapper.Map(model.Vendor);
        contract.ContactCards = model.ContactCards.Select(modelContactCard => _vendorMapper.MapContactCardDto(modelContactCard)).ToList();
        contract.ContactGroups = model.ContactGroups.Select(_vendorMapper.Map).ToArray();
        contract.ContactCardEmailSettings = model.VendorContactCardEmailSettings.Select(_vendorMapper.Map).ToArray();
        // Vendor items are optional; when VendorItemsSaveModel is null, VendorToItemsModel is left
        // null.
        contract.VendorToItemsModel = (model.VendorItemsSaveModel != null ? _vendorMapper.Map(model.VendorItemsSaveModel) : null);

        var dto = await _httpClient.Post<VendorContract, VendorDto>("Save", contract);

        // The server echoes back the saved vendor, which is mapped to a VendorModel.
        // Server-assigned values therefore reach the caller.
        return _vendorMapper.Map(dto);
    }

    public async Task<bool> Delete(long vendorId) =>
        await _httpClient.Post<IdModel, bool>("Delete", new IdModel { Id = vendorId });

    public async Task<bool> HasReplicatedData(long? vendorId) =>
        await _httpClient.Get<object, bool>("HasReplicatedData", new { vendorId });
    
    /// <summary>
    /// This and the three methods below share one pattern and differ only by endpoint. Each fetches
    /// a string list for the vendor and returns it as an array.
    /// </summary>
    public async Task<string[]> GetVendorEmailAddresses(long vendorId)
    {
        var result = await _httpClient.GetList<object, string>("GetVendorEmailAddresses", new { vendorId });
        return result.List.ToArray();
    }
    
    public async Task<string[]> GetVendorRateQuotingEmailAddresses(long vendorId)
    {
        var result = await _httpClient.GetList<object, string>("GetVendorRateQuotingEmailAddresses", new { vendorId });
        return result.List.ToArray();
    }
    
    public async Task<string[]> GetVendorPurchaseOrderQuotingEmailAddresses(long vendorId)
    {
        var result = await _httpClient.GetList<object, string>("GetVendorPurchaseOrderQuotingEmailAddresses", new { vendorId });
        return result.List.ToArray();
    }
    
    public async Task<string[]> GetVendorConfirmationQuotingEmailAddresses(long vendorId)
    {
        var result = await _httpClient.GetList<object, string>("GetVendorConfirmationQuotingEmailAddresses", new { vendorId });
        return result.List.ToArray();
    }

    /// <summary>
    /// This Search implements the transaction search contract. It posts to SearchTransactions, not
    /// Search, and maps each DTO to a VendorTransactionModel.
    /// </summary>
    public async Task<IList<VendorTransactionModel>> Search(VendorTransactionFilter filter)
    {
        var result = await _httpClient.PostList<VendorTransactionFilter, VendorTransactionDto>("SearchTransactions", filter);
        return result.List.Select(_vendorMapper.Map).ToList();
    }

    public async Task<VendorTransactionCounters> LoadTransactionCounters(VendorTransactionFilter filter)
    {
        // When the filter has no counter cancellation source, the default (non-cancelable) token
        // is used. The request then cannot be cancelled.
        var token = filter.GetCounterCancellationToken()?.Token ?? default;
        var dto = await _httpClient.Post<VendorTransactionFilter, VendorTransactionCountersDto> ("LoadVendorTransactionCounters", filter,
            cancellationToken: token);

        // A null reply yields a counters object with default values instead of null, so callers
        // can always read the fields.
        if (dto == null) return new();

        // The DTO is copied field by field, including the nested balances, into a new counters
        // model.
        return new VendorTransactionCounters
        {
            OpenCount = dto.OpenCount,
            BillsCount = dto.BillsCount,
            PurchaseOrdersCount = dto.PurchaseOrdersCount,
            CreditsCount = dto.CreditsCount,
            PaymentsCount = dto.PaymentsCount,
            Balances = new()
            {
                Total = dto.Balances.Total,
                OpenBalance = dto.Balances.OpenBalance
            }
        };
    }

    public async Task<bool> AcceptPayment(ReceivePaymentModel model, long? vendorId)
    {
        // vendorId may be null; it is handed to the payment mapper together with the model.
        var contract = _paymentMapper.Map(model, vendorId);

        return await _httpClient.Post<PaymentContract, bool>("AcceptPayment", contract);
    }

    public async Task<bool> UpdateDiscount(long vendorId, decimal discount, IList<long> ids)
    {
        // The discount and the chosen item ids are bundled into one body, so all the listed items
        // are updated in a single request.
        var model = new UpdateVendorItemsDiscountModel
        {
            VendorId = vendorId,
            Discount = discount,
            ItemIds = ids
        };
        
        return await _httpClient.Post<UpdateVendorItemsDiscountModel, bool>("UpdateDiscount", model);
    }
    
    public async Task<IList<VendorContactGroupModel>> LoadContactGroups(long vendorId)
    {
        var result = await _httpClient.GetList<object, NameDto>("LoadContactGroups", new { vendorId });
        return result.List.Select(_vendorMapper.Map).ToList();
    }
    
    public async Task<IList<VendorContactCardEmailSettingModel>> LoadContactCardEmailSettings(long vendorId)
    {
        var result = await _httpClient.GetList<object, VendorContactCardEmailSettingDto>("LoadContactCardEmailSettings", new { vendorId });
        return result.List.Select(_vendorMapper.Map).ToList();
    }

    /// <summary>
    /// Wraps the single, possibly null, sale order item id in a one-element array. For example,
    /// null becomes { null }, which is then passed to the list overload.
    /// </summary>
    public async Task<IList<VendorRateMarginModel>> LoadMargins(long vendorId, long? saleOrderItemId) =>
        await LoadMargins(vendorId, new long?[] { saleOrderItemId });

    public async Task<IList<VendorRateMarginModel>> LoadMargins(long vendorId, IList<long?> saleOrderItemIds)
    {
        // The list keeps nullable entries, so null item ids are sent to the server as they are.
        var model = new LoadVendorRateMarginsModel { VendorId = vendorId, SaleOrderItemIds = saleOrderItemIds };
        var result = await _httpClient.PostList<LoadVendorRateMarginsModel, VendorRateMargin>("LoadMargins", model);
        return result.List.Select(_vendorMapper.Map).ToList();
    }

    public async Task<string> GenerateNumber(BusinessObjectType businessObjectType, BusinessObjectState businessObjectState, long? vendorId, string previousNumber)
    {
        var model = new CreateVendorOrderNumberModel
        {
            BusinessObjectType = businessObjectType,
            BusinessObjectState = businessObjectState,
            VendorId = vendorId,
            PreviousNumber = previousNumber
        };
        
        // All four inputs, including the optional vendorId and previousNumber, go in one body. The
        // server's string reply is returned unchanged.
        return await _httpClient.Post<CreateVendorOrderNumberModel, string>("GenerateNumber", model);
    }
    
    public async Task<IList<VendorExcelInfoDto>> CreateByInfoAsync(IList<VendorExcelInfoDto> infos)
    {
        // The whole list is sent in one request, and the server's returned list is passed back
        // without mapping. ProcessVendorImportAsync below follows the same shape on another
        // endpoint.
        var result = await _httpClient.PostList<IList<VendorExcelInfoDto>, VendorExcelInfoDto>("CreateByInfo", infos);

        return result.List;
    }

    public async Task<IList<VendorExcelInfoDto>> ProcessVendorImportAsync(IList<VendorExcelInfoDto> infos)
    {
        var result = await _httpClient.PostList<IList<VendorExcelInfoDto>, VendorExcelInfoDto>(
            "ProcessVendorImport", infos);

        return result.List;
    }

    /// <summary>
    /// The task is returned without awaiting it. This method does not dispose the resulting Stream,
    /// so the caller is left to handle it.
    /// </summary>
    public Task<Stream> BuildVendorsListExcelReport(VendorFilter filter) =>
        _httpClient.PostStream("BuildVendorsListExcelReport", filter);
}
