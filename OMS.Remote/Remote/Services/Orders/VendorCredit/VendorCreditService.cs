/*
 * Wraps the remote VendorCredit API for searching and counting vendor credits, loading one credit
 * and saving it. It also deletes credits and creates them from bills, from customer credits or
 * from bulk input. Local models become transport contracts through VendorCreditMapper before
 * posting, and returned DTOs are mapped back into models. RecentTransactionMapper handles
 * related-transaction info. The constructor sets the client's root segment, and every endpoint
 * name here depends on it. Save and SaveDraft build the same contract and differ only in the
 * endpoint they post to.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.VendorCredit;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.VendorCredit.Save;
using OMS.Models.Shared.VendorCredit.Create;
using OMS.Domain.Models.RecentTransaction;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.RecentTransaction;
using OMS.Domain.Models.VendorCredit;
using OMS.Models.Shared.ExcelModels;
using System.Linq;
using OMS.Models.Shared.Enums;

namespace OMS.Remote.Services.Orders.VendorCredit
{
    /// <summary>
    /// Search is the member that fulfils ISearchService, and the counter methods take the same
    /// filter type so one filter can drive the list and its counts.
    /// </summary>
    public class VendorCreditService : ISearchService<VendorCreditListItemDto, VendorCreditFilter>
    {
        private readonly VendorCreditMapper _vendorCreditMapper;
        private readonly RecentTransactionMapper _recentTransactionMapper;
        private readonly HttpApiClient _httpClient;

        public VendorCreditService(
            VendorCreditMapper vendorCreditMapper,
            RecentTransactionMapper recentTransactionMapper,
            HttpApiClient httpClient)
        {
            _vendorCreditMapper = vendorCreditMapper;
            _recentTransactionMapper = recentTransactionMapper;
            _httpClient = httpClient;
            // Changes the injected client, so the relative endpoint names below are resolved under
            // this segment.
            _httpClient.SetRootSegments("VendorCredit");
        }

        public async Task<IList<VendorCreditListItemDto>> Search(VendorCreditFilter filter)
        {
            var result = await _httpClient.PostList<VendorCreditFilter, VendorCreditListItemDto>(
                "Search", filter);
            return result.List;
        }

        public async Task<VendorCreditCounters> LoadCounters(VendorCreditFilter filter)
        {
            // Passes false as the third argument and the filter's counter cancellation token. When
            // GetCounterCancellationToken returns null, default gives CancellationToken.None, and
            // the request then cannot be cancelled through the filter.
            var result = await _httpClient.Post<VendorCreditFilter, VendorCreditCounters>(
                 "LoadCounters", filter, false,
                 filter.GetCounterCancellationToken()?.Token ?? default);
            return result;
        }
        
        public async Task<IList<DocumentTagCounterDto>> LoadTagCounters(VendorCreditFilter filter)
        {
            var result = await _httpClient
                .PostList<VendorCreditFilter, DocumentTagCounterDto>("LoadTagCounters", filter);
            return result.List;
        }

        public async Task<IList<NameCountDto>> LoadAttentionNeededReasonCounters(VendorCreditFilter filter)
        {
            var result = await _httpClient
                .PostList<VendorCreditFilter, NameCountDto>("LoadAttentionNeededReasonCounters", filter);
            return result.List;
        }

        public async Task<VendorCreditModel> Get(long id, OrderLoadType loadType = OrderLoadType.Default)
        {
            // The id and loadType travel as an anonymous object. loadType falls back to
            // OrderLoadType.Default when the caller leaves it out.
            var dto = await _httpClient.Get<object, VendorCreditDto>(
                "Get", new
                {
                    id,
                    loadType,
                });

            // Items and Expenses are mapped separately onto the result after the header. dto.Items
            // must not be null, since Select throws ArgumentNullException on a null source.
            var result = _vendorCreditMapper.Map(dto);
            result.Items = dto.Items.Select(_vendorCreditMapper.Map).ToList();
            result.Expenses = _vendorCreditMapper.Map(dto.Expenses);
            return result;
        }

        public async Task<long> QuickSave(VendorCreditModel vendorCredit)
        {
            // Only the id, reference number, labels, custom dictionaries and custom fields are
            // sent, so items, expenses and totals are not part of this request. The server's long
            // result is passed straight back.
            var contract = new QuickSaveVendorCreditContract
            {
                Id = vendorCredit.Id,
                ReferenceNumber = vendorCredit.ReferenceNumber,
                Labels = vendorCredit.Labels,
                CustomDictionaries = vendorCredit.CustomDictionaries,
                CustomFields = vendorCredit.CustomFields,
            };
            var result = await _httpClient.Post<QuickSaveVendorCreditContract, long>("QuickSave", contract);
            return result;
        }

        public async Task<long> Save(VendorCreditModel vendorCredit, IList<VendorCreditItemModel> creditItems,
            IList<VendorCreditExpenseModel> expenses, bool linkItemsToVendor, bool createdFromBill)
        {
            // linkItemsToVendor is handled inside the mapper, while createdFromBill is set on the
            // contract afterwards. Items and expenses are mapped as whole lists onto OrderItems
            // and OrderExpenses.
            var contract = _vendorCreditMapper.Map(vendorCredit, linkItemsToVendor);
            contract.CreatedFromBill = createdFromBill;
            contract.OrderItems = _vendorCreditMapper.Map(creditItems);
            contract.OrderExpenses = _vendorCreditMapper.Map(expenses);
            var result = await _httpClient.Post<VendorCreditContract, long>("Save", contract);
            return result;
        }

        /// <summary>
        /// Builds the contract exactly as Save does and only posts to a different endpoint, so a
        /// change to one contract-building step should be repeated in the other.
        /// </summary>
        public async Task<long> SaveDraft(VendorCreditModel vendorCredit, IList<VendorCreditItemModel> creditItems,
            IList<VendorCreditExpenseModel> expenses, bool linkItemsToVendor, bool createdFromBill)
        {
            var contract = _vendorCreditMapper.Map(vendorCredit, linkItemsToVendor);
            contract.CreatedFromBill = createdFromBill;
            contract.OrderItems = _vendorCreditMapper.Map(creditItems);
            contract.OrderExpenses = _vendorCreditMapper.Map(expenses);
            var result = await _httpClient.Post<VendorCreditContract, long>("SaveDraft", contract);
            return result;
        }

        public async Task<RelatedTransactionInfoModel> LoadRelatedTransactionInfo(long id)
        {
            var dto = await _httpClient.Get<object, RelatedTransactionInfoDto>("LoadRelatedTransactionInfo", new
            {
                id
            });
            // Converted by the recent-transaction mapper, not the vendor credit mapper, because
            // the DTO belongs to that model family.
            return _recentTransactionMapper.Map(dto);
        }

        public async Task<CreateVendorCreditByBillResult> CreateVendorCreditByBill(long billId, IList<long> billItemIds)
        {
            // Sends the bill id together with the chosen bill item ids, and returns the server's
            // result object without further mapping.
            var result = await _httpClient.Post<CreateVendorCreditByBillModel, CreateVendorCreditByBillResult>(
                "CreateVendorCreditByBill", new CreateVendorCreditByBillModel
                {
                    BillId = billId,
                    BillItemIds = billItemIds
                });
            return result;
        }

        public async Task<bool> Delete(long id)
        {
            // The id is posted in an IdModel body rather than as a query value, and the server's
            // boolean is returned as is.
            var result = await _httpClient.Post<IdModel, bool>("Delete", new IdModel { Id = id });
            return result;
        }

        public async Task<bool> CreateByCustomerCredit(CreateVendorCreditByCustomerCreditModel model)
        {
            var result = await _httpClient.Post<CreateVendorCreditByCustomerCreditModel, bool>(
                "CreateByCustomerCredit", model);
            return result;
        }

        public async Task<IList<VendorCreditItemExcelInfo>> BulkCreateByInfo(IList<VendorCreditItemExcelInfo> infos)
        {
            // The whole info list is posted and a list of the same type comes back, copied into a
            // new List for the caller.
            var result = await _httpClient.PostList<IList<VendorCreditItemExcelInfo>,
                VendorCreditItemExcelInfo>(
                "BulkCreateByInfo", infos);
            return result.List.ToList();
        }

        public async Task<IList<long>> BulkCreate(BulkCreateVendorCreditsProgressBarModel models)
        {
            // The created ids come back wrapped in a list response and are copied into a new List
            // before returning.
            var result = await _httpClient.PostList<BulkCreateVendorCreditsProgressBarModel, long>(
                "BulkCreate", models);
            return result.List.ToList();
        }
    }
}
