/*
 * Looks up and edits tax codes, reading from a local repository when IOfflineManager reports
 * offline and from the remote API otherwise. Each offline branch creates a repository through the
 * factory in a using declaration, so it is disposed when the method returns, and turns entities
 * into DTOs with JsonObject. The two filter-based searches, GetByIdAsync, saving, deleting and the
 * name check go to the server whatever the offline state.
 */
using OMS.Client.Data.Entities;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Taxes;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Dictionaries.Taxes
{
	public class TaxCodeService : ISearchService<TaxCodeDto, TaxCodeFilter>
	{
		private readonly HttpApiClient _httpClient;
		private readonly IOfflineManager _offlineManager;
		private readonly IRepositoryFactory _repositoryFactory;

		public TaxCodeService(HttpApiClient httpClient, IOfflineManager offlineManager, IRepositoryFactory repositoryFactory)
		{
			_offlineManager = offlineManager;
			_repositoryFactory = repositoryFactory;
			_httpClient = httpClient;
			_httpClient.SetRootSegments("Dictionaries", "TaxCode");
		}

		public async Task<IList<TaxCodeDto>> Search(TaxCodeFilter filter)
		{
			var result = await _httpClient.PostList<TaxCodeFilter, TaxCodeDto>("Search", filter);
			return result.List;
		}

		/// <summary>
		/// Turns a generic paging filter into a TaxCodeFilter: the search text becomes the name,
		/// showOnlyActive true asks for ActiveState.Active and false for ActiveState.All, and Skip
		/// and Take pass through. filter is dereferenced, so it must not be null.
		/// </summary>
		public async Task<IList<TaxCodeDto>> Search(SearchFilterModel filter, bool showOnlyActive = true)
		{
			var searchFilter = new TaxCodeFilter
			{
				Name = filter.Search,
				ActiveState = showOnlyActive ? ActiveState.Active : ActiveState.All,
				Skip = filter.Skip,
				Take = filter.Take
			};

			var result = await _httpClient.PostList<TaxCodeFilter, TaxCodeDto>("Search", searchFilter);
			return result.List;
		}

		public async Task<IList<TaxCodeDto>> Search(string name)
		{
			// Offline, the name search runs against the local repository instead of posting a
			// NameFilter.
			if (_offlineManager.IsOffline) {
				using var factoryResult = _repositoryFactory.CreateInstance<ITaxCodeRepository>();
				return await factoryResult.Instance.Search(name);
			}

			var result = await _httpClient.PostList<NameFilter, TaxCodeDto>("Search", new NameFilter { Name = name });
			return result.List;
		}

		public async Task<TaxCodeDto> Get(long id)
		{
			if (_offlineManager.IsOffline) {
				using var factoryResult = _repositoryFactory.CreateInstance<ITaxCodeRepository>();
				// The single id is wrapped in a list; with no local entity for that remote id,
				// FirstOrDefault yields null and the null-conditional call keeps the result null.
				var entities = await factoryResult.Instance.GetByRemoteIds(new List<long> { id });
				return entities.FirstOrDefault()?.JsonObject();
			}
			return await _httpClient.Get<object, TaxCodeDto>("Get", new { id });
		}

		/// <summary>
		/// Unlike Get, this never consults the offline store and accepts a null id, which is sent
		/// as is.
		/// </summary>
		public async Task<TaxCodeDto> GetByIdAsync(long? id) => await _httpClient.Get<object, TaxCodeDto>("Get", new { id });

		public async Task<IList<TaxCodeDto>> Load(IList<long> ids)
		{
			if (_offlineManager.IsOffline) {
				using var factoryResult = _repositoryFactory.CreateInstance<ITaxCodeRepository>();
				var entities = await factoryResult.Instance.GetByRemoteIds(ids);
				return entities.Select(x => x.JsonObject()).ToList();
			}

			var response = await _httpClient.PostList<IdsModel, TaxCodeDto>("Load", new IdsModel { Ids = ids });
			// Online, a null list in the response is replaced by an empty list.
			return response.List ?? new List<TaxCodeDto>();
		}

		public async Task<TaxCodeDto> GetFirstNonTaxable()
		{
			if (_offlineManager.IsOffline) {
				using var factoryResult = _repositoryFactory.CreateInstance<ITaxCodeRepository>();
				var entities = await factoryResult.Instance.GetAll();
				// Offline, every stored entity is deserialized and the first of type NonTaxable in
				// GetAll order is returned, or null if none matches.
				return entities.Select(x => x.JsonObject()).FirstOrDefault(x => x.Type == TaxCodeType.NonTaxable);
			}
			return await _httpClient.Get<TaxCodeDto>("GetFirstNonTaxable");
		}

		public async Task<TaxCodeDto> GetFirstTaxable()
		{
			if (_offlineManager.IsOffline) {
				using var factoryResult = _repositoryFactory.CreateInstance<ITaxCodeRepository>();
				var entities = await factoryResult.Instance.GetAll();
				// Same scan as GetFirstNonTaxable, matching Taxable instead.
				return entities.Select(x => x.JsonObject()).FirstOrDefault(x => x.Type == TaxCodeType.Taxable);
			}
			return await _httpClient.Get<TaxCodeDto>("GetFirstTaxable");
		}

		public async Task<TaxCodeDto> SaveAsync(TaxCodeDto model)
		{
			// Of the tax item only its id is sent, null when no tax item is set.
			var saveTaxCodeContract = new SaveTaxCodeContract
			{
				Id = model.Id,
				Code = model.Code,
				Type = model.Type,
				IsInactive = model.IsInactive,
				TaxItemId = model.TaxItem?.Id,
				Description = model.Description
			};
			return await _httpClient.Post<SaveTaxCodeContract, TaxCodeDto>("Save", saveTaxCodeContract);
		}

		public async Task<bool> TryDeleteAsync(IList<long> ids)
		{
			var contract = new IdsModel(ids);
			return await _httpClient.Post<IdsModel, bool>("TryDelete", contract);
		}

		public async Task<bool> NameUnique(long? id, string name)
		{
			return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
		}
	}
}
