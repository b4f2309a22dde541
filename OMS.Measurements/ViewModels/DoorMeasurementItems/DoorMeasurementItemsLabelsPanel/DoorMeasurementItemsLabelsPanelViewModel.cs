/*
 * Side panel that edits the labels of one or more door measurement items, each label shown as a
 * child row view model. InitData has to run first: it reads the navigation model from ViewParams,
 * sets the title and builds the rows, either from the items' existing labels or as one empty row.
 * Save writes the rows back into every item, merging in add-only mode and replacing otherwise,
 * then closes the panel, which clears all state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Measurements.Models.Navigation;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.Measurements.ViewModels.DoorMeasurementItems.DoorMeasurementItemsLabelsPanel
{
    public class DoorMeasurementItemsLabelsPanelViewModel : DetailedPanelViewModel
    {
        public DoorMeasurementItemsLabelsPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        #region Services

        #endregion

        #region Commands

        public SimpleAsyncDelegateCommand AddLabelCommand
        {
            get { return GetAsyncCommand(() => AddLabelCommand, AddLabel); }
        }

        #endregion

        #region Properties

        private DoorMeasurementItemsLabelsNavigationModel _inputParam;

        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetProperty(() => Title, ref _title, value); }
        }

        private ObservableRangeCollection<DoorMeasurementItemsLabelViewModel> _labels;
        public ObservableRangeCollection<DoorMeasurementItemsLabelViewModel> Labels
        {
            get { return _labels; }
            set { SetProperty(() => Labels, ref _labels, value); }
        }

        #endregion

        private IList<long> _idsForRemove = new List<long>();

        /// <summary>
        /// In add-only mode, or for a label without an Id, the row is just dropped; otherwise its
        /// Id is also collected in _idsForRemove.
        /// </summary>
        public void Remove(DoorMeasurementItemsLabelViewModel viewModel)
        {
            if (!_inputParam.IsAddOnly && viewModel.Model.Id.HasValue)
            {
                _idsForRemove.Add(viewModel.Model.Id.Value);
            }

            Labels.Remove(viewModel);
        }

        /// <summary>
        /// Add-only mode keeps each item's own labels and appends only rows whose Id it does not
        /// already hold; e.g. an item with labels 1 and 2 and rows 2 and 3 ends with 1, 2, 3.
        /// Otherwise each item gets a fresh list equal to the rows, so labels removed in the panel
        /// disappear from every item.
        /// </summary>
        protected override Task Save()
        {
            if (_inputParam.IsAddOnly)
            {
                foreach (var item in _inputParam.Items)
                {
                    if (item.Labels == null)
                    {
                        item.Labels = new List<LabelDto>();
                    }
                    var itemLabels = item.Labels.ToList();
                    foreach (var label in Labels)
                    {
                        if (!itemLabels.Any(x => x.Id == label.Id))
                        {
                            itemLabels.Add(label.Model);
                        }
                    }

                    item.Labels = itemLabels;
                }
            }
            else
            {
                foreach (var item in _inputParam.Items)
                {
                    item.Labels = new List<LabelDto>(Labels.Select(x => x.Model));
                    item.RaisePropertiesChanged();
                }
            }

            ClosePanel();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Throws InvalidOperationException when ViewParams has no InputParameter of the expected
        /// type, so the panel cannot start without one.
        /// </summary>
        protected override async Task InitData(object param)
        {
            if (!ViewParams.HasValue<DoorMeasurementItemsLabelsNavigationModel>("InputParameter"))
            {
                throw new InvalidOperationException();
            }

            _inputParam = ViewParams.Get<DoorMeasurementItemsLabelsNavigationModel>("InputParameter");

            if (!_inputParam.IsAddOnly)
            {
                // Only non-empty tags are joined; e.g. tags A1 and B2 give the title "A1, B2
                // Labels", and items without tags give just "Labels".
                var tagItems = string.Join(", ", _inputParam.Items.Where(x => !string.IsNullOrEmpty(x.Tag)).Select(x => x.Tag));
                if (!string.IsNullOrWhiteSpace(tagItems))
                {
                    tagItems += " ";
                }

                Title = $"{tagItems}Labels";

                // Labels from all items are flattened and labels with the same Id are merged, so a
                // label shared by two items appears as one row.
                var labels = _inputParam.Items.Where(x => x.Labels?.Count > 0).SelectMany(x => x.Labels).GroupBy(x => x.Id).SelectMany(g => g.Key.HasValue ? g.Take(1) : g).ToList();

                // Labels with a null Id are not merged by the grouping above, so each becomes its
                // own row; with no labels at all the panel starts with one empty row instead.
                if (labels.Count > 0)
                {
                    var labelItems = new List<DoorMeasurementItemsLabelViewModel>();

                    foreach (var label in labels)
                    {
                        // ParentViewModel and Model are set before Initialize is awaited, and the
                        // rows are published together in one new collection at the end.
                        var labelVm = DependencyLocatorBase.DependencyContainer.Resolve<DoorMeasurementItemsLabelViewModel>();
                        labelVm.ParentViewModel = this;
                        labelVm.Model = label;
                        await labelVm.Initialize();
                        labelItems.Add(labelVm);
                    }

                    Labels = new ObservableRangeCollection<DoorMeasurementItemsLabelViewModel>(labelItems);
                }
                else
                {
                    Labels = new ObservableRangeCollection<DoorMeasurementItemsLabelViewModel>();
                    await AddLabel();
                }
            }
            else
            {
                Title = "Add Labels";
                Labels = new ObservableRangeCollection<DoorMeasurementItemsLabelViewModel>();
                await AddLabel();
            }
        }

        /// <summary>
        /// Resets what InitData and Remove filled in, so the next opening starts with no input, no
        /// pending removal Ids and no rows.
        /// </summary>
        protected override void ClearDataInternal()
        {
            _inputParam = null;
            _idsForRemove = new List<long>();
            Labels = null;
        }

        #region Private methods

        /// <summary>
        /// Base closing runs first, then state is cleared; Save calls this override, so saving ends
        /// with cleared data.
        /// </summary>
        protected override void ClosePanel()
        {
            base.ClosePanel();

            ClearData();
        }

        /// <summary>
        /// Adds an empty row whose Model is not set here; Labels must already exist, which both
        /// InitData callers ensure by assigning a new collection first.
        /// </summary>
        private async Task AddLabel()
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<DoorMeasurementItemsLabelViewModel>();
            vm.ParentViewModel = this;
            await vm.Initialize();
            Labels.Add(vm);
        }

        #endregion
    }
}
