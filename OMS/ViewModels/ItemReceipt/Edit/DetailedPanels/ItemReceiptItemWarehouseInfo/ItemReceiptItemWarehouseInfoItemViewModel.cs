/*
 * One location row of a receipt line: an inventory location picked from a paged search and a
 * quantity. Choosing a location makes the quantity required, and entering a quantity makes the
 * location required. The quantity rules depend on the group: in a sale-order group it must be
 * above zero, and in the default group those checks are off. Each change to Qty makes the group
 * re-check its sum and makes the panel recompute the default row. FillQty sets the quantity to
 * what the group's sale order still leaves.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Managers.InventoryLocations;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.ItemReceipt.Edit.DetailedPanels.ItemReceiptItemWarehouseInfo
{
    public class ItemReceiptItemWarehouseInfoItemViewModel : ValidationViewModel
    {
        #region Fields
        
        private readonly InventoryLocationsManager _inventoryLocationsManager;
        private WeakReferenceEx<ItemReceiptItemWarehouseInfoDetailedPanelViewModel> _parentViewModel;
        private WeakReferenceEx<ItemReceiptItemWarehouseInfoGroupItemViewModel> _parentGroup;
        private ObservableCollection<Models.Shared.InventoryLocation.InventoryLocationDto> _locations;

        /// <summary>
        /// Starts true, so the sum rule passes until the group reports otherwise.
        /// </summary>
        private bool _qtyValid = true;

        #endregion

        #region Constructors

        public ItemReceiptItemWarehouseInfoItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger,
            ViewParams viewParams, InventoryLocationsManager inventoryLocationsManager) : base(validationManager, navigationManager, messenger, viewParams)
        {
            _inventoryLocationsManager = inventoryLocationsManager;
        }

        #endregion

        #region Commands

        /// <summary>
        /// The search is scoped by the receipt line's item, its unit of measure and the warehouse
        /// of the line's parent. It returns false without searching when there is no parent line.
        /// </summary>
        private async Task<bool> SearchInventoryLocations(SearchFilterModel filter)
        {
            if (ParentViewModel?.Item == null)
            {
                return false;
            }

            var items = await _inventoryLocationsManager.SearchForReceive(filter, ParentViewModel.Item.SelectedItem?.Id, ParentViewModel.Item.SelectedUnitOfMeasure?.Id,
                ParentViewModel.Item.ParentViewModel.Warehouse?.Id);
            // Skip 0 marks the first page, which replaces the list, while later pages append to
            // it.
            if (filter.Skip == 0)
            {
                Locations = new Utils.ObservableRangeCollection<Models.Shared.InventoryLocation.InventoryLocationDto>(items);
            }
            else
            {
                Locations.AddRange(items);
            }

            // Reports whether this page brought any locations.
            return items.Any();
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchInventoryLocationsCommand =>
            GetAsyncCommand(() => SearchInventoryLocationsCommand, SearchInventoryLocations);

        /// <summary>
        /// Does nothing once the group is gone.
        /// </summary>
        public DelegateCommand RemoveCommand => GetCommand(() => RemoveCommand, () => ParentGroup?.RemoveItem(this));

        public DelegateCommand FillQtyCommand => GetCommand(() => FillQtyCommand, FillQty);
        
        #endregion Commands

        #region Properties

        public Models.Shared.ItemReceipt.ItemReceiptItemLocationInfoModel Model { get; set; }
        
        public ItemReceiptItemWarehouseInfoDetailedPanelViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ItemReceiptItemWarehouseInfoDetailedPanelViewModel>(value);
        }

        public ItemReceiptItemWarehouseInfoGroupItemViewModel ParentGroup
        {
            get => _parentGroup?.Target;
            set => _parentGroup = new WeakReferenceEx<ItemReceiptItemWarehouseInfoGroupItemViewModel>(value);
        }

        /// <summary>
        /// Qty is revalidated only on an actual change, so repeated group checks with the same
        /// result cost nothing.
        /// </summary>
        public bool QtyValid
        {
            get { return _qtyValid; }
            set
            {
                if (_qtyValid != value)
                {
                    _qtyValid = value;
                    Validate(() => Qty);
                }
            }
        }
        
        /// <summary>
        /// True only in the default group, where it disables the not-negative and minimum-value
        /// rules. This lets the default row hold any remainder from UpdateDefaultQty, even a
        /// negative one.
        /// </summary>
        public bool QtyCanBeZero => ParentGroup?.SaleOrder == null;
        
        public bool QtyRequired => SelectedLocation != null;
        
        /// <summary>
        /// The action rule reads QtyValid, which the group sets from its sum check.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(QtyRequired))]
        [NotNegativeRule(IsDisableValidationProperty = nameof(QtyCanBeZero))]
        [NumericMinValueRule(MinValue = 0, IsDisableValidationProperty = nameof(QtyCanBeZero), ErrorMessage = "Value should be more than 0.")]
        [ActionRule(Action = nameof(ValidateQty), ErrorMessage = "Sum of Qty should be less or equal to the Sale Order Qty")]
        public decimal? Qty
        {
            get => Model.Qty;
            set
            {
                // A typed or filled qty checks its group's sum and moves the remainder to the default row.
                if (SetProperty(() => Qty, () => Model.Qty, Model, value))
                {
                    ParentGroup?.ValidateQty();
                    // When this call sets the default row's Qty, that row's setter calls back here
                    // with itself, and UpdateDefaultQty skips it, so the chain stops after one
                    // step.
                    ParentViewModel?.UpdateDefaultQty(this);
                }
            }
        }
        
        /// <summary>
        /// Together with QtyRequired, this makes a location and a quantity required as a pair, with
        /// neither entered alone.
        /// </summary>
        public bool LocationRequired => Qty != null;
        
        [RequiredRule(IsEnableValidationProperty = nameof(LocationRequired))]
        public Models.Shared.InventoryLocation.InventoryLocationDto SelectedLocation { get => Model.InventoryLocation; set => SetProperty(() => SelectedLocation, () => Model.InventoryLocation, Model, value); }

        public ObservableCollection<Models.Shared.InventoryLocation.InventoryLocationDto> Locations
        {
            get => _locations;
            private set
            {
                _locations = value;
                RaisePropertyChanged(() => Locations);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Used by the action rule on Qty, found by name.
        /// </summary>
        private bool ValidateQty()
        {
            return QtyValid;
        }

        private void FillQty()
        {
            // A negative amount is not filled. Example: in the default group the available amount
            // is 0 minus the other rows, so Qty is filled with 0 only when the other rows sum to
            // 0.
            decimal qty = ParentGroup.GetAvailableQty(this);
            if (qty >= 0)
            {
                Qty = qty;
            }
        }

        #endregion
    }
}
