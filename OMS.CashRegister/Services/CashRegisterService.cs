/*
 * Client for the server's CashRegister endpoints. Each method wraps its arguments in a DTO or
 * anonymous object, sends it through HttpApiClient and unwraps the reply. Both searches,
 * LoadLoggedUserCashRegister and CanChoose first check IOfflineManager and, when offline, answer
 * from a local ICashRegisterRepository. Every other method goes to the server regardless. The
 * cancellable calls accept a CancellationTokenSource that may be null.
 */
using OMS.CashRegister.Mappers;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.CashRegister;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.User;
using OMS.Remote.Services;
using OMS.Remote.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Client.Data.Repositories;
using OMS.Core.Base.Security;
using OMS.Server.ApiResponse.Shared;
using System.Threading;
using System.Threading.Tasks;
using OMS.CashRegister.Domain.Models;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;

namespace OMS.CashRegister.Services
{
    public class CashRegisterService : ICashRegisterService
        , ISearchService<CashRegisterListDto, CashRegisterFilter>
    {
        private readonly HttpApiClient _httpClient;
        private readonly CashRegisterMapper _mapper;
        private readonly IOfflineManager _offlineManager;
        private readonly SecurityManager _securityManager;
        private readonly IRepositoryFactory _repositoryFactory;

        public CashRegisterService(HttpApiClient httpClient,
            CashRegisterMapper mapper,
            IOfflineManager offlineManager,
            SecurityManager securityManager,
            IRepositoryFactory repositoryFactory)
        {
            _mapper = mapper;
            _httpClient = httpClient;
            // Set once on the injected client; every endpoint name in the methods below is used
            // with this root.
            _httpClient.SetRootSegments("CashRegister");
            _offlineManager = offlineManager;
            _securityManager = securityManager;
            _repositoryFactory = repositoryFactory;
        }

        /// <summary>
        /// Returns list rows: offline, stored registers are projected into rows here, while online
        /// the server returns rows ready-made.
        /// </summary>
        public async Task<IList<CashRegisterListDto>> Search(CashRegisterFilter filter)
        {
            IList<CashRegisterListDto> result;

            if (_offlineManager.IsOffline)
            {
                // The factory result is disposed when this block ends, which is after the awaited
                // search and ToList complete, so the repository is never used after disposal.
                using var factoryResult = _repositoryFactory.CreateInstance<ICashRegisterRepository>();
                var cashRegisterRepository = factoryResult.Instance;

                // ChartOfAccountName is null for a register with no chart of account. Assigned is
                // true only for a non-empty hardware id, so null and an empty string both give
                // false.
                return (await cashRegisterRepository.Search(filter))
                    .Select(x => new CashRegisterListDto
                    {
                        Id = x.Id,
                        ChartOfAccountName = x.ChartOfAccount?.Name,
                        Assigned = !string.IsNullOrEmpty(x.HardwareId)
                    }).ToList();
            }

            // The server's List is returned as is, without the ToList copy the other searches
            // make.
            result = (await _httpClient.PostList<CashRegisterFilter, CashRegisterListDto>("SearchList", filter)).List;

            return result;
        }

        /// <summary>
        /// Both branches reduce the filter to its name filter, so the local repository and the
        /// server's Search endpoint get the same criteria.
        /// </summary>
        public async Task<IList<CashRegisterDto>> Search(SearchFilterModel filter)
        {
            IList<CashRegisterDto> result;

            if (_offlineManager.IsOffline)
            {
                using var factoryResult = _repositoryFactory.CreateInstance<ICashRegisterRepository>();
                var cashRegisterRepository = factoryResult.Instance;
                result = (await cashRegisterRepository.Search(filter.GetNameFilter())).ToList();
            }
            else
            {
                result = (await _httpClient.PostList<NameFilter, CashRegisterDto>("Search", filter.GetNameFilter())).List.ToList();
            }

            return result;
        }

        /// <summary>
        /// A null result is what CheckCashRegisterAccountCommand takes as no register chosen, and
        /// it then prompts the user.
        /// </summary>
        public async Task<CashRegisterDto> LoadLoggedUserCashRegister()
        {
            CashRegisterDto result;

            if (_offlineManager.IsOffline)
            {
                using var factoryResult = _repositoryFactory.CreateInstance<ICashRegisterRepository>();
                var cashRegisterRepository = factoryResult.Instance;
                // Offline, the lookup is keyed on this machine's hardware id from SecurityManager;
                // the online call sends no body at all.
                result = await cashRegisterRepository.LoadByHardwareId(_securityManager.HardwareId);
            }
            else
            {
                result = await _httpClient.Post<CashRegisterDto>("LoadLoggedUserCashRegister");
            }

            return result;
        }

        public async Task<long> Save(CashRegisterDto model)
        {
            return await _httpClient.Post<CashRegisterDto, long>("Save", model);
        }

        /// <summary>
        /// The id travels in an anonymous object, the pattern every Get below that takes arguments
        /// follows.
        /// </summary>
        public async Task<CashRegisterDto> Get(long id)
        {
            return await _httpClient.Get<object, CashRegisterDto>("Get", new { id });
        }

        public async Task<bool> Delete(long id)
        {
            // Delete wraps one id in IdModel; BulkDelete sends the whole list in a single IdsModel
            // request.
            return await _httpClient.Post<IdModel, bool>("Delete", new IdModel { Id = id });
        }

        public async Task<bool> BulkDelete(IList<long> ids)
        {
            return await _httpClient.Post<IdsModel, bool>("BulkDelete", new IdsModel { Ids = ids });
        }

        public async Task<bool> NameUnique(long? id, string name)
        {
            return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
        }

        public async Task<bool> HardwareAssigned(long? id, string hardwareId)
        {
            return await _httpClient.Get<object, bool>("HardwareAssigned", new { id, hardwareId });
        }

        /// <summary>
        /// Sends no body, like the online LoadLoggedUserCashRegister call.
        /// </summary>
        public async Task<CashRegisterDto> LoginToDefaultRegister()
        {
            return await _httpClient.Post<CashRegisterDto>("LoginToDefaultRegister");
        }

        /// <summary>
        /// A null CancellationTokenSource yields the default token, which can never be cancelled,
        /// so the request then runs to completion.
        /// </summary>
        public async Task<CloseCashRegisterDto> InitClosedInfo(long cashRegisterId, DateTime startDate, DateTime closedDate, CancellationTokenSource cancellationTokenSource)
        {
            return await _httpClient.Post<InitCashRegisterClosedInfoModel, CloseCashRegisterDto>(
                "InitClosedInfo",
                new InitCashRegisterClosedInfoModel
                {
                    CashRegisterId = cashRegisterId,
                    StartDate = startDate,
                    ClosedDate = closedDate
                },
                false,
                cancellationTokenSource?.Token ?? default);
        }

        /// <summary>
        /// Offline, a register can be chosen only when it is found locally and its IsOpen is false.
        /// A missing register gives null, and null == false is false, so the answer is false.
        /// </summary>
        public async Task<bool> CanChoose(long cashRegisterId)
        {
            if (_offlineManager.IsOffline)
            {
                using var factoryResult = _repositoryFactory.CreateInstance<ICashRegisterRepository>();
                var cashRegisterRepository = factoryResult.Instance;

                // The lookup uses the server id; ?. keeps a missing match as null instead of
                // calling JsonObject on it.
                var cashRegister = (await cashRegisterRepository.GetByRemoteIds(new[] {cashRegisterId})).FirstOrDefault()?.JsonObject();

                return cashRegister?.IsOpen == false;
            }

            return await _httpClient.Get<object, bool>("CanChoose", new { cashRegisterId });
        }

        /// <summary>
        /// NameDto is reused as a pair, with Id holding the register id and Name the batch number,
        /// which may be null. LoadRefundChecksByRegisterBatchNumber and
        /// ModifyAndConfirmBatchNumberSequence pack their values the same way.
        /// </summary>
        public async Task<CloseCashRegisterDto> ViewClosed(long cashRegisterId, string batchNumber = null, CancellationTokenSource cancellationTokenSource = null)
        {
            return await _httpClient.Post<NameDto, CloseCashRegisterDto>("ViewClosed", new NameDto { Id = cashRegisterId, Name = batchNumber }, false, cancellationTokenSource?.Token ?? default);
        }

        /// <summary>
        /// Sends every register and batch pair in one request, with the same null-source token
        /// handling as ViewClosed.
        /// </summary>
        public async Task<IList<CloseCashRegisterDto>> ViewClosedList(IList<NameDto> models, CancellationTokenSource cancellationTokenSource)
        {
            return (await _httpClient.PostList<IList<NameDto>, CloseCashRegisterDto>("ViewClosedList", models, false, cancellationTokenSource?.Token ?? default)).List.ToList();
        }

        /// <summary>
        /// The opening balance is sent together with the register id in one LoginCashRegisterModel.
        /// </summary>
        public async Task<CashRegisterDto> Login(long cashRegisterId, decimal openBalance)
        {
            return await _httpClient.Post<LoginCashRegisterModel, CashRegisterDto>("Login", new LoginCashRegisterModel
            {
                CashRegisterId = cashRegisterId,
                OpenBalance = openBalance
            });
        }

        /// <summary>
        /// MapPayOut runs before the request, so a model missing its register, chart of account or
        /// customer faults the task without any request being sent.
        /// </summary>
        public async Task<bool> SavePayout(PayOutModel model)
        {
            return await _httpClient.Post<SavePayOutModel, bool>("SavePayout", _mapper.MapPayOut(model));
        }

        /// <summary>
        /// Every register that is open now, unpaged.
        /// </summary>
        public async Task<List<CashRegisterDto>> AllOpen()
        {
            return (await _httpClient.GetList<CashRegisterDto>("AllOpen")).List.ToList();
        }

        /// <summary>
        /// Unlike the searches above, this has no offline branch and always asks the server.
        /// </summary>
        public async Task<IList<CashRegisterDto>> SearchOpenCashRegisters(SearchFilterModel filter)
        {
            return (await _httpClient.PostList<NameFilter, CashRegisterDto>("SearchOpenCashRegisters", filter.GetNameFilter())).List.ToList();
        }

        public async Task<long> Close(CloseCashRegisterDto model)
        {
            return await _httpClient.Post<CloseCashRegisterDto, long>("Close", model);
        }

        public async Task<NameDto> LoadLoggedUser(long cashRegisterId)
        {
            // The reply is read as UserListItemDto and handed back through the NameDto return
            // type.
            return await _httpClient.Get<object, UserListItemDto>("LoadLoggedUser", new { cashRegisterId });
        }

        /// <summary>
        /// Unlike LoadLoggedUserCashRegister, this is a GET with no offline branch and no
        /// hardware-id lookup.
        /// </summary>
        public async Task<CashRegisterDto> LoadLoggedCashRegister()
        {
            return await _httpClient.Get<CashRegisterDto>("LoadLoggedCashRegister");
        }

        public async Task<DateTime?> LoadCashRegisterOpenDate(long id)
        {
            return await _httpClient.Get<object, DateTime?>("LoadCashRegisterOpenDate", new { id });
        }

        /// <summary>
        /// Only the batch number is sent; the NameDto's Id is left unset.
        /// </summary>
        public async Task<bool> Complete(string batchNumber)
        {
            return await _httpClient.Post<NameDto, bool>("Complete", new NameDto { Name = batchNumber });
        }

        /// <summary>
        /// Returns the client's task directly instead of awaiting it, so callers still get the same
        /// boolean.
        /// </summary>
        public Task<bool> CashRegisterUidUnique(long? id, string cashRegisterUid, long? warehouseId)
        {
            return  _httpClient.Get<object, bool>("CashRegisterUidUnique", new { id, cashRegisterUid, warehouseId });
        }

        public async Task<CashRegisterDto> LoadByHardwareId(string hardwareId)
        {
            return await _httpClient.Get<object, CashRegisterDto>("LoadByHardwareId", new { hardwareId });
        }

        public async Task<string> GetUniqueCashRegisterUid(long warehouseId)
        {
            return await _httpClient.Get<object, string>("GetUniqueCashRegisterUid", new { warehouseId });
        }

        public async Task<IList<PayoutDetailsRegisterCheckDto>> LoadRefundChecksByRegisterBatchNumber(long cashRegisterId, string batchNumber = null)
        {
            return (await _httpClient.PostList<NameDto, PayoutDetailsRegisterCheckDto>("LoadRefundChecksByRegisterBatchNumber", new NameDto { Id = cashRegisterId, Name = batchNumber })).List.ToList();
        }
        public async Task<bool> IsUniqueBatchNumber(long id)
        {
            return await _httpClient.Get<object, bool>("IsUniqueBatchNumber", new { id });
        }

        public async Task<SequenceWithEnableDisableAndFilialPrefix> GetSequenceInfoForCloseCashRegister()
        {
            return await _httpClient.Get<SequenceWithEnableDisableAndFilialPrefix>("GetSequenceInfoForCloseCashRegister");
        }

        /// <summary>
        /// Stores the batch number in the sequence and confirms it; returns the confirmed sequence
        /// value, zero when nothing was confirmed.
        /// </summary>
        public async Task<long> ModifyAndConfirmBatchNumberSequence(long sequenceId, string batchNumber)
        {
            return await _httpClient.Post<NameDto, long>("ModifyAndConfirmBatchNumberSequence", new NameDto { Id = sequenceId, Name = batchNumber });
        }

        public async Task<bool> CancelSequenceByBatchNumber(string batchNumber)
        {
            // Sends only the batch number, with Id left unset, as in Complete.
            return await _httpClient.Post<NameDto, bool>("CancelSequenceByBatchNumber", new NameDto { Name = batchNumber });
        }

        public async Task<long?> Add(CloseCashRegisterDto model, bool isSequenceConfirmed)
        {
            // The model and the confirmation flag are posted together as one anonymous object, and
            // a null reply is passed on unchanged.
            return await _httpClient.Post<object, long?>("Add", new { Model = model, IsSequenceConfirmed = isSequenceConfirmed });
        }

        public async Task<bool> Modify(CloseCashRegisterDto model)
        {
            return await _httpClient.Post<CloseCashRegisterDto, bool>("Modify", model);
        }

        public async Task<bool> UpdateStatus(long id, OMS.Models.Shared.CashRegister.Report.CloseCashRegisterStatus status)
        {
            // The id and the status travel together in one anonymous object.
            return await _httpClient.Post<object, bool>("UpdateStatus", new { id, status });
        }

        public async Task<IAsyncEnumerable<CashRegisterTransactionDto>> GetCashRegisterTransactionsData(CashRegisterTransactionFilterModel filter)
        {
            // The whole list is awaited and held in memory before being wrapped, so enumerating
            // the result does not stream from the server.
            return (await _httpClient.PostList<CashRegisterTransactionFilterModel, CashRegisterTransactionDto>("GetCashRegisterTransactionsData", filter)).List.ToAsyncEnumerable();
        }

        public async Task<bool> ArchiveCloseCashRegister(IList<long> ids, bool archive)
        {
            // The one archive flag applies to every id in the list, all in a single request.
            return await _httpClient.Post<object, bool>("ArchiveCloseCashRegister", new { ids, archive });
        }
    }
}
