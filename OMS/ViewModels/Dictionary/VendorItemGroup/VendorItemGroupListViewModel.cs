/*
 * Lists vendor item groups with a name search, and handles opening, editing and deleting them.
 * InitializeInternal does its own setup: it attaches events, enables loading, creates a fresh
 * SearchFilterModel, applies filter params, registers for AddedVendorItemGroup and then awaits the
 * first load. ApplySearchParams copies the Name text into Filter.Search. EditModel passes the
 * selected Id to the edit form through ViewParams.
 */
using System.Threading.Tasks;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.VendorItems;
using OMS.Remote.Services;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.Navigation;
using System.Collections.Generic;

namespace OMS.ViewModels.Dictionary.VendorItemGroup;

public class VendorItemGroupListViewModel : ListViewModel<VendorItemGroupModel, SearchFilterModel, VendorItemGroupModel>
{
    #region Fields

    private readonly NavigationExplorer _explorer;

    private readonly MessageDialog _messageDialog;

    private readonly VendorItemGroupService _vendorItemGroupService;

    private string _name;

    #endregion Fields

    #region Constructors

    public VendorItemGroupListViewModel(ViewParams viewParams, VendorItemGroupService vendorItemGroupService,
        NavigationExplorer explorer, MessageDialog messageDialog,
        Messenger messenger, NavigationManager navigationManager)
        : base(viewParams, vendorItemGroupService, navigationManager, messenger)
    {
        _explorer = explorer;
        _messageDialog = messageDialog;
        _vendorItemGroupService = vendorItemGroupService;
    }

    #endregion Constructors

    #region Properties

    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            RaisePropertyChanged(() => Name);
        }
    }

    #endregion Properties

    #region Methods

    protected override async Task<bool> InitializeInternal()
    {
        AttachEvents();
        CanLoad = true;
        // The Filter is set up before the first RefreshData, so the initial load has a filter
        // object to fill.
        Filter = new SearchFilterModel();
        InitFilterParams();

        Messenger.Register<VendorItemGroupModel>(EventMessageTypes.AddedVendorItemGroup, AddedNewModel, this);

        await RefreshData();

        return true;
    }

    protected void AddedNewModel(VendorItemGroupModel value)
    {
        // Forget discards the refresh task, so this synchronous handler does not wait; the sent
        // group is not read.
        RefreshData().Forget();
    }

    public override string NoItemsMessage => OMS.Resources.Dictionary.l_vendorGroupsNotFound;

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        Filter.Search = Name;
    }

    protected override IEnumerable<VendorItemGroupModel> MapSearchResultToItems(IEnumerable<VendorItemGroupModel> items)
    {
        return items;
    }

    protected override void ShowEditDialog()
    {
        _explorer.ShowVendorItemGroupEdit();
    }

    protected override void EditModel()
    {
        // The selected Id goes under the "Id" key that VendorItemGroupEditViewModel reads; with
        // nothing selected it is null and the form starts a new group.
        ViewParams["Id"] = SelectedModel?.Id;
        ShowEditDialog();
    }

    protected override Task ClearFilter()
    {
        // The setter raises the change; the refresh is started without waiting, and a completed
        // task is returned at once.
        Name = null;

        RefreshData().Forget();
        return Task.CompletedTask;
    }

    protected override async Task Delete()
    {
        if (SelectedModel?.Id == null)
        {
            return;
        }

        // Groups still in use are reported and kept before any confirmation is asked.
        if (await _vendorItemGroupService.IsInUse(SelectedModel.Id.Value))
        {
            _messageDialog.Show(OMS.Resources.Dictionary.m_vendorItemGroupIsUsed, OMS.Shared.Common.Enums.MessageType.Info);
            return;
        }

        var messageResult = _messageDialog.Show(OMS.Resources.Dictionary.m_ShureWantToDelete, OMS.Shared.Common.Enums.MessageType.Warning, System.Windows.MessageBoxButton.YesNo);
        if (messageResult == System.Windows.MessageBoxResult.No)
        {
            return;
        }

        // The row leaves Items only when the server reports the delete succeeded; base.Delete runs
        // in both cases.
        if (await _vendorItemGroupService.DeleteById(SelectedModel.Id.Value))
        {
            Items.Remove(SelectedModel);
        }

        await base.Delete();
    }

    #endregion Methods
}
