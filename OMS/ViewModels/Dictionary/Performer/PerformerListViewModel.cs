/*
 * Lists performers with Name and PerformerType filters, backed by PerformerService. Initialization
 * attaches events, enables loading, creates a fresh PerformerFilter and loads data, and
 * ApplySearchParams copies both filter boxes into that filter. Editing passes the selected
 * PerformerDto to PerformerEditViewModel through ViewParams. Deletion checks whether the performer
 * is in use and asks for confirmation before calling the service.
 */
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Performer;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using System.Collections.Generic;
using System.Windows;
using System.Threading.Tasks;

namespace OMS.ViewModels.Dictionary.Performer
{
    public class PerformerListViewModel : ListViewModel<PerformerDto, PerformerFilter, PerformerDto>
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly PerformerService _performerService;

        private string _name;
        private PerformerType? _performerType;

        public PerformerListViewModel(
            ViewParams viewParams,
            PerformerService performerService,
            NavigationExplorer navigationExplorer,
            Messenger messenger,
            MessageDialog messageDialog,
            NavigationManager navigationManager) : base(viewParams, performerService, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _performerService = performerService;
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public PerformerType? PerformerType
        {
            get => _performerType;
            set
            {
                _performerType = value;
                RaisePropertyChanged(() => PerformerType);
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Runs without calling base.InitializeInternal. The filter is created and
            // InitFilterParams is called before RefreshData, so the filter exists before the first
            // load.
            AttachEvents();
            CanLoad = true;

            Filter = new PerformerFilter();
            InitFilterParams();
            await RefreshData();
            return true;
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            Filter.Name = Name;
            Filter.Type = PerformerType;
        }

        protected override void EditModel()
        {
            // The key "Id" carries the whole selected DTO, not a number, and
            // PerformerEditViewModel reads it back as a PerformerDto under the same key.
            ViewParams["Id"] = SelectedModel;
            _navigationExplorer.ShowPerformerEdit();
            // The reload starts without being awaited, right after the edit form is shown.
            RefreshData().Forget();
        }

        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowPerformerEdit();
        }
        /// <summary>
        /// Results and items share the PerformerDto type, so items pass through unchanged.
        /// </summary>
        protected override IEnumerable<PerformerDto> MapSearchResultToItems(IEnumerable<PerformerDto> items)
        {
            return items;
        }

        /// <summary>
        /// Both filter boxes are cleared before the reload. The reload is awaited here, so the
        /// returned task finishes only after the data is loaded again.
        /// </summary>
        protected override async Task ClearFilter()
        {
            Name = null;
            PerformerType = null;
            await RefreshData();
        }

        protected override async Task Delete()
        {
            if (SelectedModel?.Id == null)
            {
                return;
            }

            if (await _performerService.IsInUse(SelectedModel.Id.Value))
            {
                _messageDialog.Show(OMS.Resources.Dictionary.m_PerformerTaskIsUsed, MessageType.Error);
                return;
            }

            if (_messageDialog.Show(OMS.Resources.Dictionary.m_ShureWantToDelete, MessageType.Question, MessageBoxButton.YesNo) ==
                MessageBoxResult.No)
            {
                return;
            }

            // Delete returns no result here, so the row is removed once the call completes. A call
            // that throws stops the method before the removal.
            await _performerService.Delete(SelectedModel.Id.Value);
            Items.Remove(SelectedModel);
            await base.Delete();
        }
    }
}
