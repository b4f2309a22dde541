/*
 * Connects the client to the server's UserTask endpoints and serves as the ISearchService for task
 * list items. UserTaskMapper converts in both directions: Save maps the edit model out to a DTO,
 * while Search, GetByItemId, Get and GetAvailableTypes map the responses back to models. The
 * remaining methods post or get a single value and return the server's answer as received.
 */
using System.Threading.Tasks;
using OMS.Domain.Models.UserTask;
using System.Collections.Generic;
using System.Linq;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.User;
using OMS.Models.Shared.UserTask;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;
namespace OMS.Remote.Services.User;

public class UserTaskService : ISearchService<UserTaskListItemModel, UserTaskFilter> {
	private readonly UserTaskMapper _userTaskMapper;
	private readonly HttpApiClient _httpClient;

	public UserTaskService(UserTaskMapper userTaskMapper, HttpApiClient httpClient) {
		_userTaskMapper = userTaskMapper;
		_httpClient = httpClient;
		_httpClient.SetRootSegments("UserTask");
	}
	
	public async Task<SaveUserTaskResultModel> Save(UserTaskModel model, bool createSo) {
		var contract = _userTaskMapper.Map(model);
		// ItemIds is read from the domain model directly and sent next to the mapped DTO, together
		// with the createSo flag.
		var request = new SaveUserTaskModel {
			UserTaskDto = contract,
			CreateSo = createSo,
			ItemIds = model.ItemIds
		};
		return await _httpClient.Post<SaveUserTaskModel, SaveUserTaskResultModel>("SaveUserTask", request);
	}

	public async Task<bool> Delete(UserTaskModel model) {
		// Uses the same Delete action as the overload below, but posts only model.Id with no
		// reassignment target.
		return await _httpClient.Post<IdModel, bool>("Delete", new IdModel(model.Id));
	}
	
	/// <summary>
	/// Deletes the task; when a task to reassign to is given, the deleted task's work moves to it.
	/// </summary>
	public async Task<bool> Delete(long id, long? reassignTaskId) {
		// The anonymous object's members take the parameter names id and reassignTaskId; a null
		// reassignTaskId is posted as is.
		return await _httpClient.Post<object, bool>("Delete", new { id, reassignTaskId });
	}
	
	public async Task<CompleteUserTaskWithTransitionResult> CompleteWithTransition(CompleteUserTaskWithTransitionModel model) {
		// nameof makes the action name equal to the method name, CompleteWithTransition.
		return await _httpClient.Post<CompleteUserTaskWithTransitionModel, CompleteUserTaskWithTransitionResult>(nameof(CompleteWithTransition), model);
	}

	public async Task<IList<UserTaskListItemModel>> Search(UserTaskFilter filter) {
		return (await _httpClient.PostList<UserTaskFilter, UserTaskListItemDto>("Search", filter)).List.Select(x => _userTaskMapper.Map(x)).ToList();
	}
	
	public async Task<bool> DeleteAllOnTypes(UserTaskFilter filter) {
		return await _httpClient.Post<UserTaskFilter, bool>("DeleteAllOnTypes", filter);
	}

	public async Task<IList<UserTaskListItemModel>> GetByItemId(long? id, UserTaskEntityType type, UserTaskStatus? status = null) {
		return (await _httpClient.GetList<object, UserTaskListItemDto>("GetByItemId", new {
			id = id,
			type = type,
			status = status
		})).List.Select(x => _userTaskMapper.Map(x)).ToList();
	}

	public async Task<UserTaskModel> Get(long id) {
		var contract = await _httpClient.Get<object, UserTaskEditDto>("Get", new {
			id = id
		});
		
		return _userTaskMapper.Map(contract);
	}

	public async Task<IList<AvailableTaskTypeModel>> GetAvailableTypes(UserTaskFilter filter) {
		// A null filter yields an empty list without a server call.
		if (filter == null) {
			return new List<AvailableTaskTypeModel>();
		}

		var types = (await _httpClient.PostList<UserTaskFilter, AvailableTaskTypeDto>("GetAvailableTaskTypes", filter)).List.ToList();
		// The whole list is mapped at once by MapTypesList, not item by item.
		return _userTaskMapper.MapTypesList(types);
	}
	
	
	
	/// <summary>
	/// Loads a count of open user tasks for a user
	/// </summary>
	public async Task<int> GetOpenUserTasksCount() {
		return await _httpClient.Get<int>("GetOpenUserTasksCount");
	}
	
	public async Task<int> LoadOrderTasksCount(long entityId, UserTaskEntityType entityType) {
		// Both values go out as query values, and the count is returned exactly as the server
		// sends it.
		return await _httpClient.Get<object, int>("LoadOrderTasksCount", new {
			entityId = entityId,
			entityType = entityType,
		});
	}
}
