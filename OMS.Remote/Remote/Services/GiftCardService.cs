/*
 * Manages gift cards by sending each operation to the remote API while online and running it
 * against local repositories while the offline manager reports offline. Every method that has both
 * paths checks _offlineManager.IsOffline first, and only the offline path creates a disposable
 * repository scope from the factory. Offline records are found by remote id when one is given, and
 * otherwise by local offline id. BulkCreate and SearchFull always call the API. Gift card numbers
 * are generated offline by bumping a counter kept in the company settings JSON, and
 * GenerateMultipleNumbers reuses GenerateNumber in a loop.
 */
using OMS.Client.Data.Repositories;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.GiftCards;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services
{
    /// <summary>
    /// Serves the search contract for gift card lists by name filter, and adds create, update,
    /// status, delete and number operations that share the same online/offline split.
    /// </summary>
    public class GiftCardService : ISearchService<GiftCardListDto, NameFilter>
    {
        #region Fields

        /// <summary>
        /// HTTP client whose root segment is set to "GiftCard" in the constructor, so endpoint
        /// names like "Save" or "Delete" resolve under that root.
        /// </summary>
        private readonly HttpApiClient _httpClient;
        private readonly IOfflineManager _offlineManager;
        /// <summary>
        /// Creates short-lived repository scopes for the offline paths; each scope is disposed by a
        /// using block when the operation ends.
        /// </summary>
        private readonly IRepositoryFactory _repositoryFactory;

        #endregion

        #region Constructors

        public GiftCardService(HttpApiClient httpClient, IOfflineManager offlineManager, IRepositoryFactory repositoryFactory)
        {
            _httpClient = httpClient;
            // Done once here, so every later request from this service is routed under the gift
            // card segment.
            _httpClient.SetRootSegments("GiftCard");
            _offlineManager = offlineManager;
            _repositoryFactory = repositoryFactory;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Sets the active flag on a card. Online, the API's bool answer is returned; offline, the
        /// flag is written into the stored JSON and true is returned, or false if no local card
        /// matches.
        /// </summary>
        public async Task<bool> ChangeGiftCardStatus(long? id, bool active, long? offlineId = null)
        {
            if (!_offlineManager.IsOffline)
            {
                return await _httpClient.Post<ChangeGiftCardStatusModel, bool>("ChangeGiftCardStatus", new ChangeGiftCardStatusModel { Id = id, Active = active });
            }

            var factoryResult = _repositoryFactory.CreateInstance<IGiftCardRepository>();
            using (factoryResult)
            {
                var giftCardRepository = factoryResult.Instance;

                Client.Data.Entities.GiftCardEntity entity = null;
                // A remote id takes precedence; offlineId is consulted only when id is null, and
                // with both null the entity stays null and the method returns false.
                if (id.HasValue)
                {
                    entity = (await giftCardRepository.GetByRemoteIds(new List<long>() { id.Value }))
                                .FirstOrDefault();
                }
                else if (offlineId.HasValue)
                {
                    entity = await giftCardRepository.GetEntityById(offlineId.Value);
                }

                if (entity == null)
                {
                    return false;
                }

                // Active lives inside the serialized card, so the JSON is read, changed and
                // written back with SetJson before the entity is saved.
                var giftCard = entity.JsonObject();
                giftCard.Active = active;

                entity.SetJson(giftCard);
                await giftCardRepository.Save(entity);

                return true;
            }
        }

        /// <summary>
        /// Offline, the card is not removed; it is flagged Deleted and saved. It returns false when
        /// neither id finds a local entity.
        /// </summary>
        public async Task<bool> Delete(long? id, long? offlineId = null)
        {
            if (!_offlineManager.IsOffline)
            {
                return await _httpClient.Post<IdModel, bool>("Delete", new IdModel { Id = id });
            }

            var factoryResult = _repositoryFactory.CreateInstance<IGiftCardRepository>();
            using (factoryResult)
            {
                var giftCardRepository = factoryResult.Instance;

                Client.Data.Entities.GiftCardEntity entity = null;
                if (id.HasValue)
                {
                    entity = (await giftCardRepository.GetByRemoteIds(new List<long>() { id.Value }))
                                .FirstOrDefault();
                }
                else if (offlineId.HasValue)
                {
                    entity = await giftCardRepository.GetEntityById(offlineId.Value);
                }

                if (entity == null)
                {
                    return false;
                }

                entity.Deleted = true;
                await giftCardRepository.Save(entity);

                return true;
            }
        }

        /// <summary>
        /// Saves one card from its full form; reopen marks the save as a reopen of an existing card.
        /// </summary>
        public Task<IList<ErrorResultModel<SaveGiftCardResultModel>>> Save(GiftCardDto model, bool reopen)
        {
            // Forwards to the batch overload as a one-item array; the nested Warehouse id wins
            // over the flat WarehouseId when both are present.
            return Save(new SaveGiftCardDto
            {
                Id = model.Id,
                Number = model.Number,
                Amount = model.Amount,
                WarehouseId = model.Warehouse?.Id ?? model.WarehouseId,
                IsReopen = reopen,
                OfflineId = model.OfflineId
            });
        }

        /// <summary>
        /// Online, the whole batch goes to the API in one request. Offline, each item either
        /// creates a new local card or reopens an existing one, and items that fit neither case add
        /// no entry, so the result list can be shorter than the input.
        /// </summary>
        public async Task<IList<ErrorResultModel<SaveGiftCardResultModel>>> Save(params SaveGiftCardDto[] model)
        {
            if (!_offlineManager.IsOffline)
            {
                return (await _httpClient.PostList<IList<SaveGiftCardDto>, ErrorResultModel<SaveGiftCardResultModel>>(
                    "Save", model)).List.ToList();
            }

            var factoryResult = _repositoryFactory.CreateInstance<IGiftCardRepository, IWarehouseRepository>();
            using (factoryResult)
            {
                var giftCardRepository = factoryResult.Instance;
                var warehouseRepository = factoryResult.Instance2;

                IList<Client.Data.Entities.WarehouseEntity> warehouses = null;
                // The warehouses for the whole batch are loaded in one query over the distinct
                // ids, then matched per item by RemoteId below.
                if (model.Any(x => x.WarehouseId.HasValue))
                {
                    var whIds = model.Where(x => x.WarehouseId.HasValue)
                        .Select(x => x.WarehouseId!.Value)
                        .Distinct()
                        .ToList();

                    warehouses = await warehouseRepository.GetByRemoteIds(whIds);
                }

                var resultItems = new List<ErrorResultModel<SaveGiftCardResultModel>>();
                foreach (var giftCardDto in model)
                {
                    Client.Data.Entities.GiftCardEntity entity = null;
                    if (giftCardDto.Id.HasValue)
                    {
                        var entities = await giftCardRepository.GetByRemoteIds(new List<long> { giftCardDto.Id.Value });
                        entity = entities.FirstOrDefault();
                    }
                    else if (giftCardDto.OfflineId.HasValue)
                    {
                        entity = await giftCardRepository.GetEntityById(giftCardDto.OfflineId.Value);
                    }

                    // Creates a card only when no local match exists and the item is marked
                    // initial; an existing match that is not a reopen falls through untouched.
                    if (entity == null && giftCardDto.IsInitial)
                    {
                        entity = new Client.Data.Entities.GiftCardEntity
                        {
                            Number = giftCardDto.Number
                        };

                        // The new card starts with an empty transaction list. A missing amount
                        // becomes 0, and a warehouse id with no loaded match leaves Warehouse
                        // null.
                        var giftCardJson = new GiftCardDto
                        {
                            Number = giftCardDto.Number,
                            Amount = giftCardDto.Amount ?? 0,
                            Warehouse = giftCardDto.WarehouseId.HasValue
                                ? warehouses?.FirstOrDefault(x => x.RemoteId == giftCardDto.WarehouseId)?.JsonObject()
                                : null,
                            Transactions = new List<GiftCardTransactionDto>(),
                            CreateDate = DateTime.Now
                        };

                        entity.SetJson(giftCardJson);
                        await giftCardRepository.Save(entity);

                        // The local entity id is returned as OfflineId so the caller can refer to
                        // this unsynced card later, and the full starting amount is reported as
                        // the refill.
                        resultItems.Add(new ErrorResultModel<SaveGiftCardResultModel>(new SaveGiftCardResultModel()
                        {
                            GiftCard = giftCardJson,
                            RefillAmount = giftCardJson.Amount,
                            OfflineId = entity.Id
                        }));
                    }
                    else if (entity != null && giftCardDto.IsReopen)
                    {
                        entity.Number = giftCardDto.Number!;

                        var giftCardJson = entity.JsonObject();
                        // The refill is the difference between the requested and stored amounts,
                        // e.g. requested 150 over stored 100 gives 50. It is taken before Amount
                        // is overwritten, and a null request gives a null difference while the
                        // stored amount becomes 0.
                        var amount = giftCardDto.Amount - giftCardJson.Amount;

                        // On reopen the warehouse is replaced outright, so an item without
                        // WarehouseId clears the stored warehouse.
                        giftCardJson.Warehouse = giftCardDto.WarehouseId.HasValue 
                            ? warehouses?.FirstOrDefault(x => x.RemoteId == giftCardDto.WarehouseId)?.JsonObject()
                            : null;

                        giftCardJson.Amount = giftCardDto.Amount ?? 0;

                        entity.SetJson(giftCardJson);
                        await giftCardRepository.Save(entity);

                        resultItems.Add(new ErrorResultModel<SaveGiftCardResultModel>(new SaveGiftCardResultModel()
                        {
                            GiftCard = giftCardJson,
                            IsReopen = true,
                            RefillAmount = amount,
                        }));
                    }

                    entity = null;
                }

                return resultItems;
            }
        }

        /// <summary>
        /// Always goes to the API, whatever the offline state; there is no local path.
        /// </summary>
        public async Task<IList<ErrorResultModel<SaveGiftCardResultModel>>> BulkCreate(IEnumerable<SaveGiftCardDto> models)
        {
            return (await _httpClient.PostList<IList<SaveGiftCardDto>, ErrorResultModel<SaveGiftCardResultModel>>(
                "BulkCreate", models.ToList())).List.ToList();
        }

        /// <summary>
        /// Online, only id is sent and offlineId is ignored. Offline, id is tried first, then
        /// offlineId, and null is returned when neither is given or nothing matches.
        /// </summary>
        public async Task<GiftCardDto> Get(long? id, long? offlineId = null)
        {
            if (!_offlineManager.IsOffline)
            {
                return await _httpClient.Get<object, GiftCardDto>("Get", new { id });
            }

            var factoryResult = _repositoryFactory.CreateInstance<IGiftCardRepository>();
            using (factoryResult)
            {
                var giftCardRepository = factoryResult.Instance;

                if (id.HasValue)
                {
                    var entity = (await giftCardRepository.GetByRemoteIds(new List<long> { id.Value }))
                                .FirstOrDefault();

                    return entity?.JsonObject();
                }
                if (offlineId.HasValue)
                {
                    var entity = await giftCardRepository.GetEntityById(offlineId.Value);

                    return entity?.JsonObject();
                }

                return null;
            }
        }

        /// <summary>
        /// The offline result carries the local entity id in OfflineId, so a card found by number
        /// can later be addressed through the offlineId parameters of the other methods.
        /// </summary>
        public async Task<GiftCardDto> GetByNumber(string number)
        {
            if (!_offlineManager.IsOffline)
            {
                return await _httpClient.Get<object, GiftCardDto>("GetByNumber", new { number });
            }

            var factoryResult = _repositoryFactory.CreateInstance<IGiftCardRepository>();
            using (factoryResult)
            {
                var giftCardRepository = factoryResult.Instance;
                var entity = await giftCardRepository.GetByNumber(number);

                var result = entity?.JsonObject();
                if (result != null)
                {
                    result.OfflineId = entity!.Id;
                }

                return result;
            }
        }

        /// <summary>
        /// Online, only number and id are sent; offline, the repository also takes offlineId into
        /// account for the check.
        /// </summary>
        public async Task<bool> NumberUnique(string number, long? id, long? offlineId)
        {
            if (!_offlineManager.IsOffline)
            {
                return await _httpClient.Get<object, bool>("NumberUnique", new { number, id });
            }

            var factoryResult = _repositoryFactory.CreateInstance<IGiftCardRepository>();
            using (factoryResult)
            {
                var giftCardRepository = factoryResult.Instance;
                var result = giftCardRepository.NumberUnique(number, id, offlineId);

                return result;
            }
        }

        /// <summary>
        /// Offline, returns the counter value stored before the increment and saves the counter
        /// plus one, e.g. LastNumber "41" returns "41" and stores "42". Returns null when there are
        /// no company settings or no gift card generation entry.
        /// </summary>
        public async Task<string> GenerateNumber(Client.Data.Entities.CompanySettingsEntity? companySetting = null)
        {
            if (!_offlineManager.IsOffline)
            {
                return await _httpClient.Get<string>("GenerateNumber");
            }

            var factoryResult = _repositoryFactory.CreateInstance<ICompanySettingsRepository>();
            using (factoryResult)
            {
                var companySettingRepository = factoryResult.Instance;
                // A caller may pass settings in so that repeated calls keep working on one entity;
                // without it, the first stored settings row is used.
                if (companySetting == null)
                {
                    var companySettings = await companySettingRepository.GetAll();
                    companySetting = companySettings?.FirstOrDefault();
                }

                var companyModel = companySetting?.JsonObject();
                var generationSettings = companyModel?.CustomerNumberGenerationSettings.FirstOrDefault(x => x.BusinessObjectType ==
                    OMS.Shared.Common.Enums.BusinessObjectType.GiftCard);

                if (generationSettings == null)
                {
                    return null;
                }

                var lastNumber = generationSettings.LastNumber;
                // int.Parse throws if the stored counter is not a plain integer, and leading zeros
                // are lost on write, e.g. "007" is stored back as "8".
                var number = int.Parse(generationSettings.LastNumber) + 1;
                generationSettings.LastNumber = number.ToString();
                // The changed model is written back into the settings entity before saving, which
                // lets the next call on the same entity read the bumped counter.
                companySetting!.SetJson(companyModel);
                await companySettingRepository.SaveInTransaction(companySetting);

                return lastNumber;
            }
        }

        /// <summary>
        /// Offline, calls GenerateNumber qty times with the same settings entity, so the numbers
        /// run in sequence, e.g. counter "10" and qty 3 give "10", "11", "12" and leave "13"
        /// stored. A qty of 0 or less gives an empty list, and a call that finds no generation
        /// entry adds null.
        /// </summary>
        public async Task<IList<string>> GenerateMultipleNumbers(int qty)
        {
            if (!_offlineManager.IsOffline)
            {
                return (await _httpClient.GetList<object, string>("GenerateMultipleNumbers", new { qty })).List.ToList();
            }

            var factoryResult = _repositoryFactory.CreateInstance<ICompanySettingsRepository>();
            using (factoryResult)
            {
                var companySettings = await factoryResult.Instance.GetAll();
                var companySetting = companySettings?.FirstOrDefault();

                var result = new List<string>();

                for (int i = 0; i < qty; i++)
                {
                    var number = await GenerateNumber(companySetting);

                    result.Add(number);
                }

                return result;
            }
        }

        /// <summary>
        /// Offline, matching entities are turned into list rows through ListModel rather than full
        /// card models.
        /// </summary>
        public async Task<IList<GiftCardListDto>> Search(NameFilter filter)
        {
            if (!_offlineManager.IsOffline)
            {
                return (await _httpClient.PostList<NameFilter, GiftCardListDto>("Search", filter)).List;
            }

            var factoryResult = _repositoryFactory.CreateInstance<IGiftCardRepository>();
            using (factoryResult)
            {
                return (await factoryResult.Instance.Search(filter)).Select(x => x.ListModel())
                    .ToList();
            }
        }

        /// <summary>
        /// Always goes to the API; there is no local path.
        /// </summary>
        public async Task<IList<GiftCardDto>> SearchFull(NameFilter filter)
        {
            return (await _httpClient.PostList<NameFilter, GiftCardDto>("SearchFull", filter)).List.ToList();
        }

        /// <summary>
        /// Online, the ids are posted in one request. Offline, the repository loads the matching
        /// entities and each one's stored JSON is returned as a full card model.
        /// </summary>
        public async Task<List<GiftCardDto>> LoadShortModels(List<long> giftCardIds)
        {
            if (!_offlineManager.IsOffline)
            {
                var result = (await _httpClient.PostList<IdsModel, GiftCardDto>("LoadShortModels", new IdsModel()
                {
                    Ids = giftCardIds
                })).List;

                return result.ToList();
            }

            var factoryResult = _repositoryFactory.CreateInstance<IGiftCardRepository>();
            using (factoryResult)
            {
                var giftCardRepository = factoryResult.Instance;
                var entities = await giftCardRepository.LoadByIds(giftCardIds.ToArray());

                return entities.Select(x => x.JsonObject()).ToList();
            }
        }
        #endregion
    }
}
