/*
 * Lists tags, filtered by Name, and sets up its own events, loading and filter instead of calling
 * the base initialization. It reloads on AddedNewPartner, the message TagEditViewModel sends after
 * a save. New exposes NewModel publicly.
 */
using OMS.Utils.Helpers;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dictionary.Tag;
using Dictionary = OMS.Resources.Dictionary;

public class TagListViewModel : ListViewModel<NameDto, NameFilter, NameDto>
{
    private string _name;
    private readonly OMS.Navigation.NavigationExplorer _explorer;

    public TagListViewModel(
        ViewParams viewParams,
        TagService tagService,
        OMS.Navigation.NavigationExplorer explorer,
        OMS.Utils.Helpers.Messenger.Messenger messenger,
        NavigationManager navigationManager) : base(viewParams, tagService, navigationManager, messenger)
    {
        _explorer = explorer;
    }

    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    /// <summary>
    /// Public wrapper around the inherited NewModel.
    /// </summary>
    public void New()
    {
        NewModel();
    }

    protected override Task<bool> InitializeInternal()
    {
        this.AttachEvents();
        CanLoad = true;
        Filter = new();
        InitFilterParams();
        Messenger.Register<NameDto>(Utils.Helpers.Messenger.EventMessageTypes.AddedNewPartner, AddedNewModel, this);
        // The first load runs in the background, and initialization reports true at once.
        RefreshData().Forget();
        return Task.FromResult(true);
    }

    protected void AddedNewModel(NameDto value)
    {
        // Forget starts the reload without awaiting it, and the received value is not used.
        RefreshData().Forget();
    }

    public override string NoItemsMessage
    {
        get => Dictionary.l_tagsNotFound;
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        Filter.Name = Name;
    }

    protected override IEnumerable<NameDto> MapSearchResultToItems(IEnumerable<NameDto> items)
    {
        return items;
    }

    protected override void ShowEditDialog()
    {
        _explorer.ShowTagEdit();
    }

    protected override Task ClearFilter()
    {
        // Only Name is cleared and no reload starts, so the rows stay until the next refresh.
        Name = null;
        return Task.CompletedTask;
    }
}
