/*
 * Client for the commission endpoints under the "Commission" root. It covers rule setup (search,
 * duplicate check, save, delete, mappings), the commission report (rows, totals, counters, Excel
 * export, drafts, status changes), per-order commissions and commission bill creation. It
 * implements ISearchService for two DTO and filter pairs, so its two Search overloads call
 * different endpoints. Report calls take their cancellation token from the filter's counter token
 * source. CreateBills turns the server's bills into domain BillModel objects through the injected
 * BillMapper. Endpoint names mostly come from nameof, so renaming a method changes the endpoint it
 * calls.
 */
using OMS.Core.Base;
using System.Threading.Tasks;
using OMS.Remote.Services.Interfaces;
using OMS.Models.Shared.Filter.CommissionSettings;
using System.Collections.Generic;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Models.Shared.Base;
using OMS.Remote.Mappers;
using System.Linq;
using System.IO;

namespace OMS.Remote.Services.CommissionSettings
{
    public class CommissionService : ISearchService<CommissionSettingsRuleDto, CommissionSettingsRulesFilter>,
        ISearchService<CommissionReportItemDto, CommissionReportFilter>
    {
        private readonly HttpApiClient _httpClient;
        /// <summary>
        /// Used only by CreateBills, to convert each bill returned by the server.
        /// </summary>
        private readonly BillMapper _billMapper;
        public CommissionService(HttpApiClient httpClient,
            BillMapper billMapper)
        {
            _httpClient = httpClient;
            _billMapper = billMapper;
            _httpClient.SetRootSegments("Commission");
        }

        public async Task<long?> GetExistingRule(long? id, long? userGroupId, long? userId,
                                         long? categoryId, long? itemId, decimal? startProfitPercent, decimal? upToProfitPercent)
        {
            // All seven arguments are packed into one GetExistingCommissionRuleModel and posted.
            // The nullable long the server returns is passed through unchanged.
            var model = new GetExistingCommissionRuleModel
            {
                Id = id,
                CategoryId = categoryId,
                ItemId = itemId,
                UserGroupId = userGroupId,
                UserId = userId,
                StartProfitPercent = startProfitPercent,
                UpToProfitPercent = upToProfitPercent
            };
            var result = await _httpClient.Post<GetExistingCommissionRuleModel, long?>(nameof(GetExistingRule), model);
            return result;
        }

        public async Task<IList<CommissionSettingsRuleDto>> Search(CommissionSettingsRulesFilter filter)
        {
            // When the filter has no counter token source, ?? default supplies
            // CancellationToken.None, so the request runs without a cancellation token.
            var result = await _httpClient.PostList<CommissionSettingsRulesFilter, CommissionSettingsRuleDto>(nameof(Search),
                                                         filter, false, filter.GetCounterCancellationToken()?.Token ?? default);
            return result.List;
        }

        public async Task<bool> Save(SaveCommissionSettingsRuleDto model)
        {
            var result = await _httpClient.Post<SaveCommissionSettingsRuleDto, bool>(nameof(Save), model);
            return result;
        }

        public async Task<IList<CommissionSettingsRulesMappingDto>> GetAllMappings()
        {
            var result = await _httpClient.GetList<CommissionSettingsRulesMappingDto>(nameof(GetAllMappings));
            return result.List.ToList();
        }

        public async Task<bool> SaveMappings(IList<CommissionSettingsRulesMappingDto> models)
        {
            var result = await _httpClient.Post<IList<CommissionSettingsRulesMappingDto>, bool>(nameof(SaveMappings),
                                                                                                models);
            return result;
        }

        public async Task<bool> Delete(IList<long> ids)
        {
            // The ids list is placed into the IdsModel as is, without copying.
            var model = new IdsModel
            {
                Ids = ids
            };
            var result = await _httpClient.Post<IdsModel, bool>(nameof(Delete), model);
            return result;
        }

        public async Task<IList<CommissionReportItemDto>> Search(CommissionReportFilter filter)
        {
            // The endpoint is "SearchReport", built from nameof(Search) plus a suffix. This keeps
            // it apart from the rules Search above, even though both methods share a name.
            var result = await _httpClient.PostList<CommissionReportFilter, CommissionReportItemDto>($"{nameof(Search)}Report", filter, false, filter.GetCounterCancellationToken()?.Token ?? default);
            return result.List;
        }

        public async Task<Stream> BuildCommissionExcelReport(CommissionReportFilter filter)
        {
            // Returns the Excel report as the Stream produced by PostStream for the posted filter.
            return await _httpClient.PostStream(nameof(BuildCommissionExcelReport), filter);
        }

        public async Task<CommissionReportTotalsDto> LoadCommissionReportTotals(CommissionReportFilter filter)
        {
            // Uses the same optional counter cancellation token as the report search, falling back
            // to CancellationToken.None.
            return await _httpClient.Post<CommissionReportFilter, CommissionReportTotalsDto>(nameof(LoadCommissionReportTotals), filter,
                                                                                             false, filter.GetCounterCancellationToken()?.Token ?? default);
        }
        public async Task<Domain.Models.Bill.CreateCommissionBillsResultModel> CreateBills(CreateCommissionBillModel model)
        {
            var result = await _httpClient.Post<CreateCommissionBillModel, CreateCommissionBillsResult>(nameof(CreateBills), model);
            // A null reply yields a result whose Bills list is empty and whose counters stay at
            // their defaults. Callers can therefore iterate Bills without a null check.
            if (result == null)
            {
                return new Domain.Models.Bill.CreateCommissionBillsResultModel
                {
                    Bills = new List<Domain.Models.Bill.BillModel>()
                };
            }

            // Each returned bill is mapped with BillMapper.Map into a new list, and the two
            // counters are copied over unchanged.
            return new Domain.Models.Bill.CreateCommissionBillsResultModel
            {
                Bills = result.Bills.Select(_billMapper.Map).ToList(),
                OrdersProcessedCount = result.OrdersProcessedCount,
                SkippedNotConfiguredCount = result.SkippedNotConfiguredCount,
            };
        }

        public Task<IList<CommissionDto>> LoadCommissionsForOrderItems(IList<CommissionOrderKey> items)
        {
            // The order keys are converted with CalculateCommissionModel.MapFromList and handed to
            // the overload below. Its task is returned directly rather than awaited here.
            var models = CalculateCommissionModel.MapFromList(items).ToList();
            return LoadCommissionsForOrderItems(models);
        }

        public async Task<IList<CommissionDto>> LoadCommissionsForOrderItems(IList<CalculateCommissionModel> items)
        {
            // ToList copies the response list into a new List before it is returned.
            var result = await _httpClient.PostList<IList<CalculateCommissionModel>, CommissionDto>(nameof(LoadCommissionsForOrderItems), items);
            return result.List.ToList();
        }

        public async Task<bool> SaveOrderCommissions(SaveOrderCommissionDto model)
        {
            var result = await _httpClient.Post<SaveOrderCommissionDto, bool>(nameof(SaveOrderCommissions), model);
            return result;
        }
        public async Task<bool> SaveCommissionDraft(IList<CommissionReportItemDto> items)
        {
            var result = await _httpClient.Post<IList<CommissionReportItemDto>, bool>(nameof(SaveCommissionDraft), items);
            return result;
        }
        public async Task<OrderCommissionDto> LoadOrderCommissions(long id, Shared.Common.Enums.BusinessObjectType type)
        {
            // id and type are sent together in one anonymous object on a GET request.
            return await _httpClient.Get<object, OrderCommissionDto>(nameof(LoadOrderCommissions), new
            {
                id,
                type
            });
        }

        public async Task<CommissionReportCountersDto> LoadCommissionReportCounters(CommissionReportFilter filter)
        {
            // Shares the report filter's optional cancellation token, so cancelling that token
            // source also cancels the counters request.
            return await _httpClient.Post<CommissionReportFilter, CommissionReportCountersDto>(nameof(LoadCommissionReportCounters), filter,
                                                                                               false, filter.GetCounterCancellationToken()?.Token ?? default);
        }

        public async Task<ChangeCommissionStatusResult> UpdateCommissionStatus(ChangeCommissionStatusModel model)
        {
            return await _httpClient.Post<ChangeCommissionStatusModel, ChangeCommissionStatusResult>(nameof(UpdateCommissionStatus), model);
        }
    }
}
