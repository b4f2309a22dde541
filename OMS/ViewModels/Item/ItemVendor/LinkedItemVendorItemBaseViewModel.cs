/*
 * Backs one editable vendor row: a vendor picked from a paged, searchable list, plus an optional
 * vendor item group. Each pick is written into the row's model and the vendor change is announced
 * through SelectedVendorChanged. The row reads the vendor ids already chosen through its parent so
 * that searches leave them out, and the parent listens to the event to compute warnings.
 * Initialization creates empty lists and reloads any vendor and group already stored on the model.
 * Either entry can also be created in place, and the new entry is inserted first and selected.
 */
using OMS.Attributes;
using OMS.Core.Base.Events;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.VendorItems;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using OMS.Models.Shared.Base.Filter;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Item.ItemVendor
{
    public class LinkedItemVendorItemBaseViewModel<T> : EditViewModel<T> where T : LinkedItemVendorModelBase
    {
        #region Fields
        private readonly NavigationExplorer _navigationExplorer;
        private readonly VendorService _vendorService;
        private readonly VendorItemGroupService _vendorItemGroupService;
        private bool _selected;
        private int _unassignedItemsCount;
        private VendorListDto _selectedVendor;
        private OMS.Utils.ObservableRangeCollection<VendorListDto> _vendors;
        private VendorItemGroupModel _selectedVendorItemGroup;
        private OMS.Utils.ObservableRangeCollection<VendorItemGroupModel> _vendorItemGroups;
        /// <summary>
        /// Held weakly, so ParentViewModel returns null if it was never set or the parent has been
        /// collected.
        /// </summary>
        private WeakReferenceEx<ILinkedItemVendorViewModel> _parentViewModel;
        private bool _isEmptyItem;
        #endregion

        /// <summary>
        /// Raised on every assignment to SelectedVendor, including null and repeats of the same
        /// vendor, because the setter does not check whether the value changed.
        /// </summary>
        public event EventHandler<GenericEventArgs<VendorListDto>> SelectedVendorChanged;
        #region Constructors
        public LinkedItemVendorItemBaseViewModel(IValidationManager validationManager, ViewParams viewParams, VendorService vendorService, NavigationExplorer navigationExplorer,
            NavigationManager navigationManager, OMS.Utils.Helpers.Messenger.Messenger messenger, VendorItemGroupService vendorItemGroupService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _vendorService = vendorService;
            _vendorItemGroupService = vendorItemGroupService;
            _navigationExplorer = navigationExplorer;
        }
        #endregion

        #region Commands 

        public DelegateCommand AddNewVendorCommand
        {
            get => GetCommand<string>(() => AddNewVendorCommand, AddNewVendor);
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand
        {
            get => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);
        }

        public DelegateCommand AddNewVendorItemGroupCommand
        {
            get => GetCommand<string>(() => AddNewVendorItemGroupCommand, AddNewVendorItemGroup);
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorItemGroupsByNameCommand
        {
            get => GetAsyncCommand(() => SearchVendorItemGroupsByNameCommand, SearchVendorItemGroupsByName);
        }

        #endregion

        #region Properties
        public ILinkedItemVendorViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ILinkedItemVendorViewModel>(value);
        }

        public bool IsEmptyItem
        {
            get => _isEmptyItem;
            set => SetProperty(() => IsEmptyItem, ref _isEmptyItem, value);
        }

        public bool Selected
        {
            get => _selected;
            set => SetProperty(() => Selected, ref _selected, value);
        }

        /// <summary>
        /// The validation rule is tied to the LinkedItemsVendorsViewModel type and to
        /// ParentViewModel; that panel's CanSave and its model building both depend on every row
        /// having a vendor.
        /// </summary>
        [RequiredIfPropertyTypeRule(Type = typeof(LinkedItemsVendorsViewModel), OppositeProperty = nameof(ParentViewModel))]
        public VendorListDto SelectedVendor
        {
            get => _selectedVendor;
            set
            {
                SetProperty(() => SelectedVendor, ref _selectedVendor, value);
                // Clearing the selection writes 0, the same value that InitializeInternal treats
                // as "no stored vendor".
                Model.VendorId = value?.Id ?? 0;
                // Runs after the model update, so event handlers already see the new VendorId.
                OnSelectedVendorChanged(value);
            }
        }

        public OMS.Utils.ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set => SetProperty(() => Vendors, ref _vendors, value);
        }

        public string ManufacturingSku
        {
            get => Model.ManufacturingSku;
        }

        public VendorItemGroupModel SelectedVendorItemGroup
        {
            get => _selectedVendorItemGroup;
            set
            {
                // Unlike SelectedVendor, this setter raises PropertyChanged unconditionally and
                // fires no event.
                _selectedVendorItemGroup = value;
                // The pick is saved with the vendor row.
                Model.VendorItemGroupId = value?.Id;
                RaisePropertyChanged(() => SelectedVendorItemGroup);
            }
        }

        public OMS.Utils.ObservableRangeCollection<VendorItemGroupModel> VendorItemGroups
        {
            get => _vendorItemGroups;
            set { _vendorItemGroups = value; RaisePropertyChanged(() => VendorItemGroups); }
        }

        public bool RequestedToBeUnassigned
        {
            get => Model.RequestedToBeUnassigned;
        }

        /// <summary>
        /// Set by the parent panel when a vendor is picked, to the number of panel items that
        /// vendor is unassigned from; this row never computes it.
        /// </summary>
        public int UnassignedItemsCount
        {
            get => _unassignedItemsCount;
            set => _unassignedItemsCount = value;
        }

        public string WarningMessage
        {
            get
            {
                string vendorName = SelectedVendor?.Name;
                // A count of exactly 1 picks the singular pattern and any other count, including
                // 0, picks the plural one. Both receive the vendor name and the count as
                // arguments.
                var format = UnassignedItemsCount == 1 ? OMS.Resources.Dictionary.l_VendorDisconnectedItemPattern : OMS.Resources.Dictionary.l_VendorDisconnectedItemsPattern;
                return string.Format(format, vendorName, UnassignedItemsCount);
            }
        }
        #endregion

        #region Methods
        public bool IsFilled()
        {
            return SelectedVendor != null;
        }

        protected virtual void UpdateLastCost()
        {
          
        }

        protected async override Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            Vendors = new OMS.Utils.ObservableRangeCollection<VendorListDto>();
            VendorItemGroups = new OMS.Utils.ObservableRangeCollection<VendorItemGroupModel>();
            // Reloads only when the row already exists or its model names a vendor. A fresh row
            // with VendorId 0 keeps empty lists and no selection.
            if (Id != null || Model.VendorId != 0)
            {
                Wait(true);
                // Goes through the property setter, so loading also rewrites Model.VendorId and
                // raises SelectedVendorChanged.
                SelectedVendor = await _vendorService.LoadById(Model.VendorId);
                if (Model.VendorItemGroupId.HasValue)
                {
                    var vendorItemGroup = await _vendorItemGroupService.Get(Model.VendorItemGroupId.Value);
                    SelectedVendorItemGroup = vendorItemGroup;
                }

                Wait(false);
            }

            return true;
        }

        private void AddNewVendorItemGroup(string vendorItemGroupName)
        {
            Wait(true);
            // Sets the Id entry to null and passes the typed text before the dialog opens, so the
            // dialog receives the search text in AddNewSearch rather than an existing group id.
            ViewParams["Id"] = null;
            ViewParams["AddNewSearch"] = vendorItemGroupName;
            var outputVendorItemGroup = _navigationExplorer.ShowVendorItemGroupEditDialog().GetOutputResult<VendorItemGroupModel>();
            if (outputVendorItemGroup != null)
            {
                var vendorItemGroup = outputVendorItemGroup;
                // Inserted at index 0 so the new group appears first in the list, then selected,
                // which also stores its id on the model.
                VendorItemGroups.Insert(0, vendorItemGroup);
                SelectedVendorItemGroup = vendorItemGroup;
            }

            Wait(false);
        }

        private async void AddNewVendor(string vendorName)
        {
            // Declared async void, so failures are not observed by the command. A null result
            // leaves the list and selection unchanged.
            var outputVendor = await OMS.ViewModels.Dictionary.SalesRepresentative.VendorHelper.CreateNewVendor(vendorName);
            if (outputVendor != null)
            {
                var vendorNameModel = new VendorListDto() { Id = outputVendor.Id, Name = outputVendor.Name };
                Vendors.Insert(0, vendorNameModel);
                // Selecting through the property stores the new id on the model and raises
                // SelectedVendorChanged, the same as a pick from the list.
                SelectedVendor = vendorNameModel;
            }
        }

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // Requires ParentViewModel to be alive. Vendors already chosen in any row, this one
            // included, are excluded, and only active vendors are requested.
            var ids = ParentViewModel.SelectedVendorIds
                .Where(x => x.HasValue)
                .Select(x => x.Value).ToList();
            var result = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.Active, ids));
            // Skip 0 marks a new search and replaces the list; any later page is appended. For
            // example, with Take 20 the second page arrives with Skip 20 and extends the first.
            if (filter.Skip == 0)
            {
                Vendors = new OMS.Utils.ObservableRangeCollection<VendorListDto>(result);
            }
            else
            {
                Vendors.AddRange(result);
            }

            // Reports whether this page returned anything; an empty page yields false.
            return result.Any();
        }

        private async Task<bool> SearchVendorItemGroupsByName(SearchFilterModel filter)
        {
            // The search text, Skip and Take are sent, so each page request asks for the next results.
            var releatedSearch = new SearchFilterModel { Search = filter.Search, Skip = filter.Skip, Take = filter.Take };
            var result = await _vendorItemGroupService.Search(releatedSearch);
            if (filter.Skip == 0)
            {
                VendorItemGroups = new OMS.Utils.ObservableRangeCollection<VendorItemGroupModel>(result);
            }
            else
            {
                VendorItemGroups.AddRange(result);
            }

            return result.Any();
        }

        private void OnSelectedVendorChanged(VendorListDto vendorListModel)
        {
            SelectedVendorChanged?.Invoke(this, new GenericEventArgs<VendorListDto>(vendorListModel));
        }
        #endregion
    }
}
