/*
 * Lists vendor types with a name filter and handles deleting them and opening the edit form. Name
 * is only a filter input and reaches the query when ApplySearchParams copies it into Filter.Name.
 * During initialization the view model registers for AddedVendorType, refreshes on each such
 * message, and then hands over to base initialization. Delete asks VendorTypeService whether the
 * type is in use and asks the user for confirmation before removing it on the server and from
 * Items.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.VendorType;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using DictionaryResources = OMS.Resources.Dictionary;

namespace OMS.ViewModels.Dictionary.VendorType
{
    public class VendorTypeListViewModel : ListViewModel<VendorTypeDto, NameFilter, VendorTypeDto>
    {
        #region Fields

        private readonly VendorTypeService _service;

        private readonly MessageDialog _messageDialog;

        private readonly NavigationExplorer _navigationExplorer;

        private string _name;

        #endregion Fields

        #region Constructors

        public VendorTypeListViewModel(ViewParams viewParams, VendorTypeService service, NavigationManager navigationManager,
            Messenger messenger, MessageDialog messageDialog, NavigationExplorer navigationExplorer)
            : base(viewParams, service, navigationManager, messenger)
        {
            _service = service;
            _messageDialog = messageDialog;
            _navigationExplorer = navigationExplorer;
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

        protected override Task<bool> InitializeInternal()
        {
            // Registered with this view model as recipient before base initialization runs.
            Messenger.Register<VendorTypeDto>(EventMessageTypes.AddedVendorType, AddedNewModel, this);
            return base.InitializeInternal();
        }

        protected void AddedNewModel(VendorTypeDto value)
        {
            // Unawaited refresh from a synchronous handler; the sent type is not read.
            RefreshData().Forget();
        }

        protected override IEnumerable<VendorTypeDto> MapSearchResultToItems(IEnumerable<VendorTypeDto> items)
        {
            return items;
        }

        protected override void ApplySearchParams()
        {
            // Only the name is set on Filter here; a null Name leaves Filter.Name null.
            Filter.Name = Name;
        }

        protected override async Task ClearFilter()
        {
            // The setter notifies the view; the refresh is awaited, so the returned task ends
            // after the reload.
            Name = null;

            await RefreshData();
        }

        protected override async Task Delete()
        {
            if (SelectedModel?.Id == null)
            {
                return;
            }

            // A type in use gets an info message and is kept; no confirmation is shown.
            if (await _service.IsInUse(SelectedModel.Id.Value))
            {
                _messageDialog.Show(DictionaryResources.m_VendorTypeIsUsed, OMS.Shared.Common.Enums.MessageType.Info);
                return;
            }

            var messageResult = _messageDialog.Show(DictionaryResources.m_ShureWantToDelete, OMS.Shared.Common.Enums.MessageType.Warning, System.Windows.MessageBoxButton.YesNo);
            if (messageResult == System.Windows.MessageBoxResult.No)
            {
                return;
            }

            // Items loses the row only when the server delete returns true; base.Delete runs
            // either way.
            if (await _service.Delete(SelectedModel.Id.Value))
            {
                Items.Remove(SelectedModel);
            }

            await base.Delete();
        }

        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowVendorTypeEdit();
        }

        #endregion Methods
    }
}
