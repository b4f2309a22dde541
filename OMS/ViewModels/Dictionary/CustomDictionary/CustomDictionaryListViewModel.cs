/*
 * Lists custom dictionaries with a name filter and an option to include inactive ones, opening the
 * editor through NavigationExplorer. Deletion first asks the user through MessageDialog, removes
 * the dictionary through the service, and then lets the base Delete run. Every
 * CustomDictionaryUpdated message reloads the list whatever its boolean payload.
 */
namespace OMS.ViewModels.Dictionary.CustomDictionary
{
    #region << Using >>
    
    using MireDex.Client.Utils;
    using OMS.Models.Shared.Dictionaries.CustomDictionary;
    using OMS.Models.Shared.Filter.CustomDictionary;
    using OMS.Remote.Services.Dictionaries;
    using OMS.Utils.Helpers.Messenger;
    using OMS.ViewModels.Core.Base;
    using OMS.ViewModels.Core.Helpers;
    using OMS.ViewModels.Core.Navigation;
    using OMS.Navigation;
    #endregion

    #region << Using ANY >>
    
    using Microsoft.VisualStudio.Threading;
    
    #endregion

    public class CustomDictionaryListViewModel : ListViewModel<CustomDictionaryParentListItemDto, CustomDictionaryFilter, CustomDictionaryParentListItemDto>
    {
        private string _filterName;
        private bool _showInactive;
        private readonly CustomDictionaryService _customDictionaryService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;

        #region Constructor

        public CustomDictionaryListViewModel(
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            CustomDictionaryService customDictionaryService,
            NavigationExplorer navigationExplorer,
            MessageDialog messageDialog) : base(viewParams, customDictionaryService, navigationManager, messenger)
        {
            _customDictionaryService = customDictionaryService;
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
        }

        #endregion
        
        #region << Public Properties >>
        
        public string FilterName { get => _filterName; set => SetProperty(ref _filterName, value); }

        public bool ShowInactive { get => _showInactive; set => SetProperty(ref _showInactive, value); }

        #endregion

        #region << Protected Methods >>

        protected override void ApplySearchParams()
        {
            // Base parameters go first; FilterName and ShowInactive are then copied onto Filter
            // for the next search.
            base.ApplySearchParams();
            Filter.Name = FilterName;
            Filter.ShowInactive = ShowInactive;
        }

        protected override void AttachEvents()
        {
            base.AttachEvents();
            // Registered after base.AttachEvents, with this view model as the owner of the
            // subscription.
            Messenger.Register<bool>(EventMessageTypes.CustomDictionaryUpdated, AddOrDeleteDictionary, this);
        }

        #endregion

        protected override IEnumerable<CustomDictionaryParentListItemDto> MapSearchResultToItems(IEnumerable<CustomDictionaryParentListItemDto> items) => items;

        protected override void ShowEditDialog() => _navigationExplorer.ShowCustomDictionaryEdit();

        protected override async Task ClearFilter()
        {
            FilterName = null;
            ShowInactive = false;
            // Unlike the currency list, the reload is awaited, so the returned task finishes only
            // after the list has been refreshed.
            await RefreshData();
        }

        protected override async Task Delete()
        {
            // With nothing selected the quoted name comes out as an empty pair of quotes.
            var name = $"'{SelectedModel?.Name}'";
            var confirmationText = $"Do you really want to delete Dictionary {name}?".Inject();
            // The dictionary is deleted and the list reloaded only after the user confirms;
            // cancelling leaves the list untouched.
            if (await _messageDialog.QuestionWarningDialogAsync(confirmationText))
            {
                // Id.Value needs a saved item; CanDelete returns false for an item without an Id.
                await _customDictionaryService.DeleteById(SelectedModel.Id.Value);
                await base.Delete();
            }
        }

        protected override bool CanDelete()
        {
            var selectedItem = SelectedModel;
            if (selectedItem == null)
            {
                return false;
            }

            // A selected row without an Id returns false, which keeps the Id.Value read in Delete
            // from throwing.
            return selectedItem.Id.HasValue;
        }

        private void AddOrDeleteDictionary(bool result)
        {
            // The payload is ignored; every message starts an unawaited reload.
            RefreshData().Forget();
        }
    }
}
