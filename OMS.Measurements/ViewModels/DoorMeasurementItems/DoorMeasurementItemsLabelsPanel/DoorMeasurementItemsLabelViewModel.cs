/*
 * View model for one label row in the labels panel: it edits a single LabelDto as its Model and
 * keeps a back-reference to the panel that created it. Its search command loads labels page by
 * page from the label service, its add command opens the label edit dialog and adopts the label it
 * returns, and its remove command hands the row back to the panel. ParentViewModel has to be set
 * before Remove runs.
 */
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.Measurements.ViewModels.DoorMeasurementItems.DoorMeasurementItemsLabelsPanel
{
    public class DoorMeasurementItemsLabelViewModel : EditViewModel<LabelDto>
    {
        #region Services

        private readonly LabelService _labelService;
        private readonly INavigationExplorer _navigationExplorer;

        #endregion

        public DoorMeasurementItemsLabelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, LabelService labelService, INavigationExplorer navigationExplorer) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _labelService = labelService;
            _navigationExplorer = navigationExplorer;
        }

        #region Commands

        public AsyncDelegateCommand<SearchFilterModel> SearchLabelsCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchLabelsCommand, SearchLabels); }
        }

        public DelegateCommand AddNewLabelCommand
        {
            get { return GetCommand<DelegateCommand, string>(() => AddNewLabelCommand, AddNewLabel); }
        }

        public DelegateCommand RemoveCommand
        {
            get { return GetCommand(() => RemoveCommand, Remove); }
        }

        #endregion

        #region Properties

        public DoorMeasurementItemsLabelsPanelViewModel ParentViewModel { get; set; }

        private ObservableRangeCollection<LabelDto> _labels;
        public ObservableRangeCollection<LabelDto> Labels
        {
            get { return _labels; }
            set { SetProperty(() => Labels, ref _labels, value); }
        }

        #endregion

        /// <summary>
        /// Id is cleared and the typed search text is stored under AddNewSearch before the dialog
        /// opens; if the dialog gives back no LabelDto, Model is left unchanged.
        /// </summary>
        private void AddNewLabel(string name)
        {
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = name;

            var result = _navigationExplorer.ShowLabelEditDialog();

            if (result.HasOutputResult<LabelDto>())
            {
                Model = result.GetOutputResult<LabelDto>();
            }
        }

        /// <summary>
        /// A filter with Skip 0 starts a new list and any later Skip appends to it; e.g. Skip 0
        /// returning 20 labels, then Skip 20 returning 5, leaves 25. The result is true when this
        /// page returned at least one label.
        /// </summary>
        private async Task<bool> SearchLabels(SearchFilterModel filter)
        {
            var dtos = await _labelService.Search(filter);

            if (filter.Skip == 0)
            {
                Labels = new ObservableRangeCollection<LabelDto>(dtos);
            }
            else
            {
                Labels.AddRange(dtos);
            }

            return dtos.Any();
        }

        /// <summary>
        /// The panel decides whether this label's Id is recorded; the row only asks to be taken
        /// out.
        /// </summary>
        private void Remove()
        {
            ParentViewModel.Remove(this);
        }
    }
}
