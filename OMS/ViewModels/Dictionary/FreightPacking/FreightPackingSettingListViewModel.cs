/*
 * Lists freight packing settings and filters them by name and type. After initialization it
 * subscribes to the message sent when a setting is saved, and it reloads the list whenever that
 * message arrives. The filter values are copied into the search filter before each search, and
 * clearing them resets both values and reloads the list. Deleting first asks the service whether
 * the setting is in use and shows an error if it is. Otherwise it asks for confirmation, deletes
 * and reloads.
 */
using DevExpress.Xpf.Core;
using OMS.Models.Shared.Filter.FreightPacking;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Remote.Services.Dictionaries;
using System;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FreightPacking;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;
using OMS.Navigation;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Extensions;
using System.Collections.Generic;

namespace OMS.ViewModels.Dictionary.FreightPacking
{
    public class FreightPackingSettingListViewModel : ListViewModel<FreightPackingSettingDto,FreightPackingSettingFilter,FreightPackingSettingDto>
    {
        #region Fields

        private readonly FreightPackingService _freightPackingService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;

        /// <summary>
        /// Backing fields for the filter inputs, which ApplySearchParams copies into Filter.
        /// </summary>
        private string _name;
        private FreightPackingType? _type;
        
        #endregion

        #region Constructor

        public FreightPackingSettingListViewModel(
            ViewParams viewParams,
            FreightPackingService freightPackingService,
            NavigationManager navigationManager, Messenger messenger, NavigationExplorer navigationExplorer, MessageDialog messageDialog) : base(viewParams, freightPackingService, navigationManager, messenger)
        {
            _freightPackingService = freightPackingService;
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
        }

        #endregion

        #region Properties
        public string Name { get => _name; set => SetProperty(ref _name, value); }
        public FreightPackingType? Type { get => _type; set => SetProperty(ref _type, value); }

        #endregion

        protected override async Task<bool> InitializeInternal() {
            await base.InitializeInternal();

            // Registered after base initialization, with this view model passed as the owner of
            // the subscription.
            Messenger.Register<FreightPackingSettingDto>(EventMessageTypes.AddedFreightPackingSetting, AddedNewModel, this);

            return true;
        }

        /// <summary>
        /// The sent setting is ignored, and the whole list is reloaded without awaiting.
        /// </summary>
        protected void AddedNewModel(FreightPackingSettingDto value) {
            RefreshData().Forget();
        }

        protected override IEnumerable<FreightPackingSettingDto> MapSearchResultToItems(IEnumerable<FreightPackingSettingDto> items)
        {
            
            // The search results already have the item type, so they pass through unchanged.
            return items;
        }

        #region Methods
        
        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowFreightPackingSettingEdit();
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            // Runs after the base has set its own search parameters.
            Filter.Name = Name;
            Filter.Type = Type;
        }

        protected override Task ClearFilter()
        {
            // The backing fields are cleared directly, and then a single notification covers all
            // properties.
            _name = null;
            _type = null;
            
            RaisePropertiesChanged();

            // The reload is not awaited, so the returned Task completes before the new data
            // arrives.
            RefreshData().Forget();

            return Task.CompletedTask;
        }



        protected override async Task Delete()
        {
            // Does nothing when no row is selected or the selected row has no id.
            if (SelectedModel?.Id is null)
                return;

            // The in-use check runs before the confirmation, so the user is never asked to confirm
            // deleting a setting that is in use.
            if (await _freightPackingService.IsInUseFreightPackingSetting(SelectedModel.Id.Value))  {

                _messageDialog.Show(OMS.Resources.Dictionary.m_FreightPackingSettingUsed, MessageType.Error,MessageBoxButton.OK);
                return;

            }

            if (_messageDialog.Show(OMS.Resources.Dictionary.m_ShureWantToDelete, MessageType.Question, MessageBoxButton.YesNo) is MessageBoxResult.Yes) {
                
                await _freightPackingService.DeleteFreightPackingSetting(SelectedModel.Id.Value);
                
                // Awaited so that the list shows the deletion before Delete returns.
                await RefreshData();
            }
        }

        #endregion
    }
}
