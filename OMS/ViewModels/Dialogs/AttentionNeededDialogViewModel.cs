/*
 * Shows the attention items already flagged on a document, splitting the handed-in entries into
 * one whole-bill entry and a list of line entries. The user can clear an entry, which asks
 * AttentionNeededReasonService to mark it as needing no attention. The entry leaves the view only
 * after the service reports success. Every cleared entry is collected and handed back to the
 * opener as the dialog result on close. A route command passes a route id to the web portal
 * helper. When nothing remains, the view shows empty-state text worded for the document type, if
 * one was given.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Core.Helpers;
using OMS.Domain.Models.DocumentTags;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Dialogs
{
    public class AttentionNeededDialogViewModel : ValidationViewModel
    {
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        private readonly WebPortalNavigationHelper _webPortalNavigationHelper;

        /// <summary>
        /// Entries handed in by the opener; stays null when no InputModel parameter was given, in
        /// which case the dialog starts and stays empty.
        /// </summary>
        private List<AttentionNeededEntryModel> _initialEntries;
        /// <summary>
        /// Every entry the service confirmed as cleared, in removal order; CloseDialog returns this
        /// list, so the opener gets an empty list, not null, when nothing was removed.
        /// </summary>
        private readonly List<AttentionNeededEntryModel> _removedEntries = new List<AttentionNeededEntryModel>();

        private AttentionNeededEntryModel _wholeBillEntry;
        private ObservableRangeCollection<AttentionNeededEntryModel> _lineEntries = new ObservableRangeCollection<AttentionNeededEntryModel>();
        /// <summary>
        /// -1 marks that no document type was handed in; EmptyStateText checks for this value to
        /// pick the generic wording.
        /// </summary>
        private BusinessObjectType _documentType = (BusinessObjectType) (-1);

        public AttentionNeededDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, AttentionNeededReasonService attentionNeededReasonService, WebPortalNavigationHelper webPortalNavigationHelper)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _attentionNeededReasonService = attentionNeededReasonService;
            _webPortalNavigationHelper = webPortalNavigationHelper;
        }

        #region Commands

        public AsyncDelegateCommand<AttentionNeededEntryModel> RemoveEntryCommand => GetAsyncCommand<AsyncDelegateCommand<AttentionNeededEntryModel>, AttentionNeededEntryModel>(() => RemoveEntryCommand, RemoveEntry);

        public DelegateCommand CloseDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog);

        public DelegateCommand OpenRouteCommand => GetCommand<DelegateCommand, long?>(() => OpenRouteCommand, OpenRoute);

        #endregion

        #region Properties

        public AttentionNeededEntryModel WholeBillEntry
        {
            get => _wholeBillEntry;
            // The derived flags all depend on this field, so each is raised here too; assigning
            // null, as RemoveEntry does, turns IsEmpty true once no line entries remain.
            private set
            {
                _wholeBillEntry = value;
                RaisePropertyChanged(() => WholeBillEntry);
                RaisePropertyChanged(() => HasWholeBillEntry);
                RaisePropertyChanged(() => HasAnyEntries);
                RaisePropertyChanged(() => IsEmpty);
            }
        }

        public ObservableRangeCollection<AttentionNeededEntryModel> LineEntries
        {
            get => _lineEntries;
            // Only replacing the whole collection passes through here; adding or removing items
            // does not, which is why RemoveEntry raises the derived flags itself.
            private set
            {
                _lineEntries = value;
                RaisePropertyChanged(() => LineEntries);
                RaisePropertyChanged(() => HasLineEntries);
                RaisePropertyChanged(() => HasAnyEntries);
                RaisePropertyChanged(() => IsEmpty);
            }
        }

        public bool HasWholeBillEntry => WholeBillEntry != null;

        /// <summary>
        /// False when the collection is null or empty: the null-conditional yields a null int?, and
        /// comparing null with 0 gives false.
        /// </summary>
        public bool HasLineEntries => LineEntries?.Count > 0;

        public bool HasAnyEntries => HasWholeBillEntry || HasLineEntries;

        public bool IsEmpty => !HasAnyEntries;

        /// <summary>
        /// Example: with no type handed in, the first text is used; with a type, its GetEnumName
        /// result is placed into the second text.
        /// </summary>
        public string EmptyStateText => _documentType == (BusinessObjectType) (-1)
            ? "No attention items flagged on this document."
            : $"No attention items flagged on this {_documentType.GetEnumName()}.";

        #endregion

        protected override void InitViewParamsInternal()
        {
            // Each key is read only when present, so a missing key leaves its field at the initial
            // value: null entries or the -1 type.
            if (ViewParams.HasValue<List<AttentionNeededEntryModel>>("InputModel"))
                _initialEntries = ViewParams.Get<List<AttentionNeededEntryModel>>("InputModel");

            if (ViewParams.HasValue<BusinessObjectType>("InputParameter"))
                _documentType = ViewParams.Get<BusinessObjectType>("InputParameter");
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // _documentType was set during parameter reading without any change notification, so
            // the text is refreshed here before the view shows it.
            RaisePropertyChanged(() => EmptyStateText);

            if (_initialEntries != null)
            {
                // Only the first entry flagged IsWholeBill becomes the whole-bill entry; every
                // unflagged entry goes into LineEntries in its original order.
                WholeBillEntry = _initialEntries.FirstOrDefault(x => x.IsWholeBill);
                LineEntries = new ObservableRangeCollection<AttentionNeededEntryModel>(_initialEntries.Where(x => !x.IsWholeBill));
            }

            return true;
        }

        private async Task<bool> RemoveEntry(AttentionNeededEntryModel entry)
        {
            if (entry == null)
                return false;

            // The server is asked first, and the local lists change only after it reports success,
            // so a failed call leaves the entry visible and returns false.
            var result = await _attentionNeededReasonService.MarkNoAttentionNeeded(new IdTypeModel(entry.EntityId, entry.EntityType));

            if (!result)
                return false;

            _removedEntries.Add(entry);

            if (entry.IsWholeBill)
            {
                WholeBillEntry = null;
            }
            else
            {
                // Removing from the collection does not run the LineEntries setter, so the three
                // derived flags are raised by hand here.
                LineEntries.Remove(entry);
                RaisePropertyChanged(() => HasLineEntries);
                RaisePropertyChanged(() => HasAnyEntries);
                RaisePropertyChanged(() => IsEmpty);
            }

            return true;
        }

        /// <summary>
        /// The opener receives the removed entries; when no dialog is passed, nothing is set.
        /// </summary>
        private void CloseDialog(BaseDialogContent dialog) => dialog?.DialogContainer.SetResult(_removedEntries);

        private void OpenRoute(long? routeId)
        {
            // A null id is ignored rather than passed on to the portal helper.
            if (!routeId.HasValue)
                return;

            _webPortalNavigationHelper.OpenRoute(routeId.Value);
        }

    }
}
