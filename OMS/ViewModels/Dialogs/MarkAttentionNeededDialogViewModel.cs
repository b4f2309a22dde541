/*
 * Flags one item, given by IdType, as needing attention with a chosen reason and an optional
 * description. Reasons are searched page by page for the handed-in document type, or else for the
 * item's own type. A reason handed in by the opener can be preselected as the only list entry. New
 * reasons come from the edit dialog through shared ViewParams keys. The new reason is inserted at
 * the top of the list and selected. Save sends a MarkAttentionNeededContract to
 * AttentionNeededReasonService and passes the service's answer back as the dialog result. Cancel
 * returns null.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Filter;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Domain.Models.Filter;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Dialogs
{
    public partial class MarkAttentionNeededDialogViewModel : ValidationViewModel
    {
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        private readonly OMS.Navigation.NavigationExplorer _navigationExplorer;

        /// <summary>
        /// Null until a preselected reason, a search or an added reason creates it.
        /// </summary>
        private ObservableRangeCollection<AttentionNeededReasonListItemDto> _attentionNeededReasons;
        private AttentionNeededReasonListItemDto _selectedReason;
        private string _description;

        public MarkAttentionNeededDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, AttentionNeededReasonService attentionNeededReasonService, OMS.Navigation.NavigationExplorer navigationExplorer)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _attentionNeededReasonService = attentionNeededReasonService;
            _navigationExplorer = navigationExplorer;
        }

        #region Commands

        public AsyncDelegateCommand<SearchFilterModel> SearchAttentionNeededReasonsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAttentionNeededReasonsByNameCommand, SearchAttentionNeededReasonsByName);

        public DelegateCommand AddNewAttentionNeededReasonCommand => GetCommand<DelegateCommand, string>(() => AddNewAttentionNeededReasonCommand, AddNewAttentionNeededReason);

        public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

        public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSaveDialog);

        #endregion

        #region Properties

        public ObservableRangeCollection<AttentionNeededReasonListItemDto> AttentionNeededReasons
        {
            get => _attentionNeededReasons;
            private set
            {
                _attentionNeededReasons = value;
                RaisePropertyChanged(() => AttentionNeededReasons);
            }
        }

        [RequiredRule]
        public AttentionNeededReasonListItemDto SelectedReason
        {
            get => _selectedReason;
            set => SetProperty(() => SelectedReason, ref _selectedReason, value);
        }

        public string Description { get => _description; set { _description = value; RaisePropertyChanged(() => Description); } }

        /// <summary>
        /// The item being flagged: it is sent as the contract's Order on save, and its type is the
        /// fallback reason filter.
        /// </summary>
        public IdTypeModel IdType { get; set; }

        /// <summary>
        /// The document type a line's opener hands; the reasons are searched and added for it when given.
        /// </summary>
        protected BusinessObjectType? ReasonFilterTypeOverride { get; set; }

        /// <summary>
        /// A reason from the opener; InitializeInternal makes it the only list entry and selects
        /// it.
        /// </summary>
        protected AttentionNeededReasonListItemDto PreselectedReason { get; set; }

        #endregion

        protected override void InitViewParamsInternal()
        {
            // Each key is read only when present, so missing keys leave IdType, PreselectedReason
            // and the override null.
            if (ViewParams.HasValue<IdTypeModel>("Id"))
                IdType = ViewParams.Get<IdTypeModel>("Id");

            if (ViewParams.HasValue<AttentionNeededReasonListItemDto>("InputModel"))
                PreselectedReason = ViewParams.Get<AttentionNeededReasonListItemDto>("InputModel");

            if (ViewParams.HasValue<BusinessObjectType>("InputParameter"))
            {
                ReasonFilterTypeOverride = ViewParams.Get<BusinessObjectType>("InputParameter");
                // Taken out of the shared ViewParams once read, so later dialogs opened with the
                // same parameters do not inherit it.
                ViewParams.RemoveParams("InputParameter");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            if (PreselectedReason != null)
            {
                // The list is seeded with just this reason, so the selection has a matching item
                // before any search runs.
                AttentionNeededReasons = new ObservableRangeCollection<AttentionNeededReasonListItemDto> { PreselectedReason };
                SelectedReason = PreselectedReason;
            }

            return true;
        }

        private void CancelDialog(BaseDialogContent dialog) => dialog?.DialogContainer.SetResult(null);

        /// <summary>
        /// Pages reasons of the handed document type (else the flagged item's) into the list: the
        /// first page replaces it, later pages append. Returns whether this page had any rows.
        /// </summary>
        private async Task<bool> SearchAttentionNeededReasonsByName(SearchFilterModel filter)
        {
            var result = await _attentionNeededReasonService.Search(new AttentionNeededReasonFilter
            {
                Name = filter.Search,
                BusinessObjectType = ReasonFilterTypeOverride ?? IdType?.BusinessObjectType,
                Skip = filter.Skip,
                Take = filter.Take
            });

            // The null check lets a later page also create the list when no first page has built
            // it yet.
            if (filter.Skip == 0 || AttentionNeededReasons == null)
            {
                AttentionNeededReasons = new ObservableRangeCollection<AttentionNeededReasonListItemDto>(result);
            }
            else
            {
                AttentionNeededReasons.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// Enables Save only once a selected reason has an Id, the same condition SaveDialog checks
        /// before calling the service.
        /// </summary>
        private bool CanSaveDialog(BaseDialogContent dialog) => SelectedReason?.Id != null;

        /// <summary>
        /// Declared async void, so the command does not wait for it; the dialog result is set only
        /// after the service call has finished.
        /// </summary>
        private async void SaveDialog(BaseDialogContent dialog)
        {
            if (SelectedReason?.Id == null)
                return;

            // IdType is passed unchanged as Order; Description may be null when the user typed
            // nothing.
            var result = await _attentionNeededReasonService.MarkAttentionNeeded(new MarkAttentionNeededContract
            {
                Order = IdType,
                AttentionId = SelectedReason.Id.Value,
                Description = Description
            });

            // Whatever the service returned is handed to the opener as the dialog result.
            dialog?.DialogContainer.SetResult(result);
        }

        private void AddNewAttentionNeededReason(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;
            // Example: with no override and a null IdType, the chain falls through to
            // BusinessObjectType.Order; with only IdType set, its type is used.
            ViewParams["InputParameter"] = ReasonFilterTypeOverride ?? IdType?.BusinessObjectType ?? BusinessObjectType.Order;

            var editResult = _navigationExplorer.ShowAttentionNeededReasonEditDialog();
            // The edit dialog does not read the type, so it is removed here for the next dialog.
            ViewParams.RemoveParams("InputParameter");
            var reasonDto = editResult.GetOutputResult<AttentionNeededReasonDto>();

            // A missing dto or Id means no reason was saved, so the list and selection stay as
            // they were.
            if (reasonDto?.Id == null)
                return;

            // The saved reason is copied into the list-item shape used by search results.
            var listItem = new AttentionNeededReasonListItemDto
            {
                Id = reasonDto.Id,
                Name = reasonDto.Name,
                Description = reasonDto.Description,
                BusinessObjectType = reasonDto.BusinessObjectType
            };

            if (AttentionNeededReasons == null)
                AttentionNeededReasons = new ObservableRangeCollection<AttentionNeededReasonListItemDto>();

            // It goes to the top and becomes the selection, which also enables Save at once.
            AttentionNeededReasons.Insert(0, listItem);
            SelectedReason = listItem;
        }
    }
}
