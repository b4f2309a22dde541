/*
 * Mirrors the tag and attention-needed reason of a host screen's document model, reading and
 * writing it through the model accessor that Initialize supplies. The search commands page
 * suggestions in from the dictionary services, and the add commands open an edit dialog and select
 * the item it returns. A user pick in SelectedTag or SelectedAttentionNeededReason starts a
 * confirmation through the controller. Its callbacks either restore the earlier selection or write
 * the reloaded values to the model and notify the host. The two suppress flags mark programmatic
 * assignments so they update the selection without starting that confirmation, and Destroy drops
 * the per-screen state.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Domain.Models;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Utils;

namespace OMS.ViewModels.DocumentTags
{
    /// <summary>
    /// Unified ViewModel for Document Tags & Attention Needed.
    /// Hooks via Initialize() to a host ViewModel and exposes properties and behaviors.
    /// </summary>
    public partial class DocumentTagAttentionViewModel : NotificationObject
    {
        private readonly DocumentTagService _documentTagService;
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        private readonly DocumentTagAttentionController _tagAttentionController;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ViewParams _viewParams;

        /// <summary>
        /// Invoked on every access through Model, so the host can swap its model object without
        /// calling Initialize again; until Initialize runs it is null and every model-backed
        /// property reads null.
        /// </summary>
        private Func<IDocumentTagAttentionModel> _modelAccessor;
        private BusinessObjectType _documentType;
        private Action _onModelChanged;
        /// <summary>
        /// Passed through unchanged to the controller's confirm calls; this class never invokes it
        /// itself.
        /// </summary>
        private Action<bool> _wait;
        private Action _onHeaderAttentionChanged;

        /// <summary>
        /// Set while <see cref="SelectedTag"/> is assigned programmatically.
        /// </summary>
        private bool _suppressTagAssign;
        /// <summary>
        /// Same role as _suppressTagAssign, but guards SelectedAttentionNeededReason.
        /// </summary>
        private bool _suppressAttentionNeededReasonAssign;

        private ObservableRangeCollection<DocumentTagDto> _tagSuggestions;
        private DocumentTagDto _selectedTag;
        private ObservableRangeCollection<AttentionNeededReasonListItemDto> _attentionNeededReasonSuggestions;
        private AttentionNeededReasonListItemDto _selectedAttentionNeededReason;

        public DocumentTagAttentionViewModel(
            DocumentTagService documentTagService,
            AttentionNeededReasonService attentionNeededReasonService,
            DocumentTagAttentionController tagAttentionController,
            NavigationExplorer navigationExplorer,
            ViewParams viewParams)
        {
            _documentTagService = documentTagService;
            _attentionNeededReasonService = attentionNeededReasonService;
            _tagAttentionController = tagAttentionController;
            _navigationExplorer = navigationExplorer;
            _viewParams = viewParams;
        }

        #region Commands

        /// <summary>
        /// The handler returns true when the requested page contained at least one item.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchTagsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchTagsByNameCommand,
            SearchTagsByName);

        /// <summary>
        /// Receives the text the user typed and forwards it to the tag edit dialog as the new name.
        /// </summary>
        public DelegateCommand AddNewTagCommand => GetCommand<DelegateCommand, string>(
            () => AddNewTagCommand,
            AddNewTag);

        public AsyncDelegateCommand<SearchFilterModel> SearchAttentionNeededReasonsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchAttentionNeededReasonsByNameCommand,
            SearchAttentionNeededReasonsByName);

        public DelegateCommand AddNewAttentionNeededReasonCommand => GetCommand<DelegateCommand, string>(
            () => AddNewAttentionNeededReasonCommand,
            AddNewAttentionNeededReason);

        #endregion

        #region Properties

        /// <summary>
        /// Starts true; the setter raises PropertyChanged even when the value is unchanged.
        /// </summary>
        private bool _canEditTags = true;

        /// <summary>
        /// Whether the tags may still be edited; a screen sets it from the server's answer after a save.
        /// </summary>
        public bool CanEditTags
        {
            get => _canEditTags;
            set
            {
                _canEditTags = value;
                RaisePropertyChanged(() => CanEditTags);
            }
        }

        /// <summary>
        /// Unlike TagName and TagColor, this raises PropertyChanged even when Model is null. It
        /// does not raise HasTag; only ApplyTag refreshes that.
        /// </summary>
        public long? TagId
        {
            get => Model?.TagId;
            set
            {
                if (Model != null && Model.TagId == value) return;
                if (Model != null) Model.TagId = value;
                RaisePropertyChanged(() => TagId);
            }
        }

        public string TagName
        {
            get => Model?.TagName;
            set
            {
                if (Model == null || Model.TagName == value) return;
                Model.TagName = value;
                RaisePropertyChanged(() => TagName);
            }
        }

        public string TagColor
        {
            get => Model?.TagColor;
            set
            {
                if (Model == null || Model.TagColor == value) return;
                Model.TagColor = value;
                RaisePropertyChanged(() => TagColor);
            }
        }

        /// <summary>
        /// Needs both an id and a non-empty name: TagId 5 with TagName "" gives false.
        /// </summary>
        public bool HasTag => Model?.TagId.HasValue == true && !string.IsNullOrEmpty(Model.TagName);

        public long? AttentionNeededReasonId
        {
            get => Model?.AttentionNeededReasonId;
            set
            {
                if (Model != null && Model.AttentionNeededReasonId == value) return;
                if (Model != null) Model.AttentionNeededReasonId = value;
                RaisePropertyChanged(() => AttentionNeededReasonId);
            }
        }

        public string AttentionNeededReasonName
        {
            get => Model?.AttentionNeededReasonName;
            set
            {
                if (Model == null || Model.AttentionNeededReasonName == value) return;
                Model.AttentionNeededReasonName = value;
                RaisePropertyChanged(() => AttentionNeededReasonName);
            }
        }

        public string AttentionNeededReasonDescription
        {
            get => Model?.AttentionNeededReasonDescription;
            set
            {
                if (Model == null || Model.AttentionNeededReasonDescription == value) return;
                Model.AttentionNeededReasonDescription = value;
                RaisePropertyChanged(() => AttentionNeededReasonDescription);
            }
        }

        /// <summary>
        /// Same rule as HasTag: an id without a non-empty name counts as no reason.
        /// </summary>
        public bool HasAttentionNeededReason => Model?.AttentionNeededReasonId.HasValue == true
            && !string.IsNullOrEmpty(Model.AttentionNeededReasonName);

        public ObservableRangeCollection<DocumentTagDto> TagSuggestions
        {
            get => _tagSuggestions;
            set => SetProperty(() => TagSuggestions, ref _tagSuggestions, value);
        }

        /// <summary>
        /// A pick by the user goes through the confirm dialog; assignments made under
        /// _suppressTagAssign only update the selection.
        /// </summary>
        public DocumentTagDto SelectedTag
        {
            get => _selectedTag;
            set
            {
                var previous = _selectedTag;
                // When SetProperty reports no change, or a programmatic assignment is under way,
                // no dialog opens. previous is captured before the store so the confirm flow can
                // restore it. The flow is not awaited, so the setter returns with the new value
                // already held.
                if (!SetProperty(() => SelectedTag, ref _selectedTag, value) || _suppressTagAssign) return;
                _ = ConfirmTagSelectionViaDialog(value, previous);
            }
        }

        public ObservableRangeCollection<AttentionNeededReasonListItemDto> AttentionNeededReasonSuggestions
        {
            get => _attentionNeededReasonSuggestions;
            set => SetProperty(() => AttentionNeededReasonSuggestions, ref _attentionNeededReasonSuggestions, value);
        }

        public AttentionNeededReasonListItemDto SelectedAttentionNeededReason
        {
            get => _selectedAttentionNeededReason;
            set
            {
                var previous = _selectedAttentionNeededReason;
                // Same pattern as SelectedTag: previous is kept for the revert callback and the
                // confirmation runs unawaited.
                if (!SetProperty(() => SelectedAttentionNeededReason, ref _selectedAttentionNeededReason, value) || _suppressAttentionNeededReasonAssign) return;
                _ = ConfirmAttentionNeededSelectionViaDialog(value, previous);
            }
        }

        /// <summary>
        /// Null before Initialize and after Destroy; every caller checks for that.
        /// </summary>
        private IDocumentTagAttentionModel Model => _modelAccessor?.Invoke();

        #endregion

        #region Initialization

        /// <summary>
        /// Only stores the arguments and raises no change notification, so a screen needs to call
        /// PopulateInlineAssignmentSelections afterwards to show the current values.
        /// onHeaderAttentionChanged is optional and is only invoked from
        /// ApplyAttentionNeededReason.
        /// </summary>
        public void Initialize(
            Func<IDocumentTagAttentionModel> modelAccessor,
            BusinessObjectType documentType,
            Action onModelChanged,
            Action<bool> wait,
            Action onHeaderAttentionChanged = null)
        {
            _modelAccessor = modelAccessor;
            _documentType = documentType;
            _onModelChanged = onModelChanged;
            _wait = wait;
            _onHeaderAttentionChanged = onHeaderAttentionChanged;
        }

        /// <summary>
        /// Releases the per-screen callbacks, suggestions and selections.
        /// </summary>
        public void Destroy()
        {
            // The backing fields are cleared directly, bypassing the setters, so no
            // PropertyChanged is raised and no confirm flow can start. The services and controller
            // stay assigned.
            _modelAccessor = null;
            _onModelChanged = null;
            _wait = null;
            _onHeaderAttentionChanged = null;
            _tagSuggestions = null;
            _selectedTag = null;
            _attentionNeededReasonSuggestions = null;
            _selectedAttentionNeededReason = null;
        }

        /// <summary>
        /// Fills the inline selections from the current model's tag and attention needed reason.
        /// Ignored if the model is null.
        /// </summary>
        public void PopulateInlineAssignmentSelections()
        {
            var model = Model;
            if (model == null) return;

            // Without the flag, building the selection from the model would look like a user pick
            // and open the confirm dialog.
            _suppressTagAssign = true;
            try
            {
                // The selection follows TagId alone: a model with a name but no id leaves
                // SelectedTag null.
                SelectedTag = model.TagId.HasValue
                    ? new DocumentTagDto
                    {
                        Id = model.TagId,
                        Name = model.TagName,
                        Color = model.TagColor,
                        BusinessObjectType = _documentType
                    }
                    : null;
            }
            finally
            {
                // Cleared in finally so an exception in the setter can't leave the flag set, which
                // would silently ignore later user picks.
                _suppressTagAssign = false;
            }

            _suppressAttentionNeededReasonAssign = true;
            try
            {
                SelectedAttentionNeededReason = model.AttentionNeededReasonId.HasValue
                    ? new AttentionNeededReasonListItemDto
                    {
                        Id = model.AttentionNeededReasonId,
                        Name = model.AttentionNeededReasonName,
                        Description = model.AttentionNeededReasonDescription,
                        BusinessObjectType = _documentType
                    }
                    : null;
            }
            finally
            {
                _suppressAttentionNeededReasonAssign = false;
            }
        }

        /// <summary>
        /// Clears the header attention fields (CreatedDate / UserName) and suppresses the
        /// dependent side-effect that would otherwise fire on <c>SelectedAttentionNeededReason = null</c>.
        /// </summary>
        public void ClearHeaderAttention()
        {
            var model = Model;
            if (model == null) return;

            // Written straight to the model; no PropertyChanged is raised for these two fields
            // here.
            model.AttentionNeededCreatedDate = null;
            model.AttentionNeededUserName = null;

            _suppressAttentionNeededReasonAssign = true;
            try
            {
                // Runs under the flag so clearing the selection does not start the confirmation
                // flow for a removal.
                SelectedAttentionNeededReason = null;
            }
            finally
            {
                _suppressAttentionNeededReasonAssign = false;
            }
        }

        /// <summary>
        /// Writes all three values straight to the model, skipping the property setters' equality
        /// checks. It then raises PropertyChanged for each value and for HasTag. Unlike the reason
        /// variant, it does not call the header callback.
        /// </summary>
        private void ApplyTag(long? tagId, string tagName, string tagColor)
        {
            var model = Model;
            if (model == null) return;

            model.TagId = tagId;
            model.TagName = tagName;
            model.TagColor = tagColor;

            RaisePropertyChanged(() => TagId);
            RaisePropertyChanged(() => TagName);
            RaisePropertyChanged(() => TagColor);
            RaisePropertyChanged(() => HasTag);
        }

        private void ApplyAttentionNeededReason(long? reasonId, string reasonName, string reasonDescription)
        {
            var model = Model;
            if (model == null) return;

            model.AttentionNeededReasonId = reasonId;
            model.AttentionNeededReasonName = reasonName;
            model.AttentionNeededReasonDescription = reasonDescription;

            RaisePropertyChanged(() => AttentionNeededReasonId);
            RaisePropertyChanged(() => AttentionNeededReasonName);
            RaisePropertyChanged(() => AttentionNeededReasonDescription);
            RaisePropertyChanged(() => HasAttentionNeededReason);

            // Only reason changes notify the header callback.
            _onHeaderAttentionChanged?.Invoke();
        }

        #endregion

        #region Search Commands

        private async Task<bool> SearchTagsByName(SearchFilterModel filter)
        {
            // Limited to active tags of the current document type.
            var items = await _documentTagService.Search(new DocumentTagFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
                ActiveState = ActiveState.Active,
                BusinessObjectType = _documentType
            });

            // A Skip of 0 starts a fresh search and replaces the collection. With Take 20, a Skip
            // of 0 loads the first 20 and a later Skip of 20 appends the next page to the same
            // collection.
            if (filter.Skip == 0)
            {
                TagSuggestions = new ObservableRangeCollection<DocumentTagDto>(items);
            }
            else
            {
                TagSuggestions.AddRange(items);
            }

            return items.Any();
        }

        private void AddNewTag(string name)
        {
            // Written into the shared view parameters just before the dialog opens: Id is cleared,
            // AddNewSearch gets the typed text and InputParameter the document type.
            _viewParams["Id"] = null;
            _viewParams["AddNewSearch"] = name;
            _viewParams["InputParameter"] = _documentType;

            var added = _navigationExplorer.ShowDocumentTagEditDialog().GetOutputResult<DocumentTagDto>();
            // A null result leaves suggestions and selection untouched.
            if (added == null) return;

            // The list may not exist yet if no search has run.
            TagSuggestions ??= new ObservableRangeCollection<DocumentTagDto>();
            TagSuggestions.Insert(0, added);
            // Assigned without suppression, so the new tag goes through the same confirm dialog as
            // a pick from the list.
            SelectedTag = added;
        }

        private async Task<bool> SearchAttentionNeededReasonsByName(SearchFilterModel filter)
        {
            // Unlike the tag search, this filter sets no ActiveState.
            var items = await _attentionNeededReasonService.Search(new AttentionNeededReasonFilter
            {
                Name = filter.Search,
                BusinessObjectType = _documentType,
                Skip = filter.Skip,
                Take = filter.Take
            });

            if (filter.Skip == 0)
            {
                AttentionNeededReasonSuggestions = new ObservableRangeCollection<AttentionNeededReasonListItemDto>(items);
            }
            else
            {
                // Same paging rule as the tag search: a Skip of 0 replaces the list and any other
                // Skip appends to it.
                AttentionNeededReasonSuggestions.AddRange(items);
            }

            return items.Any();
        }

        private void AddNewAttentionNeededReason(string name)
        {
            _viewParams["Id"] = null;
            _viewParams["AddNewSearch"] = name;
            _viewParams["InputParameter"] = _documentType;

            var added = _navigationExplorer.ShowAttentionNeededReasonEditDialog().GetOutputResult<AttentionNeededReasonDto>();
            // Needs an Id as well as a result, which is stricter than the tag path.
            if (added?.Id == null) return;

            // Converted to the list-item type because the suggestions collection holds that type.
            var listItem = new AttentionNeededReasonListItemDto
            {
                Id = added.Id,
                Name = added.Name,
                Description = added.Description,
                BusinessObjectType = added.BusinessObjectType
            };

            AttentionNeededReasonSuggestions ??= new ObservableRangeCollection<AttentionNeededReasonListItemDto>();
            AttentionNeededReasonSuggestions.Insert(0, listItem);
            // Not suppressed, so the confirmation flow runs for the newly created reason.
            SelectedAttentionNeededReason = listItem;
        }

        #endregion

        #region Confirm callbacks for the "Confirm tag change/removal" dialogs

        private async Task ConfirmTagSelectionViaDialog(DocumentTagDto picked, DocumentTagDto previous)
        {
            var model = Model;
            // A document without an Id gets no confirmation; the pick stays in SelectedTag but the
            // model is not changed.
            if (model?.Id == null) return;

            // Passes the document's type, id and number along with the pick and four items. The
            // first is a callback that restores the earlier selection, the second applies reloaded
            // tag values, the third notifies the host that the model changed, and the last is the
            // wait callback.
            await _tagAttentionController.ConfirmTagSelectionViaDialog(
                _documentType,
                model.Id.Value,
                model.Number,
                picked,
                () =>
                {
                    // Restoring under the flag keeps the revert from starting another
                    // confirmation; the callback is synchronous, so it returns a completed task.
                    _suppressTagAssign = true;
                    try
                    {
                        SelectedTag = previous;
                    }
                    finally
                    {
                        _suppressTagAssign = false;
                    }
                    return Task.CompletedTask;
                },
                (reloadedId, reloadedName, reloadedColor) =>
                {
                    // The model takes the reloaded values first. The selection is then replaced
                    // only when the reloaded id differs: picked 7 and reloaded 7 keeps the pick,
                    // while reloaded 9 swaps in a new item. A null reloaded id leaves the
                    // selection as is.
                    ApplyTag(reloadedId, reloadedName, reloadedColor);
                    // Keep the selection in line with the persisted tag.
                    if (reloadedId.HasValue && reloadedId != _selectedTag?.Id)
                    {
                        _suppressTagAssign = true;
                        try
                        {
                            SelectedTag = new DocumentTagDto
                            {
                                Id = reloadedId,
                                Name = reloadedName,
                                Color = reloadedColor
                            };
                        }
                        finally
                        {
                            _suppressTagAssign = false;
                        }
                    }
                },
                () =>
                {
                    // Null-conditional because Destroy may already have released the callback.
                    _onModelChanged?.Invoke();
                },
                _wait);
        }

        private async Task ConfirmAttentionNeededSelectionViaDialog(
            AttentionNeededReasonListItemDto picked,
            AttentionNeededReasonListItemDto previous)
        {
            var model = Model;
            // As with tags, an unsaved document with no Id skips the confirmation and leaves the
            // model unchanged.
            if (model?.Id == null) return;

            // Same flow as the tag confirmation, but the document number is not passed.
            await _tagAttentionController.ConfirmAttentionNeededSelectionViaDialog(
                _documentType,
                model.Id.Value,
                picked,
                () =>
                {
                    // Restores the earlier reason under suppression so the revert does not trigger
                    // a new confirmation.
                    _suppressAttentionNeededReasonAssign = true;
                    try
                    {
                        SelectedAttentionNeededReason = previous;
                    }
                    finally
                    {
                        _suppressAttentionNeededReasonAssign = false;
                    }
                    return Task.CompletedTask;
                },
                (reloadedId, reloadedName, reloadedDescription) =>
                {
                    // ApplyAttentionNeededReason also fires the header callback. The selection is
                    // rebuilt only when the reloaded id is set and differs from the current one.
                    ApplyAttentionNeededReason(reloadedId, reloadedName, reloadedDescription);
                    // Keep the selection in line with the persisted reason.
                    if (reloadedId.HasValue && reloadedId != _selectedAttentionNeededReason?.Id)
                    {
                        _suppressAttentionNeededReasonAssign = true;
                        try
                        {
                            SelectedAttentionNeededReason = new AttentionNeededReasonListItemDto
                            {
                                Id = reloadedId,
                                Name = reloadedName,
                                Description = reloadedDescription,
                                BusinessObjectType = _documentType
                            };
                        }
                        finally
                        {
                            _suppressAttentionNeededReasonAssign = false;
                        }
                    }
                },
                () =>
                {
                    // Notifies the host after the reason change; it is skipped once Destroy has
                    // cleared the callback.
                    _onModelChanged?.Invoke();
                },
                _wait);
        }

        #endregion
    }
}
