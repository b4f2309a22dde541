/*
 * Lists item classes, filtered by name and by an excluded-only flag. InitFilterParams reads an
 * optional "ShowOnlyExcluded" view param, and ApplySearchParams copies both filter values into
 * Filter at search time. ClearFilter resets them and reloads. A NewRecord message carrying an
 * ItemClassDto reloads the list whenever an edit view saves. Delete asks the service whether the
 * class is in use and shows one of two confirmations; on Yes it deletes through the service, drops
 * the row if that succeeded and then runs the base delete.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dictionary.ItemClass;

public partial class ItemClassListViewModel : ListViewModel<ItemClassDto, ItemClassesFilter, ItemClassDto>
{
    #region Constructors

    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly ItemClassService _itemClassService;

    public ItemClassListViewModel(
        ViewParams viewParams,
        ItemClassService itemClassService,
        NavigationManager navigationManager,
        Messenger messenger,
        NavigationExplorer navigationExplorer,
        MessageDialog messageDialog) : base(viewParams, itemClassService, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _itemClassService = itemClassService;
    }

    #endregion

    #region Properties
    private string _name;
    public string Name { get => _name; set => SetProperty(ref _name, value); }

    private bool _onlyExcluded;
    public bool OnlyExcluded { get => _onlyExcluded; set => SetProperty(ref _onlyExcluded, value); }

    public override string NoItemsMessage => OMS.Resources.Dictionary.l_itemClassesNotFound;
    #endregion

    #region Methods

    protected override void InitFilterParams()
    {
        // The HasValue check keeps the default false when the caller did not pass the flag.
        if (ViewParams.HasValue<bool>("ShowOnlyExcluded"))
        {
            // The backing field is set directly, bypassing SetProperty, and the change
            // notification follows just below.
            _onlyExcluded = ViewParams.Get<bool>("ShowOnlyExcluded");
        }

        RaisePropertyChanged(nameof(OnlyExcluded), false, true);
    }

    protected override Task<bool> InitializeInternal()
    {
        // Registered with this view model as recipient; the payload is ignored and the whole list
        // reloads.
        Messenger.Register<ItemClassDto>(Utils.Helpers.Messenger.EventMessageTypes.NewRecord, AddedNewModel, this);

        return base.InitializeInternal();
    }

    protected void AddedNewModel(ItemClassDto value)
    {
        RefreshData().Forget();
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        // Name and OnlyExcluded reach the filter only here, so editing them does not search until
        // a search is applied.
        Filter.Name = Name;
        Filter.OnlyExcluded = OnlyExcluded;
    }

    protected override void ShowEditDialog()
    {
        _navigationExplorer.ShowItemClassEdit();
    }

    protected override Task ClearFilter()
    {
        // Setting the properties, not the fields, raises change notifications so the filter
        // controls clear as well.
        Name = null;
        OnlyExcluded = false;

        RefreshData().Forget();
        return Task.CompletedTask;
    }

    protected override IEnumerable<ItemClassDto> MapSearchResultToItems(IEnumerable<ItemClassDto> items)
    {
        // Search results and list items are both ItemClassDto, so they pass through unchanged.
        return items;
    }

    protected override async Task Delete()
    {
        // Nothing happens when no row is selected or the selected row has no Id.
        if (SelectedModel?.Id == null) return;

        // AreInUse takes a list, so the single selected id is wrapped in one.
        if (await _itemClassService.AreInUse(new List<long> { SelectedModel.Id.Value }))
        {
            // A class that is in use gets its own confirmation text; answering No leaves
            // everything unchanged.
            if (_messageDialog.Show(OMS.Resources.Dictionary.m_ItemClassUsedDeletionConfirm, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                if (await _itemClassService.DeleteByIds(new List<long> { SelectedModel.Id.Value }))
                {
                    // The row is removed only when the service reports success, but base.Delete
                    // runs after every Yes.
                    Items.Remove(SelectedModel);
                }

                await base.Delete();
            }
        }
        else
        {
            // A class that is not in use gets the generic delete confirmation instead.
            if (_messageDialog.Show(OMS.Resources.Dictionary.m_ShureWantToDelete, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                if (await _itemClassService.DeleteByIds(new List<long> { SelectedModel.Id.Value }))
                {
                    Items.Remove(SelectedModel);
                }

                await base.Delete();
            }
        }
    }
    #endregion
}
