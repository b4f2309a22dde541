/*
 * Lists deletion reasons, filtered by name, description and business object type, and deletes the
 * selected reason after confirmation. Before each search, ApplySearchParams copies the filter
 * properties into the base filter. Choosing Undefined as the type means no type is set.
 * InitializeInternal registers for AddedDeletionReason, so a save in the editor triggers a reload.
 * Delete asks the service whether the reason is in use and refuses to delete it if it is.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

using OMS.Models.Shared.Dictionaries.DeletionReason;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;

using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Dictionary.DeletionReason;

public class DeletionReasonListViewModel : ListViewModel<DeletionReasonListItemDto, DeletionReasonFilter, DeletionReasonListItemDto>
{
    #region [ Constructors ]

    public DeletionReasonListViewModel(ViewParams viewParams, DeletionReasonService deletionReasonService,
        NavigationExplorer navigationExplorer, MessageDialog messageDialog, Messenger messenger, NavigationManager navigationManager )
        : base(viewParams, deletionReasonService, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _deletionReasonService = deletionReasonService;
    }

    #endregion [ Constructors ]

    #region [ Fields ]

    private string _name;
    private string _description;

    #endregion [ Fields ]

    #region [ Properties ]

    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly DeletionReasonService _deletionReasonService;

    /// <summary>
    /// Undefined comes first so the filter can offer an "any type" choice. ApplySearchParams turns
    /// it into null.
    /// </summary>
    public IList<BusinessObjectType> AvailableOrderTypes { get; } = new List<BusinessObjectType>
    {
        BusinessObjectType.Undefined, 
        BusinessObjectType.Order,
        BusinessObjectType.Quote,
        BusinessObjectType.PreOrder
    };

    public string Name
    {
        get { return _name; }
        set { _name = value; RaisePropertyChanged(() => Name); }
    }

    public string Description
    {
        get { return _description; }
        set { _description = value; RaisePropertyChanged(() => Description); }
    }

    private BusinessObjectType _businessObjectType = BusinessObjectType.Undefined;

    public BusinessObjectType BusinessObjectType { get => _businessObjectType; set { _businessObjectType = value; RaisePropertyChanged(() => BusinessObjectType); } }

    #endregion [ Properties ]

    #region [ Methods ]
    
    protected override async Task<bool> InitializeInternal()
    {
        // This instance is registered as the recipient. Each AddedDeletionReason message reloads
        // the whole list, whatever its payload, instead of inserting the item.
        Messenger.Register<DeletionReasonDto>(EventMessageTypes.AddedDeletionReason, AddedNewModel, this);
        return await base.InitializeInternal();
    }

    protected void AddedNewModel(DeletionReasonDto value)
    {
        // Forget discards the reload task, so the message handler returns at once.
        RefreshData().Forget();
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.Name = Name;
        Filter.Description = Description;
        // For example, with Quote chosen the filter gets Quote, and with Undefined it gets null.
        Filter.BusinessObjectType = BusinessObjectType != BusinessObjectType.Undefined? BusinessObjectType : null;
    }

    protected override IEnumerable<DeletionReasonListItemDto> MapSearchResultToItems(IEnumerable<DeletionReasonListItemDto> items)
    {
        // Search results already have the list item type, so they are returned unchanged.
        return items;
    }

    protected override void ShowEditDialog()
    {
        _navigationExplorer.ShowDeletionReasonEdit();
    }
    protected override async Task ClearFilter()
    {
        // Backing fields are reset directly; change notifications are raised explicitly below.
        _name = null;
        _description = null;
        _businessObjectType = BusinessObjectType.Undefined;

        RaisePropertyChanged(() => Name);
        RaisePropertyChanged(() => Description);
        RaisePropertyChanged(() => BusinessObjectType);

        await RefreshData();
    }

    protected override async Task Delete()
    {
        if (SelectedModel?.Id is null)
        {
            return;
        }

        // The selection is copied so that the same item is checked, deleted and removed even if
        // the selection changes during the awaits.
        var selected = SelectedModel;
        // The in-use query starts before the dialog is shown, so it runs while the user decides.
        // It is awaited only after the user goes on; on No its result is never read.
        var getIsUsed = _deletionReasonService.IsInUse((long)selected.Id);

        // Only an explicit No stops here; any other dialog result goes on.
        if (_messageDialog.Show(OMS.Resources.Dictionary.m_ShureWantToDelete, MessageBoxButton.YesNo) ==
            MessageBoxResult.No)
        {
            return;
        }
        
        if (await getIsUsed)
        {
            _messageDialog.Show(OMS.Resources.Dictionary.m_DeleteInUse, MessageType.Error);
            return;
        }

        // The item leaves the local list only when the service reports success, but the base
        // Delete runs either way.
        if (await _deletionReasonService.DeleteById((long)selected.Id))
        {
            Items.Remove(selected);
        }

        await base.Delete();

    }

    #endregion [ Methods ]
}
