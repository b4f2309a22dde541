/*
 * Shows a read-only list of location-tag history entries for one entity inside a dialog.
 * InitViewParamsInternal picks up the entity id and type from the view params. InitializeInternal
 * then clears the list, asks LocationTagService for that entity's history, and copies the entries
 * in the order they arrive. Both the normal path and the early exit finish by setting _isLoaded
 * and raising the computed bindings. The close command hands a null result back to the dialog
 * container, because the dialog returns no data to its caller.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Dictionaries.LocationTag;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.LocationTags.Models;
using OMS.Resources;

namespace OMS.ViewModels.LocationTags.Dialogs
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// Read-only LT history grid for the host entity.
    /// </summary>
    public class LocationTagHistoryDialogViewModel : EditViewModel
    {
        private readonly LocationTagService _locationTagService;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;

        /// <summary>
        /// Stays null unless the view params hold an "InputModel" entry. InitializeInternal treats
        /// null as having nothing to load.
        /// </summary>
        private LocationTagHistoryDialogInputModel _inputModel;
        /// <summary>
        /// Stays false until InitializeInternal has finished either path, so IsEmpty reports false
        /// while the history query is still running.
        /// </summary>
        private bool _isLoaded;

        /// <summary>Displayed history rows (server-ordered).</summary>
        public ObservableCollection<LocationTagHistoryEntryDto> Entries { get; } = new ObservableCollection<LocationTagHistoryEntryDto>();

        public LocationTagHistoryDialogViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            LocationTagService locationTagService,
            IFormBuilderSettingsManager formBuilderSettingsManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _locationTagService = locationTagService;
            _formBuilderSettingsManager = formBuilderSettingsManager;
        }

        public DelegateCommand CloseDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog);

        /// <summary>
        /// True only after loading has finished with no rows. Without the _isLoaded check, the
        /// empty state would show during the query as well.
        /// </summary>
        public bool IsEmpty => _isLoaded && Entries.Count == 0;

        /// <summary>Convenience accessor for the per-company location tag labels.</summary>
        private ILocationTagsFormBuilderSettingsViewModel LocationTagsFormBuilderSettings =>
            _formBuilderSettingsManager.FormBuilderSettingsViewModel?.LocationTags;

        /// <summary>Dialog title binding.</summary>
        public string DialogTitle => Dictionary.t_locationTagHistory;

        /// <summary>Active singular label for the storage dimension.</summary>
        public string ZoneSingularName => LocationTagsFormBuilderSettings?.ZoneSingularName
                                         ?? Dictionary.l_locationTagZoneSingularDefault;

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<LocationTagHistoryDialogInputModel>("InputModel"))
                _inputModel = ViewParams.Get<LocationTagHistoryDialogInputModel>("InputModel");
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // Clearing first keeps a repeated initialize from appending to the rows of an earlier
            // run.
            Entries.Clear();
            // A missing input or an id of zero or less skips the service call and returns false.
            // The dialog is still marked loaded, so IsEmpty becomes true.
            if (_inputModel == null || _inputModel.EntityId <= 0)
            {
                _isLoaded = true;
                RaiseLoaded();
                return false;
            }

            var entries = await _locationTagService.LoadLocationTagHistory(_inputModel.EntityId, _inputModel.EntityType);

            // A null result from the service is handled the same as an empty history.
            if (entries != null)
            {
                foreach (var e in entries) Entries.Add(e);
            }

            _isLoaded = true;
            RaiseLoaded();
            return true;
        }

        /// <summary>
        /// DialogTitle and IsEmpty are computed without setters, so their change notifications have
        /// to be raised here by hand.
        /// </summary>
        private void RaiseLoaded()
        {
            RaisePropertyChanged(() => DialogTitle);
            RaisePropertyChanged(() => IsEmpty);
        }

        private void CloseDialog(BaseDialogContent dialogContent)
        {
            // The null-conditional chain turns a missing dialog content or container into a no-op.
            dialogContent?.DialogContainer?.SetResult(null);
        }
    }
}
