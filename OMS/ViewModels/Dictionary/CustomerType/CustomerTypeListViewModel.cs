/*
 * Lists customer types with a name filter and handles deleting and opening the edit screen. It
 * reloads its data whenever an edit screen reports a saved customer type. Deleting first asks the
 * server whether the type is in use, then asks the user to confirm.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Interfaces;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dictionary.CustomerType;

public class CustomerTypeListViewModel : ListViewModel<CustomerTypeDto, CustomerTypeFilter, CustomerTypeDto>
{ 
    private readonly CustomerTypeService _service;
    private readonly MessageDialog _messageDialog;
    private readonly NavigationExplorer _navigationExplorer;
   
    private string _name;

    public CustomerTypeListViewModel(ViewParams viewParams,
        CustomerTypeService service,
        NavigationManager navigationManager,
        Messenger messenger,
        MessageDialog messageDialog,
        NavigationExplorer navigationExplorer)
        : base(viewParams, service, navigationManager, messenger)
    {
        _service = service;
        _messageDialog = messageDialog;
        _navigationExplorer = navigationExplorer;
    }
    
    #region Properties

    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    #endregion

    #region Methods

    protected override Task<bool> InitializeInternal()
    {
        // Registers for CustomerTypeSaved, which the edit screen sends after adding or updating a
        // customer type.
        Messenger.Register<CustomerTypeDto>(EventMessageTypes.CustomerTypeSaved, AddedNewModel, this);
        return base.InitializeInternal();
    }

    /// <summary>
    /// Runs for every CustomerTypeSaved message, for adds and updates alike. The reload starts
    /// without being awaited, so the messenger callback returns at once.
    /// </summary>
    protected void AddedNewModel(CustomerTypeDto value)
    {
        RefreshData().Forget();
    }

    protected override IEnumerable<CustomerTypeDto> MapSearchResultToItems(IEnumerable<CustomerTypeDto> items)
        => items;

    protected override void ApplySearchParams()
    {
        // Name is the only search field this list maps onto the filter.
        Filter.Name = Name;
    }

    protected override async Task ClearFilter()
    {
        Name = null;
        
        await RefreshData();
    }

    protected override async Task Delete()
    {
        // If nothing is selected, or the selection has no id yet, there is nothing to delete.
        if (SelectedModel?.Id == null)
        {
            return;
        }
        
        // A type still in use is refused with a warning before the user is asked to confirm.
        if (await _service.IsInUse(SelectedModel.Id.Value))
        {
            _messageDialog.Show(Resources.Dictionary.m_CustomerTypeIsUsed, MessageType.Warning);
            return;
        }
        
        if (_messageDialog.Show(Resources.Dictionary.m_ShureWantToDelete, MessageType.Info, MessageBoxButton.YesNo) == MessageBoxResult.No)
        {
            return;
        }
        
        if (await _service.Delete(SelectedModel.Id.Value))
        {
            // The row is removed locally only when the server reports success, but base.Delete
            // below still runs either way.
            Items.Remove(SelectedModel);
        }
        
        await base.Delete();
    }

    protected override void ShowEditDialog()
    {
        _navigationExplorer.ShowCustomerTypeEdit();
    }

    #endregion
}
