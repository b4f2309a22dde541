/*
 * Client for project endpoints: searching projects, linking documents to a project, and loading
 * the projects linked to orders. The overloads funnel into fewer requests. LinkDocumentAsync with
 * NameDto items builds one ProjectLinkDocumentDto per document and calls the DTO overload.
 * LoadByOrderAsync wraps its single order in a one-item list and passes it to LoadByOrdersAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Workspace;
using OMS.Models.Shared.Workspace.Project;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services.Orders;

public class ProjectService : ISearchService<ProjectListDto, ProjectFilter>
{
    private readonly HttpApiClient _httpClient;

    public ProjectService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Project");
    }

    public async Task<bool> LinkDocumentAsync(IEnumerable<NameDto> documents, long projectId)
    {
        // Each document must have an Id, because Id.Value on a null id throws
        // InvalidOperationException. The projection is lazy and is handed to the other overload
        // without being materialized.
        return await LinkDocumentAsync(documents.Select(d => new ProjectLinkDocumentDto
        {
            ProjectId = projectId,
            DocumentId = d.Id.Value,
            DocumentType = d.BusinessObjectType
        }));
    }

    public async Task<bool> LinkDocumentAsync(IEnumerable<ProjectLinkDocumentDto> documents)
    {
        return await _httpClient.Post<IEnumerable<ProjectLinkDocumentDto>, bool>("LinkDocuments", documents, false);
    }

    /// <summary>
    /// Links the documents, given by id, to the project.
    /// </summary>
    public async Task<bool> Link(long? projectId, long[] documentIds)
    {
        return await _httpClient.Post<object, bool>("Link", new { projectId, documentIds }, false);
    }

    public async Task<IList<ProjectListDto>> Search(ProjectFilter filter)
    {
        return (await _httpClient.PostList<ProjectFilter, ProjectListDto>("Search", filter, false)).List;
    }

    public async Task<IList<LinkedProjectDto>> LoadByOrderAsync(long orderId, BusinessObjectType orderType)
    {
        return await LoadByOrdersAsync(new List<IdTypeModel> { new IdTypeModel(orderId, orderType) });
    }

    public async Task<IList<LinkedProjectDto>> LoadByOrdersAsync(IList<IdTypeModel> models)
    {
        // An empty list returns a new empty list without contacting the server.
        if (models.Count == 0)
        {
            return new List<LinkedProjectDto>();
        }

        return (await _httpClient.PostList<IList<IdTypeModel>, LinkedProjectDto>("LoadLinkedProjects", models, false)).List;
    }
}
