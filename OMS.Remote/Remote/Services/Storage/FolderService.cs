/*
 * Wraps the server's folder endpoints for a client whose root segments are set to Folder. Saving,
 * deleting, moving, trashing and loading totals are single calls that pass their argument through
 * and return the server's answer. GetByParentId is the one method that reshapes data, turning each
 * returned FolderModel into a FolderExpandModel tree node.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Storage;
using OMS.Server.ApiResponse.Shared.Models;

namespace OMS.Remote.Services.Storage;

public class FolderService {
	private readonly HttpApiClient _httpClient;

	public FolderService(HttpApiClient httpClient) {
		_httpClient = httpClient;
		_httpClient.SetRootSegments("Folder");
	}

	public async Task<long?> Save(FolderModel folder) {
		return await _httpClient.Post<FolderModel, long?>("Save", folder);
	}

	public async Task<IList<FolderExpandModel>> GetByParentId(long? id) {
		ListResponseModel<FolderModel> list = await _httpClient.GetList<object, FolderModel>("GetByParentId", new {
			id = id
		});

		// The result holds one node per returned folder, in the order the server sent them; each
		// node starts with an empty SubFolders collection, so children are not loaded here.
		List<FolderExpandModel> result = new List<FolderExpandModel>();
		foreach (FolderModel folder in list.List) {
			var folderNode = new FolderExpandModel {
				Id = folder.Id,
				Name = folder.Name,
				ParentId = folder.ParentId,
				FilesCount = folder.FilesCount,
				SubFoldersCount = folder.SubFoldersCount,
				SubFolders = new ObservableCollection<FolderExpandModel>()
			};
			result.Add(folderNode);
		}

		return result;
	}

	public async Task<bool> Delete(long id) {
		return await _httpClient.Post<IdModel, bool>("Delete", new IdModel {
			Id = id
		});
	}

	public async Task<bool> MoveTo(MoveToDto model) {
		return await _httpClient.Post<MoveToDto, bool>("MoveTo", model);
	}

	/// <summary>
	/// The ids are posted as the raw list body; an empty list is still sent to the server.
	/// </summary>
	public async Task<bool> MoveToTrash(List<long> fileIds) {
		return await _httpClient.Post<List<long>, bool>("MoveToTrash", fileIds);
	}

	public async Task<FolderModel> LoadTrashFolder() {
		return await _httpClient.Get<FolderModel>("LoadTrashFolder");
	}

	/// <summary>
	/// Returns the client's task directly instead of awaiting it; a null folderId is sent as is.
	/// </summary>
	public Task<FolderTotalsModel> LoadFolderTotals(long? folderId) {
		return _httpClient.Get<object, FolderTotalsModel>("LoadFolderTotals", new {
			folderId = folderId
		});
	}
} 
