/*
 * Backs a searchable list of bill item rows. BillItemListViewModel keeps the filter inputs
 * (vendor, item, bill and CTL numbers, container, date range), copies them into its BillItemFilter
 * in ApplySearchParams, and turns each returned BillItemListItemDto into a
 * BillItemListItemViewModel taken from the dependency container. Each row holds a weak reference
 * to the list, and the list holds one to its own parent, so a row's selection change can make the
 * grandparent view model re-check its commands. Messenger events for added, edited or deleted
 * bills start a refresh or a new search, and vendor lookup is paged into the Vendors collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.Filter.Bill;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders.Bill;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item;
using OMS.Resources;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Bill.List
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// A selectable row over one BillItemListItemDto; nearly all of its values are read straight
    /// from Model, so they change only when Model is replaced.
    /// </summary>
    public class BillItemListItemViewModel : EditViewModel<BillItemListItemDto>, IBaseListItemModel, ISelectableItemViewModel
    {
        bool _selected;
        readonly ITransactionNavigationHelper _transactionNavigationHelper;
        /// <summary>
        /// Held weakly so a row does not keep its list alive; ParentViewModel returns null once the
        /// list is collected or if it was never set.
        /// </summary>
        WeakReferenceEx<BillItemListViewModel> _parentViewModel;

        #region Commands

        /// <summary>
        /// Opens the bill this row came from, using Model.BillId instead of the row's own Id.
        /// </summary>
        public SimpleAsyncDelegateCommand OpenBillCommand => GetAsyncCommand(() => OpenBillCommand, OpenBill);
        public DelegateCommand OpenCltOrderCommand => GetCommand<DelegateCommand, INameModel>(() => OpenCltOrderCommand, OpenCltOrder);

        #endregion


        public BillItemListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            // Each assignment wraps the value in a new weak reference, replacing the old one.
            set => _parentViewModel = new WeakReferenceEx<BillItemListViewModel>(value);
        }

        #region Model properties

        public long? Id => base.Model.Id;
        /// <summary>
        /// The interface can set Id on the model, while the public Id above is read-only.
        /// </summary>
        long? IIdModel.Id { get => base.Model.Id; set => base.Model.Id = value; }
        public decimal? LandedCostAmount => Model.LandedCostAmount;

        /// <summary>
        /// The amount is passed to RoundHelper as is, null included, and the result follows a
        /// literal dollar sign.
        /// </summary>
        public string LandedCostMessage => $"Applied landed cost: ${RoundHelper.FormatTotalString(LandedCostAmount)}";

        public string BillNumber => Model.BillNumber;
        public DateTime BillDate => Model.BillDate;
        public string VendorName => Model.VendorName;
        public string ItemName => Model.ItemName;
        public string ItemDescription => Model.ItemDescription;
        public decimal ItemCost => Model.ItemCost;
        public decimal ItemAmount => Model.ItemAmount;
        /// <summary>
        /// Unit cost plus landed cost per unit, with a missing landed cost counted as 0: ItemCost
        /// 10 and LandedCostPerQty 1.5 give 11.5, and ItemCost 10 with no landed cost gives 10.
        /// </summary>
        public decimal Total => Model.ItemCost + (Model.LandedCostPerQty ?? 0);
        public decimal Qty => Model.Qty;
        public string Warehouse => Model.Warehouse;
        public string Location => Model.Location;
        public decimal? LandedCostPerQty => Model.LandedCostPerQty;

        public UnitOfMeasureDto UnitOfMeasure => Model.UnitOfMeasure;

        public IList<NameDto> SltOrders => Model.SltOrders;

        public IList<NameDto> ContainerNumbers => Model.ContainerNumbers;

        #endregion

        /// <summary>
        /// Setting selection through this property also asks the grandparent view model to
        /// re-evaluate its commands; setting it through the interface below only stores the value
        /// and raises Selected.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.ParentViewModel?.RaiseCanExecuteChanged(); } }
        bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelection(value); }

        public BillItemListItemViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            Messenger messenger,
            NavigationManager navigationManager,
            ITransactionNavigationHelper transactionNavigationHelper)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        async Task OpenBill() => await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Bill, Model.BillId);

        void OpenCltOrder(INameModel model)
        {
            // Entries without an Id cannot be navigated to, so the click does nothing.
            if (model?.Id == null)
            {
                return;
            }
            // Navigation is started and not awaited, so the command returns before the transaction
            // opens.
            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id.Value).Forget();
        }

        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }
    }

    /// <summary>
    /// Paged list of bill items with its own filter panel, child item search and vendor lookup.
    /// </summary>
    public class BillItemListViewModel : ListViewModel<BillItemListItemDto, BillItemFilter, BillItemListItemViewModel>
    {
        private ObservableRangeCollection<VendorListDto> _vendors;
        string _containerNumber;
        string _billNumber;
        string _ctlNumber;
        string _itemDescription;
        DateRange _billDateRange;
        VendorListDto _selectedVendor;

        readonly VendorService _vendorService;

        WeakReferenceEx<BaseViewModel> _parentViewModel;

        #region Commands

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

        #endregion

        public BaseViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
        }

        /// <summary>
        /// The external lists reach the filter only when they hold at least one entry; empty lists
        /// leave Filter.Statuses and Filter.ItemTypes as they were.
        /// </summary>
        public IList<ItemType> ExternalItemTypes { get; set; }
        public IList<BillType> ExternalStatuses { get; set; }
        public bool ExcludeNotLandedCostItems { get; set; }

        /// <summary>
        /// Has no setter; it is recomputed after each fresh load and reset in ClearFilter, each
        /// time with an explicit change notification.
        /// </summary>
        private bool _selectAll;
        private WarehouseDto _selectedWarehouse;
        public bool SelectAll => _selectAll;
        public SearchItemViewModel SearchItemViewModel { get; }

        #region Filter Properties

        public string BillNumber { get => _billNumber; set => SetProperty(() => BillNumber, ref _billNumber, value); }

        public string CtlNumber { get => _ctlNumber; set => SetProperty(() => CtlNumber, ref _ctlNumber, value); }

        public string ContainerNumber { get => _containerNumber; set => SetProperty(() => ContainerNumber, ref _containerNumber, value); }

        public string ItemDescription { get => _itemDescription; set => SetProperty(() => ItemDescription, ref _itemDescription, value); }

        public DateRange BillDateRange { get => _billDateRange; set => SetProperty(() => BillDateRange, ref _billDateRange, value); }

        public VendorListDto SelectedVendor { get => _selectedVendor; set => SetProperty(() => SelectedVendor, ref _selectedVendor, value); }

        public WarehouseDto SelectedWarehouse => _selectedWarehouse;
        public long? UnitOfMeasureId { get; set; }

        public bool CalculateLandedCostByInStockOnly { get; set; }

        #endregion

        /// <summary>
        /// List of filtered vendors.
        /// </summary>
        public ObservableRangeCollection<VendorListDto> Vendors => _vendors;

        public override string NoItemsMessage => Dictionary.l_billItemsNotFound;

        protected override long Take => 100;

        public BillItemListViewModel(
            BillService billService,
            NavigationManager navigationManager,
            VendorService vendorService,
            Messenger messenger,
            ViewParams viewParams,
            SearchItemViewModel searchItemViewModel)
            : base(viewParams, billService, navigationManager, messenger)
        {
            _vendorService = vendorService;
            SearchItemViewModel = searchItemViewModel;
            // The child item search points back at this list, and the back reference is cleared
            // again in DestroyInternal.
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;
            ExternalItemTypes = new List<ItemType>();
            ExternalStatuses = new List<BillType>();
        }

        /// <summary>
        /// Select is deferred, so every enumeration of the result resolves new row view models.
        /// Initialize is started without waiting, and the parent and Model are assigned right
        /// after.
        /// </summary>
        protected override IEnumerable<BillItemListItemViewModel> MapSearchResultToItems(IEnumerable<BillItemListItemDto> items) =>
            items.Select(x =>
            {
                var model = DependencyLocatorBase.DependencyContainer.Resolve<BillItemListItemViewModel>();
                model.Initialize().Forget();
                model.ParentViewModel = this;
                model.Model = x;

                return model;
            });

        /// <summary>
        /// The base parameters are applied first, then each filter field is overwritten from this
        /// list's inputs, null values included.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            Filter.VendorId = SelectedVendor?.Id;
            Filter.WarehouseId = SelectedWarehouse?.Id;
            Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
            Filter.ItemDescription = ItemDescription;
            Filter.BillNumber = BillNumber;
            Filter.CtlNumber = CtlNumber;
            Filter.ContainerNumber = ContainerNumber;
            Filter.UnitOfMeasureId = UnitOfMeasureId;
            Filter.CalculateLandedCostByInStockOnly = CalculateLandedCostByInStockOnly;
            Filter.ExcludeNotLandedCostItems = ExcludeNotLandedCostItems;

            if (ExternalStatuses?.Count > 0)
                Filter.Statuses = ExternalStatuses;

            if (ExternalItemTypes?.Count > 0)
                Filter.ItemTypes = ExternalItemTypes;

            // A null or empty range clears both bounds, so a range from an earlier search does not
            // linger in the reused filter.
            if (BillDateRange != null && !BillDateRange.IsEmpty)
            {
                Filter.BillDateFrom = BillDateRange.StartDate;
                Filter.BillDateTo = BillDateRange.EndDate;
            }
            else
            {
                Filter.BillDateFrom = Filter.BillDateTo = null;
            }
        }

        /// <summary>
        /// Clears the filter inputs through their properties, so each box shows the cleared value;
        /// the new search follows. Warehouse, unit of measure and the external lists are not reset
        /// here.
        /// </summary>
        protected override async Task ClearFilter()
        {
            SearchItemViewModel.Clear();
            SelectedVendor = null;
            ItemDescription = null;
            BillNumber = null;
            BillDateRange = null;
            CtlNumber = null;
            ContainerNumber = null;
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);
            await Search(true);
        }

        /// <summary>
        /// No columns need loading, so this reports success at once.
        /// </summary>
        protected override Task<bool> InitColumnPicker() => Task.FromResult(true);

        protected override void AttachEvents()
        {
            base.AttachEvents();

            // Added and edited bills share one handler that refreshes the data; a deletion runs a
            // new search instead.
            Messenger.Register<BillModel>(EventMessageTypes.AddNewBill, AddedNewModel, this);
            Messenger.Register<long>(EventMessageTypes.BillDeleted, DeletedBill, this);
            Messenger.Register<BillModel>(EventMessageTypes.BillEdited, AddedNewModel, this);
        }

        protected override void DestroyInternal()
        {
            // Clears the child's back reference before the base teardown runs.
            SearchItemViewModel.ParentViewModel = null;
            base.DestroyInternal();
        }

        protected override async Task ActionAfterLoad(bool concat)
        {
            await base.ActionAfterLoad(concat);
            // Only a fresh load recomputes SelectAll; a load that appends a page leaves it
            // unchanged.
            if (!concat)
            {
                // All returns true on an empty list, so the Count check keeps SelectAll false when
                // no rows came back; with three rows, two of them selected, it is false as well.
                _selectAll = Items.All(x => x.Selected) && Items.Count > 0;
                RaisePropertyChanged(() => SelectAll);
            }

            // Runs after every load, appended or not, so the parent can re-check commands that
            // depend on the rows.
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var result = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

            // The first page replaces the collection with a new instance and raises its change;
            // later pages append to it.
            if (filter.Skip == 0)
            {
                _vendors = new ObservableRangeCollection<VendorListDto>(result);
                RaisePropertyChanged(() => Vendors);
            }
            else
                Vendors.AddRange(result);

            // True when this page returned at least one vendor.
            return result.Any();
        }

        /// <summary>
        /// The bill passed in is not used; any add or edit reloads the data, and the reload is not
        /// awaited.
        /// </summary>
        void AddedNewModel(BillModel model) => RefreshData().Forget();
        void DeletedBill(long id) => Search().Forget();
    }
}
