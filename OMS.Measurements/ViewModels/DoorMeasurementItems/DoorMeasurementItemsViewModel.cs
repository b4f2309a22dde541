/*
 * Drives an editable grid of door measurement rows for one sale order, with one child row view
 * model per measurement model plus a run of blank rows for new entries. Rows are built from a
 * supplied list or loaded by sale order id, then sit behind a filtered collection view keyed on
 * tag text and selected labels. Commands act on selected non-empty rows to select, copy and paste,
 * delete, save, label, split, open the item selector, or import from Excel. Changes to Items or
 * SelectedLabels trigger a delayed refresh that clears every selection and re-filters. Messenger
 * handlers let other screens ask for saves, refreshes and unlinking of sale order items, and each
 * handler checks that the sale order id matches.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MoreLinq;
using OMS.Core.Base.Events;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Measurements;
using OMS.Domain.Models.SaleOrders.Save;
using OMS.Measurements.Models;
using OMS.Measurements.Models.Navigation;
using OMS.Measurements.Services;
using OMS.Models.Measurements.Models;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.ExcelModels.Requirements;
using OMS.Models.Shared.Item.Item;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Measurements;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Data;
using OMS.Measurements.ViewModels.DoorMeasurementItems.DoorMeasurementItemsLabelsPanel;

namespace OMS.Measurements.ViewModels.DoorMeasurementItems
{
    public class DoorMeasurementItemsViewModel : BaseViewModel
    {
        /// <summary>
        /// Used only to load measurements by sale order in InitializeInternal; saving and reloading
        /// go through _measurementService, which has the same type.
        /// </summary>
        private readonly MeasurementService _doorMeasurementService;
        private readonly INavigationExplorer _navigationExplorer;
        private readonly MeasurementService _measurementService;
        private readonly LabelService _labelService;
        private readonly IExcelHelper _excelHelper;
        private readonly ItemService _itemService;
        private readonly MessageDialog _messageDialog;
        private bool _requirementsTabHasErrors;
        /// <summary>
        /// Set from ViewParams in InitViewParamsInternal. InitializeInternal checks it for null,
        /// but UpdateNavigationModelParams, the save paths, the messenger handlers and
        /// CanSplitByRequirements use it directly, so those need it to have been supplied.
        /// </summary>
        private DoorMeasurementItemsNavigationModel _doorMeasurementItemsNavigationModel;
        /// <summary>
        /// Acts as the clipboard for copy and paste. CopyReqLineItem fills it, PasteReqLineItem
        /// clears it, and while it is null the paste command is disabled.
        /// </summary>
        private List<DoorMeasurementItemModel> _savedReqItems;
        private ObservableRangeCollection<DoorMeasurementItemViewModel> _items;
        private ObservableCollection<NameDto> _selectedLabels;
        private ObservableRangeCollection<NameDto> _labels;
        private bool _selectedAll;
        private string _tag;
        /// <summary>
        /// Default view over Items whose Filter is the Filter method; it is rebuilt whenever a new
        /// Items collection is assigned.
        /// </summary>
        private ICollectionView _itemsView;

        /// <summary>
        /// Only stores the injected services; the labels panel is exposed through
        /// DoorMeasurementItemsLabelsPanel so the view can host it.
        /// </summary>
        public DoorMeasurementItemsViewModel(NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            MeasurementService doorMeasurementService, INavigationExplorer navigationExplorer,
            MeasurementService measurementService, LabelService labelService,
            DoorMeasurementItemsLabelsPanelViewModel doorMeasurementItemsLabelsPanel, IExcelHelper excelHelper,
            ItemService itemService, MessageDialog messageDialog) : base(navigationManager, messenger, viewParams)
        {
            DoorMeasurementItemsLabelsPanel = doorMeasurementItemsLabelsPanel;
            _doorMeasurementService = doorMeasurementService;
            _navigationExplorer = navigationExplorer;
            _measurementService = measurementService;
            _labelService = labelService;
            _excelHelper = excelHelper;
            _itemService = itemService;
            _messageDialog = messageDialog;
        }

        public DelegateCommand SelectAllCommand => GetCommand(() => SelectAllCommand, SelectAll);

        /// <summary>
        /// Enabled only when no row reports errors, blank rows included; the save itself still
        /// skips blank and invalid rows.
        /// </summary>
        public SimpleAsyncDelegateCommand SaveCommand =>
            GetAsyncCommand(() => SaveCommand, Save, CanSave);

        public DelegateCommand CopyReqLineItemCommand => GetCommand(() => CopyReqLineItemCommand, CopyReqLineItem, CanCopyReqLineItem);

        public DelegateCommand PasteReqLineItemCommand => GetCommand(() => PasteReqLineItemCommand, PasteReqLineItem, CanPasteReqLineItem);

        /// <summary>
        /// Has no can-execute check; with no selected non-empty rows it removes nothing.
        /// </summary>
        public DelegateCommand DeleteReqItemCommand => GetCommand(() => DeleteReqItemCommand, DeleteRewItem);

        public SimpleAsyncDelegateCommand OpenItemSelectorCommand => GetAsyncCommand(() => OpenItemSelectorCommand, OpenItemSelector, CanOpenItemSelector);

        public DelegateCommand SplitByRequirementsCommand => GetCommand(() => SplitByRequirementsCommand, SplitByRequirements, CanSplitByRequirements);
        
        public DelegateCommand AddLabelCommand => GetCommand(() => AddLabelCommand, AddLabel, CanAddLabel);

        public AsyncDelegateCommand<SearchFilterModel> SearchLabelsCommand =>
            GetAsyncCommand(() => SearchLabelsCommand, SearchLabels);

        public SimpleAsyncDelegateCommand ClearFilterCommand => GetAsyncCommand(() => ClearFilterCommand, ClearFilter);
        public SimpleAsyncDelegateCommand UploadFileCommand => GetAsyncCommand(() => UploadFileCommand, UploadFile);

        /// <summary>
        /// Fed by GroupValidationStateChanged so the view can flag the requirements tab.
        /// </summary>
        public bool RequirementsTabHasErrors
        {
            get => _requirementsTabHasErrors;
            set => SetProperty(() => RequirementsTabHasErrors, ref _requirementsTabHasErrors, value);
        }

        public DoorMeasurementItemsLabelsPanelViewModel DoorMeasurementItemsLabelsPanel { get; }
        public bool SelectedAll
        {
            get => _selectedAll;
            set => SetProperty(() => SelectedAll, ref _selectedAll, value);
        }

        public string Tag
        {
            get => _tag;
            set
            {
                // Refreshes the view only when the value actually changes. ItemsView must already
                // exist at that point, so Items has to be assigned before Tag is set through the
                // property. ClearFilter writes the field directly to skip this refresh.
                if (SetProperty(() => Tag, ref _tag, value)) ItemsView.Refresh();
            }
        }

        public ICollectionView ItemsView
        {
            get => _itemsView;
            set => SetProperty(() => ItemsView, ref _itemsView, value);
        }

        public ObservableRangeCollection<DoorMeasurementItemViewModel> Items
        {
            get => _items;
            set
            {
                // The handler is detached from the old collection before the swap, so changes to a
                // discarded collection no longer trigger refreshes of this view.
                if (Items != null) CollectionChangedEventManager.RemoveHandler(Items, OnCollectionChanged);
                if (SetProperty(() => Items, ref _items, value))
                    if (Items == null)
                    {
                        ItemsView = null;
                        return;
                    }
                    else
                    {
                        // The weak-event manager keeps the subscription from holding this view
                        // model alive through the collection. Filter is attached before any
                        // refresh runs.
                        ItemsView = CollectionViewSource.GetDefaultView(Items);
                        ItemsView.Filter = Filter;
                        CollectionChangedEventManager.AddHandler(Items, OnCollectionChanged);
                    }
            }
        }

        public ObservableCollection<NameDto> SelectedLabels
        {
            get => _selectedLabels;
            set
            {
                // Uses the same OnCollectionChanged handler as Items, so adding or removing a
                // selected label re-filters the grid and clears selection.
                if (SelectedLabels != null) CollectionChangedEventManager.RemoveHandler(SelectedLabels, OnCollectionChanged);
                if (SetProperty(() => SelectedLabels, ref _selectedLabels, value)
                    && SelectedLabels != null)
                    CollectionChangedEventManager.AddHandler(SelectedLabels, OnCollectionChanged);
            }
        }


        public ObservableRangeCollection<NameDto> Labels
        {
            get => _labels;
            set => SetProperty(() => Labels, ref _labels, value);
        }

        /// <summary>
        /// False until the navigation model is available; it gates the copy and paste commands.
        /// </summary>
        public bool CanUpdate => _doorMeasurementItemsNavigationModel != null && _doorMeasurementItemsNavigationModel.CanUpdate;

        public event EventHandler<RequirementsSplitRequestedModel> RequirementsSplitRequested;
        public event EventHandler<ResolvedRequirementConfigurationSaveModel> ResolvedRequirementConfiguration;

        /// <summary>
        /// Replaces the customer id and update flag on the navigation model. When a list is given,
        /// it also rebuilds every row from that list and appends 35 blank rows. A null list leaves
        /// the current rows in place.
        /// </summary>
        public void UpdateNavigationModelParams(long? customerId, bool canUpdate, IList<DoorMeasurementItemModel> requirements)
        {
            _doorMeasurementItemsNavigationModel.CustomerId = customerId;
            _doorMeasurementItemsNavigationModel.CanUpdate = canUpdate;
            if (requirements != null)
            {
                _doorMeasurementItemsNavigationModel.DoorMeasurementItems = requirements;
                var vms = new List<DoorMeasurementItemViewModel>();
                foreach (var requirement in requirements)
                {
                    var vm = DependencyLocatorBase.DependencyContainer.Resolve<DoorMeasurementItemViewModel>();
                    vm.ParentViewModel = this;
                    // Model is assigned after Initialize, and InitSwingTypes runs after Model.
                    // This is the same order used wherever rows are built from existing models.
                    vm.Initialize();
                    vm.Model = requirement;
                    vm.InitSwingTypes();
                    vms.Add(vm);
                }

                // Assigning a new collection goes through the Items setter, which rebuilds
                // ItemsView and moves the change handler to the new list.
                Items = new ObservableRangeCollection<DoorMeasurementItemViewModel>(vms);
                AddEmptyItems(35);
            }

            // Raised whether or not rows were rebuilt, so bindings such as CanUpdate pick up the
            // new flags.
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Only the Value of the pair is stored; the key is ignored.
        /// </summary>
        public void GroupValidationStateChanged(object sender, GenericEventArgs<KeyValuePair<string, bool>> e) =>
            RequirementsTabHasErrors = e.EventData.Value;

        protected override void AttachEvents()
        {
            // Each registration uses this instance as recipient. The refresh and save handlers act
            // only when the sale order id in the message equals the one in the navigation model.
            Messenger.Register<List<long>>(EventMessageTypes.ItemSelectorDeleteSaleOrderItemRequested, RemoveSaleOrderItem, this);
            Messenger.Register<long?>(EventMessageTypes.ItemSelectorSaveRequestedFromRequirements, SaveSaleOrder, this);
            Messenger.Register<long?>(EventMessageTypes.MeasurementsRefreshRequired, OnRefreshDoorMeasurement, this);	
        }

        protected override void InitViewParamsInternal()
        {
            _doorMeasurementItemsNavigationModel = ViewParams.Get<DoorMeasurementItemsNavigationModel>("Id");
        }

        protected override void DestroyInternal()
        {
            // Every row is destroyed before the list is cleared, so no row is left without its own
            // teardown.
            base.DestroyInternal();
            if (_items != null)
            {
                foreach (var vm in _items)
                    vm.Destroy();
                _items.Clear();
            }
        }

        /// <summary>
        /// Uses the supplied measurement list when present; otherwise it loads by sale order id
        /// while the loading indicator shows. It appends 35 blank rows after the loaded rows and
        /// returns true in every case.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            if (_doorMeasurementItemsNavigationModel != null)
            {
                var requirements = _doorMeasurementItemsNavigationModel.DoorMeasurementItems ??
                    await _doorMeasurementService.LoadDoorMeasurementsBySaleOrder(_doorMeasurementItemsNavigationModel.SaleOrderId).ShowLoading(Wait);
                var vms = new List<DoorMeasurementItemViewModel>();
                foreach (var requirement in requirements)
                {
                    var vm = DependencyLocatorBase.DependencyContainer.Resolve<DoorMeasurementItemViewModel>();
                    vm.ParentViewModel = this;
                    vm.Initialize();
                    vm.Model = requirement;
                    vm.InitSwingTypes();
                    vms.Add(vm);
                }

                Items = new ObservableRangeCollection<DoorMeasurementItemViewModel>(vms);
                AddEmptyItems(35);
            }

            return true;
        }

        /// <summary>
        /// Blank rows get a parent and are initialized but never receive a model. They are added in
        /// one AddRange, so the collection reports a single change.
        /// </summary>
        private void AddEmptyItems(int count)
        {
            var list = new List<DoorMeasurementItemViewModel>();
            for (var i = 0; i < count; i++)
            {
                var viewModel = DependencyLocatorBase.Initialize<DoorMeasurementItemViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Initialize();
                list.Add(viewModel);
            }

            Items.AddRange(list);
        }

        #region Select all
        /// <summary>
        /// Considers only rows that are non-empty and error-free, and flips them all to the
        /// opposite of the current SelectedAll. For example, with three valid rows and SelectedAll
        /// false, all three become selected and SelectedAll becomes true. SelectedAll is then
        /// recomputed from the rows' actual Selected state, and it stays false when there are no
        /// valid rows.
        /// </summary>
        private void SelectAll()
        {
            var list = Items.Where(x => !x.HasErrors && !x.IsEmpty).ToList();
            var value = !SelectedAll;
            list.ForEach(x => x.SetSelection(value));
            SelectedAll = list.Count > 0 && list.All(x => x.Selected);
        }
        #endregion

        #region Copy paste req item

        private bool CanPasteReqLineItem() => CanUpdate && _savedReqItems != null;
     
        private bool CanCopyReqLineItem()
        {
            // Requires at least one selected, non-empty, error-free row, which matches the rows
            // that CopyReqLineItem copies.
            return CanUpdate && Items != null && Items.Any(c => c.Selected && !c.IsEmpty && !c.HasErrors);
        }

        private void CopyReqLineItem()
        {
            var reqItems = Items.Where(c => c.Selected && !c.IsEmpty && !c.HasErrors)
                .ToList();

            // Builds fresh models from the listed measurement fields only. Id, SaleOrderItemId,
            // tag and labels are not carried over, so the pasted rows are new and unlinked.
            _savedReqItems = reqItems.Select(c => c.Model)
                .Select(c => new DoorMeasurementItemModel
                {
                    Height = c.Height,
                    ItemSet = c.ItemSet,
                    ManufacturingType = c.ManufacturingType,
                    Width = c.Width,
                    Swing = c.Swing,
                    UnitType = c.UnitType,
                    Jam = c.Jam,
                    Notes = c.Notes,
                    HeightUnitOfMeasureSetMeasure = c.HeightUnitOfMeasureSetMeasure,
                    JamUnitOfMeasureSetMeasure = c.JamUnitOfMeasureSetMeasure,
                    WidthUnitOfMeasureSetMeasure = c.WidthUnitOfMeasureSetMeasure,
                    AvailableSwingTypes = c.AvailableSwingTypes
                })
                .ToList();
            // The source rows are deselected, and the commands re-query, so paste becomes
            // available at once.
            reqItems.ForEach(c => c.Selected = false);
            RaiseCanExecuteChanged();
        }

        private void PasteReqLineItem()
        {
            // The default of 1 is always replaced by the dialog value; if the dialog returns no
            // value, the method exits and the clipboard is kept.
            var countReqItems = 1L;
            var lastReqItems = Items.LastOrDefault(x => !x.IsEmpty);
            // New rows go right after the last non-empty row. With no non-empty rows the index is
            // -1, so the insert lands at position 0.
            var index = lastReqItems != null ? Items.IndexOf(lastReqItems) : -1;
            var result = _navigationExplorer.ShowCountDialog();
            if (result.HasOutputResult<long?>())
            {
                var count = result.GetOutputResult<long?>();
                countReqItems = count.Value;
            }
            else return;
            var vms = new List<DoorMeasurementItemViewModel>();
            // The whole clipboard is repeated count times in order. For example, a clipboard of
            // rows A and B with a count of 3 gives A,B,A,B,A,B, which is six rows.
            for (var i = 0; i < countReqItems; i++)
                foreach (var item in _savedReqItems)
                {
                    var vm = DependencyLocatorBase.DependencyContainer.Resolve<DoorMeasurementItemViewModel>();
                    vm.ParentViewModel = this;
                    vm.Initialize();
                    var copy = item.Copy(true);
                    // Clearing Id after copying makes each pasted row save as a new measurement,
                    // not as an update of the original.
                    copy.Id = null;
                    vm.Model = copy;
                    vms.Add(vm);
                }

            Items.InsertRange(vms, index + 1);
            // The clipboard is emptied after one paste, so copied rows must be copied again to
            // paste a second time.
            _savedReqItems = null;
            RaiseCanExecuteChanged();
        }

        #endregion

        private void DeleteRewItem()
        {
            var items = Items.Where(c => !c.IsEmpty && c.Selected)
                .ToList();
            // Works on a snapshot list, walking it from the end. Each selected non-empty row is
            // taken out of Items, which leaves the snapshot intact.
            for (var i = items.Count - 1; i >= 0; i--)
            {
                var item = items[i];
                // Rows linked to a sale order item first send a message with that item id and the
                // row tag, so the item selector side can react to the link being removed.
                if (item.Model.SaleOrderItemId.HasValue)
                    Messenger.Send(EventMessageTypes.ItemSelectorDeleteSaleOrderItemRequired
                        , new DeleteRewItemMessageModel(item.Model.SaleOrderItemId.Value, item.Tag));

                Items.Remove(item);
            }
        }

        /// <summary>
        /// Runs when another screen requests a save before continuing. Any exception is caught
        /// here, because an async void handler has no caller to observe it.
        /// </summary>
        private async void SaveSaleOrder(long? saleOrderId)
        {
            try
            {
                if (_doorMeasurementItemsNavigationModel.SaleOrderId != saleOrderId) return;
                await SaveDoorMeasurements();
            }
            catch(Exception e)
            {
                // ignored
            }
        }

        private async Task Save()
        {
            await SaveDoorMeasurements();
        }

        private bool CanSave()
        {
            return Items != null && Items.All(x => !x.HasErrors);
        }

        /// <summary>
        /// Saves only rows that are non-empty and error-free. Results are matched back by position,
        /// so result[i] updates reqItems[i] with its new Id and labels. If fewer results come back,
        /// the remaining rows keep their old values.
        /// </summary>
        private async Task SaveDoorMeasurements()
        {
            if (Items is { Count: > 0 })
            {
                var reqItems = Items.Where(x => !x.IsEmpty && !x.HasErrors).ToList();
                if (reqItems.Count != 0)
                {
                    var reqParams = reqItems.Select(x => x.Model).ToArray();
                    var result = await _measurementService
                        .SaveDoorMeasurements(_doorMeasurementItemsNavigationModel.SaleOrderId, reqParams, false).ShowLoading(Wait);

                    for (var i = 0; i < result.Count; i++)
                    {
                        reqItems[i].Model.Id = result[i].Id;
                        reqItems[i].Labels = result[i].Labels;
                        reqItems[i].RaisePropertiesChanged();
                    }
                }
            }
        }

        async Task OpenItemSelector()
        {
            // The selected non-empty rows are saved first, so every requirement passed to the
            // selector has a server Id.
            var selectedItems = Items.Where(c => c.Selected && !c.IsEmpty).ToList();
            var reqParams = selectedItems.Select(x => x.Model).ToArray();
            var saveResult = await _measurementService
                .SaveDoorMeasurements(_doorMeasurementItemsNavigationModel.SaleOrderId, reqParams, true).ShowLoading(Wait);

            for (var i = 0; i < saveResult.Count; i++)
            {
                selectedItems[i].Model.Id = saveResult[i].Id;
                selectedItems[i].Labels = saveResult[i].Labels;
                selectedItems[i].RaisePropertiesChanged();
            }

            // Only requirements that came back with an Id and are not marked Deleted take part in
            // the selector call and the later RequirementIds.
            var savedRequirements = reqParams.Where(x => x.Id.HasValue && x.Status != ResultStatus.Deleted).ToList();
            var itemSets = savedRequirements.Select(c => c.ItemSet).Distinct().ToArray();
            // Checks every non-empty row in the grid, not just the selected ones; a single row
            // without a Jam value makes this false.
            var hasJambsRequirements = Items.Where(x => !x.IsEmpty).All(x => x.Jam.HasValue);
            // The selector window reads its input from the shared ViewParams under
            // "InputParameter", so this has to be set before the window opens.
            ViewParams["InputParameter"] = new ItemSelectorNavigationModel(_doorMeasurementItemsNavigationModel.SaleOrderId
                , _doorMeasurementItemsNavigationModel.CustomerId
                , itemSets)
            {
                SkipRequirements = false,
                HasJambsRequirements = hasJambsRequirements
            };
            // The window is modal and returns its result synchronously; closing without a
            // configuration result ends the method with no event raised.
            var result = _navigationExplorer.ShowItemSelectorWindow();

            if (result.HasOutputResult<ResolvedRequirementConfigurationSaveModel>())
            {
                var dialogResult = result.GetOutputResult<ResolvedRequirementConfigurationSaveModel>();
                // Narrows the resolved configuration to requirements of the chosen item set. For
                // example, saved rows with item sets X, X and Y and a result for X give the two X
                // ids as RequirementIds.
                var updatedRequirement = savedRequirements.Where(x => x.ItemSet?.Id == dialogResult.ItemSetId).ToList();
                dialogResult.RequirementIds = updatedRequirement.Select(x => x.Id.Value).ToArray();
                OnResolvedRequirementConfiguration(dialogResult);
            }
        }

        private async void OnRefreshDoorMeasurement(long? saleOrderId)
        {
            try
            {
                if(_doorMeasurementItemsNavigationModel.SaleOrderId != saleOrderId) return;
                // Reloads only the selected non-empty rows. A selected row without an Id makes
                // Id.Value throw, and the catch below then skips the whole refresh.
                var list = Items.Where(x => x.Selected && !x.IsEmpty)
                    .Select(c => c.Model.Id.Value)
                    .ToList();
                var updatedRequirements = await _measurementService
                    .LoadDoorMeasurements(list).ShowLoading(Wait);
                
                foreach (var updatedRequirement in updatedRequirements)
                {
                    var viewModel = Items.FirstOrDefault(x => x.Model.Id == updatedRequirement.Id);
                    if (viewModel != null)
                    {
                        // The loaded swing is captured before the model is replaced, then set
                        // again after InitSwingTypes rebuilds the options, so the row shows the
                        // stored swing.
                        var selectedSwing = updatedRequirement.Swing;
                        viewModel.Model = updatedRequirement;
                        viewModel.InitSwingTypes();
                        viewModel.SelectedSwing = selectedSwing;

                    }
                }
            }
            catch (Exception e)
            {
                // ignored
            }
        }

        /// <summary>
        /// Enabled only when at least one selected non-empty row exists, none of them has errors,
        /// and at least one is not marked Deleted.
        /// </summary>
        bool CanOpenItemSelector()
        {
            if (Items == null)
                return false;

            var reqItems = Items.Where(c => c.Selected && !c.IsEmpty).ToList();
            if (reqItems.Any())
                return reqItems.All(x => !x.HasErrors) && reqItems.Count(x => x.Status != ResultStatus.Deleted) > 0;
            return false;
        }

        #region RemoveSaleOrderItem

        /// <summary>
        ///     Remove sale order item
        /// </summary>
        private void RemoveSaleOrderItem(List<long> saleOrderItemIds)
        {
            // Rows whose linked sale order item id is in the list are unlinked: their status
            // resets to None and the link is cleared. The rows stay in the grid.
            if (saleOrderItemIds == null || !saleOrderItemIds.Any()) return;
            var items = Items
                .Where(c => !c.IsEmpty && c.Model != null && c.Model.SaleOrderItemId.HasValue &&
                            saleOrderItemIds.Contains(c.Model.SaleOrderItemId.Value));
            items.ToList().ForEach(c =>
            {
                c.Status = ResultStatus.None;
                c.Model.SaleOrderItemId = null;
            });
        }

        #endregion

        #region Filter

        /// <summary>
        /// Blank rows always pass, so entry space stays visible under any filter. Objects that are
        /// not rows are hidden.
        /// </summary>
        private bool Filter(object obj)
        {
            if (!(obj is DoorMeasurementItemViewModel vm))
                return false;
            if (vm.IsEmpty)
                return true;
            // The tag test is a case-insensitive substring match. When a tag filter is set and a
            // row has no tag, the lifted comparison gives false and the row is hidden.
            var filterTag = !string.IsNullOrEmpty(Tag) ? vm.Tag?.IndexOf(Tag, StringComparison.OrdinalIgnoreCase) >= 0 : true;

            // Every selected label must be present on the row. For example, with labels A and B
            // selected, a row carrying only A is hidden.
            if (SelectedLabels is { Count: > 0 }
                && SelectedLabels.Any(label => vm.Labels?.FirstOrDefault(x => x.Id == label.Id) == null))
                return false;

            return filterTag;
        }

        private void AddLabel()
        {
            // The panel reads its input from ViewParams, so the selected non-empty rows and the
            // add-only flag must be set before Show is called.
            ViewParams["InputParameter"] = new DoorMeasurementItemsLabelsNavigationModel()
            {
                IsAddOnly = true,
                Items = Items.Where(x => x.Selected && !x.IsEmpty).ToList()
            };
            DoorMeasurementItemsLabelsPanel.Show();
        }

        private bool CanAddLabel()
        {
            if (Items is not null)
                return Items.Count(x => x.Selected && !x.IsEmpty) > 0;
            return false;
        }

        /// <summary>
        /// Shared by Items and SelectedLabels. Exceptions are caught because this async void
        /// handler has no caller.
        /// </summary>
        private async void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                await RefreshView();
            }
            catch(Exception ex)
            {
                // ignored
            }
        }

        private async Task RefreshView()
        {
            // The 50 ms delay lets the change settle before the refresh.
            // TaskScheduler.FromCurrentSynchronizationContext needs a synchronization context on
            // the calling thread, so this must start on the UI thread, where the continuation then
            // runs. Every refresh clears all selections and SelectedAll.
            await Task.Delay(50).ContinueWith(e =>
            {
                Items.ForEach(x => x.SetSelection(false));
                SelectedAll = false;
                ItemsView.Refresh();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Pages through label search results: a Skip of 0 replaces the list and any other Skip
        /// appends to it. The return value tells the caller whether the page had results, so paging
        /// can stop.
        /// </summary>
        private async Task<bool> SearchLabels(SearchFilterModel filter)
        {
            var response = await _labelService.Search(filter);
            if (filter.Skip == 0)
                Labels = new ObservableRangeCollection<NameDto>(response);
            else
                Labels.AddRange(response);

            return response.Any();
        }

        /// <summary>
        /// The chosen rows are the selected non-empty ones. When nothing is selected and a tag or
        /// label filter is active, they are the non-empty rows passing that filter.
        /// </summary>
        private void SplitByRequirements()
        {
            var items = Items.Where(x => !x.IsEmpty && x.Selected)
                .ToList();
            if (items.Count == 0 && !IsFilterEmpty())
                items = Items.Where(x => !x.IsEmpty)
                    .Where(Filter)
                    .ToList();
            // RequirementsForSplit receives the non-empty rows that were not chosen, and
            // AllRequirements gets every non-empty row. For example, with rows A, B and C and only
            // B selected, A and C are sent for splitting. With nothing selected and no filter,
            // every row is sent.
            var allItems = Items.Except(items).Where(x => !x.IsEmpty).ToList();
            RequestRequirementsSplit(allItems, Items.Where(x => !x.IsEmpty).ToList());
        }

        private bool IsFilterEmpty() => string.IsNullOrEmpty(Tag) && (SelectedLabels == null || SelectedLabels.Count == 0);

        private void RequestRequirementsSplit(IList<DoorMeasurementItemViewModel> items, IList<DoorMeasurementItemViewModel> allItems)
        {
            var model = new RequirementsSplitRequestedModel { RequirementsForSplit = items, AllRequirements = allItems };
            RequirementsSplitRequested?.Invoke(this, model);
        }

        private void OnResolvedRequirementConfiguration(ResolvedRequirementConfigurationSaveModel model)
        {
            ResolvedRequirementConfiguration?.Invoke(this, model);
        }

        /// <summary>
        /// Requires the navigation flag allowing splits, at least one non-empty row, and a
        /// Successful result from Validate on every non-empty row.
        /// </summary>
        private bool CanSplitByRequirements()
        {
            if (!_doorMeasurementItemsNavigationModel.CanSplit)
                return false;

            var allItems = Items?.Where(x => !x.IsEmpty).ToList();
            if (allItems?.Count > 0)
                return allItems.All(x => x.Validate() == ValidationResult.Successful);

            return false;
        }

        async Task ClearFilter()
        {
            // The field is written directly so the Tag setter does not refresh a second time.
            // Clearing SelectedLabels raises a change that OnCollectionChanged turns into a
            // refresh, and the direct refresh covers the case where there is no label collection.
            _tag = null;
            if (SelectedLabels != null)
                SelectedLabels.Clear();
            else
                await RefreshView();
            // Notifies bindings so the tag box shows the cleared value that was written to the
            // field.
            RaisePropertiesChanged();
        }

        #endregion

        public void RemoveRequirements(IList<DoorMeasurementItemModel> models)
        {
            // Rows are matched to the given models by InternalUniqueId, so rows with the same Id
            // but a different instance identity stay.
            var itemsToRemove = Items.Where(x => models.FirstOrDefault(c => c.InternalUniqueId == x.Model.InternalUniqueId) != null);
            Items.RemoveRange(itemsToRemove);
        }

        /// <summary>
        /// Upload file
        /// </summary>
        private async Task UploadFile()
        {
            try
            {
                // The helper parses the chosen Excel file into requirement info entries. When no
                // result comes back, the method returns and the finally block still turns off the
                // loading indicator.
                var results = await _excelHelper.UploadFile<RequirementItemInfo>(ExcelUploadObjectType.SaleOrderRequirementItem);

                if (results?.Result == null) return;

                Wait(true);

                // The service splits the input into created Items and SkippedInputs. Both become
                // grid rows so skipped entries can be corrected by hand.
                var savedReq = await _itemService.CreateRequirementsByInfo(results.Result);

                var list = new List<DoorMeasurementItemViewModel>();

                // The insert point is the first row without an item set. IndexOf returns -1 when
                // every row has one.
                var emptyReq = Items.FirstOrDefault(x => x.SelectedItemSet == null);
                var splitIndex = Items.IndexOf(emptyReq);

                foreach (var newReq in savedReq.Items)
                {
                    var vm = DependencyLocatorBase.Initialize<DoorMeasurementItemViewModel>();
                    vm.ParentViewModel = this;
                    vm.Initialize();
                    vm.SelectedItemSet = newReq.ItemSet;
                    vm.Tag = newReq.Tag;
                    vm.Notes = newReq.Notes;
                    // Missing dimensions default to 1. For example, an entry with no height gets
                    // Height 1, which is still a usable value in the grid.
                    vm.Height = newReq.Height ?? 1;
                    vm.Width = newReq.Width ?? 1;
                    vm.Jam = newReq.Jam ?? 1;

                    if (string.IsNullOrEmpty(newReq.HeightUnitOfMeasure) == false)
                    {
                        // The unit of measure is matched by searching its text and taking the
                        // first hit. When nothing matches, the selection is left null.
                        await vm.SearchHeightUom(new SearchFilterModel { Search = newReq.HeightUnitOfMeasure, Skip = 0, Take = 1 });
                        vm.HeightSelectedUnitOfMeasure = vm.HeightUnitOfMeasuresSets.FirstOrDefault();
                    }

                    if (string.IsNullOrEmpty(newReq.WidthUnitOfMeasure) == false)
                    {
                        await vm.SearchWidthUom(new SearchFilterModel { Search = newReq.WidthUnitOfMeasure, Skip = 0, Take = 1 });
                        vm.WidthSelectedUnitOfMeasure = vm.WidthUnitOfMeasuresSets.FirstOrDefault();
                    }

                    if (string.IsNullOrEmpty(newReq.JamUnitOfMeasure) == false)
                    {
                        await vm.SearchJamUom(new SearchFilterModel { Search = newReq.JamUnitOfMeasure, Skip = 0, Take = 1 });
                        vm.JamSelectedUnitOfMeasure = vm.JamUnitOfMeasuresSets.FirstOrDefault();
                    }

                    if (!string.IsNullOrEmpty(newReq.Swing))
                    {
                        // A swing text that does not parse as SwingType leaves the row's default
                        // swing unchanged.
                        if (EnumEx.TryParseEx<SwingType>(newReq.Swing, out var swingType))
                            vm.SelectedSwing = swingType;
                    }

                    list.Add(vm);
                }

                foreach (var item in savedReq.SkippedInputs)
                {
                    var vm = DependencyLocatorBase.Initialize<DoorMeasurementItemViewModel>();
                    vm.ParentViewModel = this;
                    vm.Initialize();

                    // Skipped inputs keep their raw dimensions with no defaulting, and they get no
                    // item set or unit lookup, so they stand out for the user to complete.
                    vm.Tag = item.Tag;
                    vm.Notes = item.Notes;
                    vm.Height = item.Height;
                    vm.Width = item.Width;
                    vm.Jam = item.Jam;

                    if (!string.IsNullOrEmpty(item.Swing))
                    {
                        if (EnumEx.TryParseEx<SwingType>(item.Swing, out var swingType))
                            vm.SelectedSwing = swingType;
                    }

                    list.Add(vm);
                }

                // All imported rows are inserted in one block at the split index. The refresh then
                // clears selection and re-applies the filter to them.
                Items.InsertRange(list, splitIndex);
                await RefreshView();
            }
            finally
            {

                // Runs on every exit, including the early return and any exception, so the loading
                // indicator never stays on.
                Wait(false);
            }
        }
    }
}
