/*
 * Gives the client a typed gateway to the server's User endpoints and serves as the ISearchService
 * for users. Most methods send one request through an HttpApiClient rooted at User and either
 * return the DTOs as received or pass them through UserMapper to get domain models. Several pairs,
 * such as Search and SearchDto or SearchByName and SearchDtoByName, share an action and differ in
 * that mapping step or in the query options they send. Get alone checks IOfflineManager and, when
 * offline, reads the user from a local repository created by IRepositoryFactory instead of calling
 * the server.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.User;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;
using OMS.Server.ApiResponse.Shared.Models;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Providers.Smtp;
using AvailableSenderMailboxDto = OMS.Models.Shared.User.AvailableSenderMailboxDto;

namespace OMS.Remote.Services.User;

public class UserService : ISearchService<UserModel, UserFilter> {
	private readonly HttpApiClient _httpClient;
	private readonly UserMapper _userMapper;
	/// <summary>
	/// This field and the repository factory below are used only by Get, to choose between local
	/// storage and the server.
	/// </summary>
	private readonly IOfflineManager _offlineManager;
	private readonly IRepositoryFactory _repositoryFactory;
	
	public UserService(HttpApiClient httpClient, UserMapper userMapper, IOfflineManager offlineManager, IRepositoryFactory repositoryFactory) {
		_httpClient = httpClient;
		_httpClient.SetRootSegments("User");
		_userMapper = userMapper;
		_offlineManager = offlineManager;
		_repositoryFactory = repositoryFactory;
	}

	public async Task<IList<UserModel>> Search(UserFilter filter) {
		// Each UserDto from the response is mapped to a UserModel, and ToList materializes the
		// result so the caller gets a list rather than a lazy sequence.
		return (await _httpClient.PostList<UserFilter, UserDto>("Search", filter)).List.Select(_userMapper.Map).ToList();
	}

	public async Task<IList<UserDto>> SearchDto(UserFilter filter) {
		return (await _httpClient.PostList<UserFilter, UserDto>("Search", filter)).List;
	}

	public async Task<UserCountersModel> LoadCounters(UserFilter filter) {
		// The filter may carry a cancellation source for counter requests; when it has none,
		// CancellationToken.None is used, so the request cannot be cancelled through the filter.
		UserCountersDto result = await _httpClient.Post<UserFilter, UserCountersDto>("LoadCounters", filter, cancellationToken: filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
		return _userMapper.Map(result);
	}

	public async Task<bool> TryDeleteUser(long id) {
		return await _httpClient.Post<IdModel, bool>("TryDeleteUser", new IdModel {
			Id = id
		});
	}

	public async Task<IList<UserListItemModel>> SearchByName(string name, long? currentAssignedUser = null, bool loadInternal = false, bool excludeDeactivated = false) {
		// currentAssignedUser is not sent to the server. It is used only by the mapper when
		// building each list item. excludeDeactivated asks for active users only.
		return (await _httpClient.GetList<object, UserListItemDto>("SearchByName", new {
			name = name,
			loadInternal = loadInternal,
			onlyActive = excludeDeactivated,
		})).List.Select(x=> _userMapper.Map(x, currentAssignedUser)).ToList();
	}
	
	/// <summary>
	/// Unlike SearchByName, this sends an optional take limit, which is null when not given, and
	/// returns the DTOs without mapping.
	/// </summary>
	public async Task<IList<UserListItemDto>> SearchDtoByName(string name, bool loadInternal, bool onlyActive = false, int? take = null) {
		return (await _httpClient.GetList<object, UserListItemDto>("SearchByName", new {
			name = name,
			loadInternal = loadInternal,
			onlyActive = onlyActive,
			take = take
		})).List.ToList();
	}
	
	public async Task<IList<UserListItemDto>> LoadByTypes(params UserType[] userTypes) {
		// The params array is copied to a list for the request body; calling with no types posts
		// an empty list.
		return (await _httpClient.PostList<IList<UserType>, UserListItemDto>("LoadByTypes", userTypes.ToList())).List;
	}

	public async Task<IList<UserListItemDto>> LoadByCompanyRoles(UserCompanyRole[] roles, long skip = 0, long take = 0) {
		// Keeps only the items and drops the rest of the list response.
		var result = await LoadByCompanyRolesWithCount(roles, skip, take);
		return result.List;
	}
	
	/// <summary>
	/// Returns the whole list response so the caller can read more than List; skip and take default
	/// to 0 and are sent exactly as given.
	/// </summary>
	public async Task<ListResponseModel<UserListItemDto>> LoadByCompanyRolesWithCount(UserCompanyRole[] roles, long skip = 0, long take = 0) {
		var result = await _httpClient.PostList<LoadUsersByCompanyRolesFilter, UserListItemDto>("LoadByCompanyRoles", new LoadUsersByCompanyRolesFilter {
			Roles = roles.ToList(),
			Skip = skip,
			Take = take,
		});
		return result;
	}
	
	/// <summary>
	/// Same request body as LoadByCompanyRolesWithCount but a different action, and only the items
	/// are returned.
	/// </summary>
	public async Task<IList<UserListItemDto>> LoadActiveByCompanyRoles(UserCompanyRole[] roles,long skip = 0,long take = 0) {
		var result = await _httpClient.PostList<LoadUsersByCompanyRolesFilter, UserListItemDto>("LoadActiveByCompanyRoles", new LoadUsersByCompanyRolesFilter {
			Roles = roles.ToList(),
			Skip = skip,
			Take = take,
		});
		
		return result.List;
	}

	public async Task<IList<UserListItemDto>> LoadByTypesWithLimit(List<UserType> userTypes, int take) {
		return (await _httpClient.PostList<LoadUsersByTypesRequestModel, UserListItemDto>("LoadByTypesWithLimit", new LoadUsersByTypesRequestModel() {
			UserTypes = userTypes,
			Take = take
		})).List;
	}
	
	public async Task<IList<UserListItemModel>> LoadByIds(IList<long> ids) {
		return (await _httpClient.PostList<IdsModel, UserListItemDto>("LoadByIds", new IdsModel {
			Ids = ids
		})).List.ToList().Select(contract=> _userMapper.Map(contract, null)).ToList();
	}

	public async Task<UserListItemModel> LoadById(long id) {
		// Reuses the batch call with a one-element list; FirstOrDefault yields null when the
		// server returns no match.
		return (await LoadByIds(new List<long> {
			id
		})).FirstOrDefault();
	}

	public async Task<UserModel> Get(long? id) {
		// A null id returns before any network or repository access.
		if (id == null) {
			return null;
		}
		
		if (_offlineManager.IsOffline) {
			// The factory result is disposed when this branch returns, so the repository instance
			// must not be kept beyond this method.
			using var factoryResult = _repositoryFactory.CreateInstance<IUserRepository>();
			// The lookup is by the server's id; if nothing is stored locally, the null-conditional
			// leaves user null and that null is handed to the mapper.
			UserDto user = (await factoryResult.Instance.GetByRemoteId(id.Value))?.JsonObject();
			return _userMapper.Map(user);
		}
		// Online path: the id goes out as a query value and the returned DTO is mapped to a
		// UserModel.
		var contract = await _httpClient.Get<object, UserDto>("Get", new {
			id = id
		});
		var model = _userMapper.Map(contract);
		return model;
	}

	public async Task<UserDto> GetDto(long? id) {
		// Unlike Get, there is no null-id check and no offline fallback, so a null id is sent to
		// the server.
		return await _httpClient.Get<object, UserDto>("Get", new {
			id = id
		});
	}

	public async Task<UserModel> Save(UserModel model) {
		// The model is mapped to a UserContract for the request and the returned UserDto is mapped
		// back, so the caller receives the server's saved state rather than its own input.
		var request = _userMapper.Map(model);
		var contract = await _httpClient.Post<UserContract, UserDto>("Save", request);
		return _userMapper.Map(contract);
	}

	
	public async Task<SmtpSettingsModel> LoadSmtpSettings() {
		return await _httpClient.Get<SmtpSettingsModel>("LoadSmtpSettings");
	}

	public async Task<SmtpSettingsModel> LoadCompanySmtpSettings() {
		return await _httpClient.Get<SmtpSettingsModel>("LoadCompanySmtpSettings");
	}

	public async Task<IList<AvailableSenderMailboxDto>> LoadAvailableSenderMailboxes() {
		return await _httpClient.Get<IList<AvailableSenderMailboxDto>>("LoadAvailableSenderMailboxes");
	}

	public async Task<bool> EmailUnique(long? id, string email) {
		return await _httpClient.Get<object, bool>("EmailUnique", new {
			id = id,
			email = email
		});
	}

	public async Task<UserModel> UpdatePassword(UserModel model) {
		var request = _userMapper.Map(model);
		// Same round trip as Save, through the UpdatePassword action.
		var contract = await _httpClient.Post<UserContract, UserDto>("UpdatePassword", request);
		return _userMapper.Map(contract);
	}

	public async Task<bool> RefreshUserSmtpToken(RefreshUserSmtpToken model) {
		return await _httpClient.Post<RefreshUserSmtpToken, bool>("RefreshUserSmtpToken", model);
	}
	
	public async Task<bool> ToggleUserAbsent(long userId, bool isAbsent)
	{
		return await _httpClient.Post<ToggleUserAbsentModel, bool>("ToggleUserAbsent", new ToggleUserAbsentModel
		{
			UserId = userId,
			IsAbsent = isAbsent
		});
	}

	/// <summary>
	/// Clears the user's printers and default warehouse on the server.
	/// </summary>
	public async Task<bool> ResetUserPrintersAndWarehouseAsync(long? userId)
	{
		// The nullable userId is placed in the IdModel unchanged, so a null is posted as is.
		return await _httpClient.Post<IdModel, bool>("ResetUserPrintersAndWarehouse", new IdModel { Id = userId });
	}

	/// <summary>
	/// Sets the user the given user administers.
	/// </summary>
	public async Task<bool> UpdateAdminForUser(long? userId, long? adminForUserId)
	{
		return await _httpClient.Post<UpdateAdminForUserModel, bool>("UpdateAdminForUser", new UpdateAdminForUserModel
		{
			UserId = userId,
			AdminForUserId = adminForUserId
		});
	}

	public async Task<IList<UserListItemDto>> SearchInCurrentCompany(EmployeeFilter filter) {
		// Takes an EmployeeFilter rather than a UserFilter and returns the list items without
		// mapping.
		return (await _httpClient.PostList<EmployeeFilter, UserListItemDto>("SearchInCurrentCompany", filter)).List;
	}
}
