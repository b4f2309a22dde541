/*
 * Lets the user pick a deletion reason, optionally with notes, for one business object type,
 * defaulting to documents. Reasons are searched by name page by page into a bindable list. A
 * reason the user adds through the edit dialog goes straight to the top of that list and is
 * selected. Saving is allowed only while validation reports no errors, which covers the required
 * reason. Save returns the chosen reason's id, name and notes as a DeletionReasonDialogResult, and
 * cancel returns null.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.DeletionReason;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Dialogs.Models;

namespace OMS.ViewModels.Dialogs
{
    public class DeletionReasonDialogViewModel : ValidationViewModel
    {
        private readonly DeletionReasonService _deletionReasonService;
        private readonly OMS.Navigation.NavigationExplorer _navigationExplorer;

        /// <summary>
        /// Null until the first search or the first added reason creates it.
        /// </summary>
        private ObservableRangeCollection<DeletionReasonListItemDto> _deletionReasons;
        private DeletionReasonListItemDto _selectedReason;
        private string _notes;

        public DeletionReasonDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, DeletionReasonService deletionReasonService, OMS.Navigation.NavigationExplorer navigationExplorer)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _deletionReasonService = deletionReasonService;
            _navigationExplorer = navigationExplorer;
        }

        #region Commands

        public AsyncDelegateCommand<SearchFilterModel> SearchDeletionReasonsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchDeletionReasonsByNameCommand, SearchDeletionReasonsByName);

        public DelegateCommand AddNewDeletionReasonCommand => GetCommand<DelegateCommand, string>(() => AddNewDeletionReasonCommand, AddNewDeletionReason);

        public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

        public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSaveDialog);

        #endregion

        #region Properties

        public ObservableRangeCollection<DeletionReasonListItemDto> DeletionReasons
        {
            get => _deletionReasons;
            private set
            {
                _deletionReasons = value;
                RaisePropertyChanged(() => DeletionReasons);
            }
        }

        /// <summary>
        /// The attribute makes a missing selection a validation error, which CanSaveDialog picks up
        /// through the error state.
        /// </summary>
        [RequiredRule]
        public DeletionReasonListItemDto SelectedReason
        {
            get => _selectedReason;
            set => SetProperty(() => SelectedReason, ref _selectedReason, value);
        }

        public string Notes { get => _notes; set { _notes = value; RaisePropertyChanged(() => Notes); } }

        public BusinessObjectType TargetBusinessObjectType { get; set; }

        #endregion

        protected override void InitViewParamsInternal()
        {
            // Without an InputParameter, reasons are searched for and added as document reasons.
            if (ViewParams.HasValue<BusinessObjectType>("InputParameter"))
                TargetBusinessObjectType = ViewParams.Get<BusinessObjectType>("InputParameter");
            else
                TargetBusinessObjectType = BusinessObjectType.Document;
        }

        private async Task<bool> SearchDeletionReasonsByName(SearchFilterModel filter)
        {
            // The typed text and the paging window come from the caller; the type filter is the
            // one fixed during parameter reading.
            var filterModel = new DeletionReasonFilter
            {
                Name = filter.Search,
                BusinessObjectType = TargetBusinessObjectType,
                Skip = filter.Skip,
                Take = filter.Take
            };

            var result = await _deletionReasonService.Search(filterModel);

            // Skip 0 marks a fresh search, so the list is replaced. Example: Skip 0 with Take 20
            // gives a new list of up to 20 rows, and a following Skip 20 appends the next rows to
            // it.
            if (filter.Skip == 0)
                DeletionReasons = new ObservableRangeCollection<DeletionReasonListItemDto>(result);
            else
                DeletionReasons.AddRange(result);

            // Returns whether this page had any rows, so an empty page yields false.
            return result.Any();
        }

        private void CancelDialog(BaseDialogContent dialog) => dialog?.DialogContainer.SetResult(null);

        private void SaveDialog(BaseDialogContent dialog)
        {
            // A reason without an Id cannot fill DeletionReasonId, which reads Id.Value, so the
            // dialog stays open instead.
            if (SelectedReason?.Id == null)
                return;

            dialog?.DialogContainer.SetResult(new DeletionReasonDialogResult
            {
                DeletionReasonId = SelectedReason.Id.Value,
                DeletionReasonName = SelectedReason.Name,
                Notes = Notes
            });
        }

        /// <summary>
        /// Saving is enabled only while the validation state shows neither errors nor unhandled
        /// errors.
        /// </summary>
        private bool CanSaveDialog(BaseDialogContent dialog)
        {
            return !HasErrors && !HasUnhandledErrors;
        }

        private void AddNewDeletionReason(string name)
        {
            // These keys are read by the edit dialog opened next: a null Id, the typed name in
            // AddNewSearch to prefill, and the target type in InputParameter.
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            ViewParams["InputParameter"] = TargetBusinessObjectType;

            // The edit dialog's result is read directly after the call returns; a missing dto or
            // Id means nothing was created, and the list stays as it was.
            var editResult = _navigationExplorer.ShowDeletionReasonEditDialog();
            var reasonDto = editResult.GetOutputResult<DeletionReasonDto>();

            if (reasonDto?.Id == null)
                return;

            // The saved reason is copied into the list-item shape so it can sit beside search
            // results.
            var listItem = new DeletionReasonListItemDto
            {
                Id = reasonDto.Id,
                Name = reasonDto.Name,
                Description = reasonDto.Description,
                BusinessObjectType = reasonDto.BusinessObjectType
            };

            if (DeletionReasons == null)
                DeletionReasons = new ObservableRangeCollection<DeletionReasonListItemDto>();

            // The new reason goes to the top and becomes the selection, so the user can save
            // without searching for it.
            DeletionReasons.Insert(0, listItem);
            SelectedReason = listItem;
        }
    }
}
