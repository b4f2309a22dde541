/*
 * Lets the user pick a project, optionally narrowed by workspace, and link to it a set of
 * documents passed in through ViewParams. The documents are read from the "InputParameter" view
 * parameter when view params are initialized. LinkCommand is enabled only while a project is
 * selected. It calls the project service's Link with the document ids, and only if that succeeds
 * does it also link each document and send a linked-entity event. Search results are used as rows
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Workspace;
using OMS.Models.Shared.Workspace;
using OMS.Models.Shared.Workspace.Project;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders;
using OMS.Shared.Common.Enums.Workspaces;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Project;

public class ProjectListViewModel : ListViewModel<ProjectListDto, ProjectFilter, ProjectListDto>
{
    private readonly WorkspaceService _workspaceService;
    private readonly ProjectService _projectService;
    private ObservableRangeCollection<WorkspaceListDto> _workspaces;
    private WorkspaceListDto _selectedWorkspace;


    /// <summary>
    /// Null when no "InputParameter" was supplied; LinkAsync then sends null instead of an id
    /// array.
    /// </summary>
    private IList<NameDto> _documents;

    public ProjectListViewModel(ViewParams viewParams, ProjectService service, NavigationManager navigationManager,
        Messenger messenger, WorkspaceService workspaceService) : base(viewParams, service, navigationManager,
        messenger)
    {
        _projectService = service;
        _workspaceService = workspaceService;
    }

    public AsyncDelegateCommand<BaseChildControl> LinkCommand => base.GetAsyncCommand(() => LinkCommand, LinkAsync,
        _ => SelectedModel != null);

    public AsyncDelegateCommand<SearchFilterModel> SearchWorkspacesCommand =>
        base.GetAsyncCommand(() => SearchWorkspacesCommand, SearchWorkspacesAsync);

    public override bool AutoLoadOnInit => false;

    public WorkspaceListDto SelectedWorkspace { get => _selectedWorkspace; set { _selectedWorkspace = value; RaisePropertyChanged(nameof(SelectedWorkspace)); } }
    public ObservableRangeCollection<WorkspaceListDto> Workspaces { get => _workspaces; set { _workspaces = value; RaisePropertyChanged(nameof(Workspaces)); } }

    protected override void InitViewParamsInternal()
    {
        // Reads the documents once; later changes to ViewParams are not picked up.
        _documents = ViewParams.Get<IList<NameDto>>("InputParameter");
    }

    protected override IEnumerable<ProjectListDto> MapSearchResultToItems(IEnumerable<ProjectListDto> items)
    {
        return items;
    }

    protected override void ApplySearchParams()
    {
        // Only the selected workspace goes into the filter, and base.ApplySearchParams is not
        // called here; no workspace sends a null id.
        Filter.WorkspaceId = SelectedWorkspace?.Id;
    }

    private async Task<bool> LinkAsync(BaseChildControl window)
    {
        // Every document must have an Id, because x.Id!.Value throws InvalidOperationException on
        // a null Id.
        var result = await _projectService.Link(SelectedModel.Id, _documents?.Select(x => x.Id!.Value).ToArray());
        // The per-document links and the event only happen after Link returns true; the same
        // result is passed back to the command.
        if (result)
        {
            // Order matters: project link first, then the per-document links, then the event that
            // announces the completed link.
            await LinkThroughDocument(_documents, SelectedModel);
            EventsHelper.SendTransactionLinkedEntityEvent(_documents, SelectedModel);
        }

        return result;
    }

    /// <summary>
    /// Links each document to the project through the document itself: one link row per document,
    /// with its type.
    /// </summary>
    private async Task LinkThroughDocument(IList<NameDto> documents, ProjectListDto project)
    {
        // The project must have an Id; Value throws on null.
        await _projectService.LinkDocumentAsync(documents, project.Id!.Value);
    }

    private async Task<bool> SearchWorkspacesAsync(SearchFilterModel filter)
    {
        // The search text and the paging come from the picker filter, while Type is the
        // WorkspaceType default value rather than a user choice.
        var result = await _workspaceService.Search(new WorkspaceFilter
        {
            Name = filter.Search,
            Type = default(WorkspaceType),
            Skip = filter.Skip,
            Take = filter.Take
        });

        // Skip 0 replaces the workspace list and later pages append to the collection built by the
        // first page.
        if (filter.Skip == 0)
        {
            Workspaces = new ObservableRangeCollection<WorkspaceListDto>(result);
        }
        else
        {
            Workspaces.AddRange(result);
        }

        // Returns false when the page is empty.
        return result.Any();
    }
}
