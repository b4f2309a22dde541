/*
 * Backs one editable row of a vendor's linked-item list. The row edits a LinkedItemVendorModel
 * through its properties, and most setters write into Model and then report the row to the parent
 * list view model as edited or new. The parent is held through a weak reference and reached in
 * turn for the vendor Id, the ids still unassigned and the sibling rows that duplicate checks
 * compare against. Map must run before the Model-backed setters are used. It sets Model before the
 * selection so that loading does not count as an edit. Search commands page their results into
 * Items and VendorItemGroups, and the add commands open edit dialogs and take over their results.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Events;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.VendorItems;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Item;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Remote.Services.Item;

namespace OMS.ViewModels.Vendor
{
    /// <summary>
    /// Each row is both the list item the parent shows and the editor for its own Model, and is
    /// selectable so the parent can act on checked rows.
    /// </summary>
    public class LinkedVendorItemViewModel : EditViewModel<LinkedItemVendorModel>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly VendorItemGroupService _vendorItemGroupService;
        private readonly VendorItemsService _vendorItemsService;
        private readonly ItemService _itemService;
        private bool _isEmptyItem;
        private bool _selected;
        /// <summary>
        /// Kept weak so a row does not hold its parent alive. Every use through ParentViewModel
        /// goes via the getter, which can yield null.
        /// </summary>
        private WeakReferenceEx<LinkedVendorItemsViewModel> _parentViewModel;
        private string _newItemName;
        private LinkedItemVendorModel _selectedLinkedItemVendorModel;
        private ObservableRangeCollection<LinkedItemVendorModel> _items;
        private VendorItemGroupModel _selectedVendorItemGroup;
        private ObservableRangeCollection<VendorItemGroupModel> _vendorItemGroups;

        public LinkedVendorItemViewModel(IValidationManager validationManager, ViewParams viewParams, Messenger messenger,
            VendorItemsService vendorItemsService, NavigationManager navigationManager, ItemService itemService, NavigationExplorer navigationExplorer,
            VendorItemGroupService vendorItemGroupService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _vendorItemsService = vendorItemsService;
            _itemService = itemService;
            _navigationExplorer = navigationExplorer;
            _vendorItemGroupService = vendorItemGroupService;
        }

        public DelegateCommand AddNewVendorItemGroupCommand
        {
            // The command parameter is the text typed in the group picker, passed on as the new
            // group's search name.
            get { return GetCommand<DelegateCommand, string>(() => AddNewVendorItemGroupCommand, AddNewVendorItemGroup); }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorItemGroupsByNameCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorItemGroupsByNameCommand, SearchVendorItemGroupsByName); }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand, SearchItemsByName); }
        }

        public AsyncDelegateCommand<string> AddNewItemCommand
        {
            get { return GetAsyncCommand<AsyncDelegateCommand<string>, string>(() => AddNewItemCommand, AddNewItem); }
        }

        /// <summary>
        /// Reads and writes the selected model's Id, not Model's. After Map the two are the same
        /// object. With no selection the getter returns null and the setter does nothing.
        /// </summary>
        public long? Id
        {
            get
            {
                return SelectedLinkedItemVendorModel?.Id;
            }
            set
            {
                if (SelectedLinkedItemVendorModel != null)
                    SelectedLinkedItemVendorModel.Id = value;
            }
        }

        public bool IsEmptyItem
        {
            get
            {
                return _isEmptyItem;
            }
            set
            {
                _isEmptyItem = value;
                RaisePropertyChanged(() => IsEmptyItem);
            }
        }

        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
                RaisePropertyChanged(() => Selected);
                // Checking or unchecking a row can change whether the parent's commands may run,
                // so the parent re-queries them.
                ParentViewModel?.RaiseCanExecuteChanged();
            }
        }

        public string Description
        {
            get
            {
                return Model?.ItemDescription;
            }
            set
            {
                // Writes straight into Model, so Map must have supplied one before this setter is
                // used.
                Model.ItemDescription = value;
                RaisePropertyChanged(() => Description);
                // Lets the parent track this row among its edited or new rows, so the change is
                // picked up on save.
                ParentViewModel?.AddOrRemoveEditedOrNewItem(this);
            }
        }

        public string CustomDescription
        {
            get
            {
                return Model.CustomDescription;
            }
        }

        public ObservableCollection<OrderNoteModel> Notes
        {
            get
            {
                return Model.Notes;
            }
            set
            {
                Model.Notes = value;
                RaisePropertyChanged(() => Notes);
                ParentViewModel?.AddOrRemoveEditedOrNewItem(this);
            }
        }

        public LinkedVendorItemsViewModel ParentViewModel
        {
            get
            {
                // Null both before a parent is assigned and after the parent has been collected.
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<LinkedVendorItemsViewModel>(value);
            }
        }

        public string TaxCode
        {
            get
            {
                return Model?.TaxCode;
            }
            set
            {
                Model.TaxCode = value;
                RaisePropertyChanged(() => TaxCode);
                ParentViewModel?.AddOrRemoveEditedOrNewItem(this);
            }
        }

        public long? ItemId
        {
            get
            {
                return Model?.ItemId;
            }
        }

        /// <summary>
        /// The required check runs first. The action rule then calls
        /// ValidateSelectedLinkedItemVendorModel by name, and because ValidateNullValue is true it
        /// also runs when nothing is selected. Both rules report under the "Items Tab" group.
        /// </summary>
        [RequiredRule(Order = 0, RuleGroup = "Items Tab")]
        [ActionRule(Order = 1, Action = "ValidateSelectedLinkedItemVendorModel", ErrorMessageCode = "v_ItemAlreadyUsed", ValidateNullValue = true, RuleGroup = "Items Tab")]
        public LinkedItemVendorModel SelectedLinkedItemVendorModel
        {
            get
            {
                return _selectedLinkedItemVendorModel;
            }
            set
            {
                // A pick on a row (not the row's own model, as Map hands it) links that item and is sent with the save.
                if (SetProperty(() => SelectedLinkedItemVendorModel, ref _selectedLinkedItemVendorModel, value) && Model != value)
                {
                    // Clearing the selection leaves Model.ItemId unchanged, but the parent is
                    // still told about the row.
                    if (value != null)
                    {
                        Model.ItemId = value.ItemId;
                    }

                    ParentViewModel?.AddOrRemoveEditedOrNewItem(this);
                }
            }
        }

        public VendorItemGroupModel SelectedVendorItemGroup
        {
            get
            {
                return _selectedVendorItemGroup;
            }
            set
            {
                _selectedVendorItemGroup = value;
                RaisePropertyChanged(() => SelectedVendorItemGroup);
                // Writes and notifies only on a real change. Map loads a group whose Id already
                // equals Model.VendorItemGroupId (say 5 and 5), so the row is not marked edited.
                // Choosing group 7 writes 7 and notifies.
                if (Model != null && Model.VendorItemGroupId != value?.Id)
                {
                    Model.VendorItemGroupId = value?.Id;
                    ParentViewModel?.AddOrRemoveEditedOrNewItem(this);
                }
            }
        }

        public ObservableRangeCollection<VendorItemGroupModel> VendorItemGroups
        {
            get
            {
                return _vendorItemGroups;
            }
            set
            {
                _vendorItemGroups = value;
                RaisePropertyChanged(() => VendorItemGroups);
            }
        }

        public string ManufacturingSku
        {
            get
            {
                return Model.ManufacturingSku;
            }
            set
            {
                Model.ManufacturingSku = value;
                RaisePropertyChanged(() => ManufacturingSku);
                ParentViewModel?.AddOrRemoveEditedOrNewItem(this);
            }
        }

        public decimal? ListCost
        {
            get
            {
                return Model.ListCost;
            }
            set
            {
                Model.ListCost = value;
                RaisePropertyChanged(() => ListCost);
                ParentViewModel?.AddOrRemoveEditedOrNewItem(this);
            }
        }

        public decimal? Discount
        {
            get
            {
                return Model.Discount;
            }
            set
            {
                Model.Discount = value;
                RaisePropertyChanged(() => Discount);
                ParentViewModel?.AddOrRemoveEditedOrNewItem(this);
            }
        }

        public ObservableRangeCollection<LinkedItemVendorModel> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        public string NewItemName
        {
            get
            {
                return _newItemName;
            }
            set
            {
                _newItemName = value;
                RaisePropertyChanged(() => NewItemName);
            }
        }
        
        /// <summary>
        /// Validation starts disabled and is then set to the default mode. The row is also flagged
        /// as not the empty placeholder.
        /// </summary>
        public void InitValidation()
        {
            InitValidationManager(false);
            ValidationManager.Enabled = DefaultValidationMode;
            IsEmptyItem = false;
        }

        /// <summary>
        /// Model is set before the selection on purpose. The selection setter compares its value
        /// with Model, and here they are equal, so ItemId is not rewritten and the parent is not
        /// told of an edit. Notes is raised by hand because replacing Model changes what it
        /// returns.
        /// </summary>
        public virtual async Task Map(LinkedItemVendorModel model)
        {
            Model = model;
            SelectedLinkedItemVendorModel = model;
            RaisePropertyChanged(() => Notes, fireOnChanging: false);

            if (Model.VendorItemGroupId != null)
            {
                // The group is fetched by Id so the picker shows the full group, not just the
                // stored key.
                VendorItemGroupModel vendorItemGroup = await _vendorItemGroupService.Get(Model.VendorItemGroupId.Value);
                SelectedVendorItemGroup = vendorItemGroup;
            }
        }

        protected override void AttachEvents()
        {
            // Group error-state changes are forwarded to the top-level view model by
            // GroupValidationStateChanged.
            ValidationManager?.GroupHasErrorsStateChanged.Add(GroupValidationStateChanged);
        }

        protected override void DestroyInternal()
        {
            // Unsubscribes before base teardown so the validation manager keeps no handler
            // pointing at a destroyed row.
            ValidationManager?.GroupHasErrorsStateChanged.Remove(GroupValidationStateChanged);
            base.DestroyInternal();
        }

        private async Task<bool> SearchItemsByName(SearchFilterModel filter)
        {
            // The vendor Id comes from the parent's own parent, the vendor being edited, so both
            // parent links must be set before searching.
            VendorItemFilterModel searchFilter = new VendorItemFilterModel
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take,
                VendorId = ParentViewModel.ParentViewModel.Id
            };

            var items = await _vendorItemsService.SearchLinkedVendorItemsAsync(searchFilter);

            // Items without an Id, not yet linked to this vendor, are kept. Items with an Id are
            // kept only if the parent reports them unassigned, which keeps rows already used
            // elsewhere in the list out of the picker.
            var filteredItems = items.Where(c => !c.Id.HasValue || ParentViewModel.GetUnassignedIds().Contains(c.Id));

            // A Skip of 0 starts a new search and replaces the list. Any other Skip is a further
            // page appended to it.
            if (filter.Skip == 0)
            {
                Items = new ObservableRangeCollection<LinkedItemVendorModel>(filteredItems);
            }
            else
            {
                Items.AddRange(filteredItems);
            }

            // Tested on the unfiltered results, so paging goes on even when a whole page was
            // filtered out. For example, 20 results that are all assigned add nothing but still
            // return true.
            return items.Any();
        }
        private bool ValidateSelectedLinkedItemVendorModel()
        {
            // Rows with no selection, or whose selected model already has an Id, always pass.
            if (SelectedLinkedItemVendorModel != null)
            {
                if (SelectedLinkedItemVendorModel.Id == null)
                {
                    // A row with no Id fails when any other row in the parent list, with a
                    // selection, has the same ItemId. The check compares the selected models' ItemIds.
                    return ParentViewModel.Items.Where(x => x.SelectedLinkedItemVendorModel != null).Any(x => x.SelectedLinkedItemVendorModel.ItemId == SelectedLinkedItemVendorModel.ItemId && x != this) == false;
                }
            }
            return true;
        }

        /// <summary>
        /// Commands are re-queried before loading, and all bindings are refreshed once the internal
        /// initialization has finished.
        /// </summary>
        public override async Task Initialize()
        {
            RaiseCanExecuteChanged();
            await InitializeInternal();
            RaisePropertiesChanged();
        }

        private async Task<bool> AddNewItem(string value)
        {

            // These view parameters are written before the dialog opens. Id is cleared and the
            // typed text is passed as AddNewSearch.
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = value;

            // The dialog call blocks until it closes. A null result means no item came back, and
            // the command returns false.
            ItemDto itemDto = _navigationExplorer.ShowItemEditDialog().GetOutputResult<ItemDto>();
            if (itemDto != null)
            {
                // Loads how the new item links to this vendor, using the new item's Id and the
                // vendor Id from the grandparent.
                LinkedItemVendorModel linkedItemVendorModel = await _vendorItemsService.LoadLinkedVendorItem(itemDto.Id.Value, ParentViewModel.ParentViewModel.Id);
                // This object differs from Model, so the setter copies its ItemId into Model and
                // reports the row to the parent.
                SelectedLinkedItemVendorModel = linkedItemVendorModel;

                if (SelectedLinkedItemVendorModel.VendorItemGroupId != null)
                {
                    Domain.Models.VendorItems.VendorItemGroupModel vendorItemGroupModel = await _vendorItemGroupService.Get(SelectedLinkedItemVendorModel.VendorItemGroupId.Value);
                    SelectedVendorItemGroup = vendorItemGroupModel;
                }

                // ListCost, Discount and ManufacturingSku are filled only where the row is still
                // empty, so values already entered are kept. A row ListCost of 10 stays 10 even if
                // the loaded item has 12. A null row ListCost takes the 12.
                if (this.ListCost == null)
                {
                    if (SelectedLinkedItemVendorModel.ListCost != null)
                    {
                        this.ListCost = SelectedLinkedItemVendorModel.ListCost;
                    }
                }

                if (this.Discount == null)
                {
                    if (SelectedLinkedItemVendorModel.Discount != null)
                    {
                        this.Discount = SelectedLinkedItemVendorModel.Discount;
                    }
                }

                if (string.IsNullOrEmpty(this.ManufacturingSku))
                {
                    if (string.IsNullOrEmpty(SelectedLinkedItemVendorModel.ManufacturingSku) == false)
                    {
                        this.ManufacturingSku = SelectedLinkedItemVendorModel.ManufacturingSku;
                    }
                }

                return true;
            }
            return false;
        }

        private void AddNewVendorItemGroup(string vendorItemGroupName)
        {
            // The busy state is set around the blocking dialog and cleared afterwards whatever the
            // dialog returns.
            this.Wait(true);
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = vendorItemGroupName;

            var vendorGroupModel = _navigationExplorer.ShowVendorItemGroupEditDialog().GetOutputResult<VendorItemGroupModel>();
            if (vendorGroupModel != null)
            {
                VendorItemGroupModel vendorItemGroup = vendorGroupModel;
                // The new group is put at the top of the picker list and selected. Through the
                // SelectedVendorItemGroup setter this writes its Id into Model when it differs.
                VendorItemGroups.Insert(0, vendorItemGroup);
                SelectedVendorItemGroup = vendorItemGroup;

            }
            this.Wait(false);
        }

        /// <summary>
        /// Returns whether the page had any groups, so the caller can stop asking for more pages.
        /// </summary>
        private async Task<bool> SearchVendorItemGroupsByName(SearchFilterModel filter)
        {
            // The search text, Skip and Take are passed on, so each page request asks for the next
            // results.
            SearchFilterModel searchFilterModel = new SearchFilterModel()
            {
                Search = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            };

            IList<VendorItemGroupModel> itemGroupModel = await _vendorItemGroupService.Search(searchFilterModel);

            // A nonzero Skip appends the next page to the existing list.
            if (filter.Skip == 0)
            {
                VendorItemGroups = new ObservableRangeCollection<VendorItemGroupModel>(itemGroupModel);
            }
            else
            {
                VendorItemGroups.AddRange(itemGroupModel);
            }

            return itemGroupModel.Any();
        }

        private void GroupValidationStateChanged(object sender, GenericEventArgs<KeyValuePair<string, bool>> e)
        {
            // Passed two levels up so the vendor-level view model can show the error state of the
            // whole tab. It is dropped if either parent is gone.
            ParentViewModel?.ParentViewModel?.GroupValidationStateChanged(sender, e);
        }

        public DelegateCommand ViewItemPriceHistoryCommand
        {
            // Allowed only once the row has an ItemId, so history is never requested for a row
            // with no item.
            get { return GetCommand(() => ViewItemPriceHistoryCommand, ViewItemPriceHistory, CanViewItemPriceHistory); }
        }

        private void ViewItemPriceHistory()
        {
            // The parent opens the history view, and this row supplies only its ItemId.
            ParentViewModel.ViewItemPriceHistory(ItemId);
        }

        private bool CanViewItemPriceHistory()
        {
            return ItemId.HasValue;
        }
    }
}
