/*
 * Backs one bill-of-material line in the reserve-inventory panel, showing stock against required
 * quantity and letting the user enter an inventory adjustment. Availability figures are computed
 * on read from the Model's Qty, InStock and AllocatedQty. The adjustment fields carry validation
 * attributes, and the location rule calls ValidateLocation, so a location is required only when a
 * non-zero adjustment is entered. Locations for that choice come from a paged search whose first
 * page replaces the list and whose later pages append to it. Selection and linked-document
 * navigation work as they do for the pick-info rows.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Schedule.Common;
using OMS.Models.Shared.InventoryLocation;
using OMS.Remote.Services;
using OMS.Schedule.Common.ViewModels.Interfaces;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Filter.InventoryLocation;

namespace OMS.Schedule.Common.ViewModels.ScheduleDetailsPanel.ReserveInventory
{
    public class ScheduleItemBillOfMaterialInfoViewModel : EditViewModel<ScheduleItemBillOfMaterialInfoDto>, IBaseSelectableListItemModel
    {
        readonly ITransactionNavigationHelper _transactionNavigationHelper;
        /// <summary>
        /// Source of the receive locations offered for the adjustment.
        /// </summary>
        readonly InventoryLocationService _inventoryLocationService;
        bool _selected;

        /// <summary>
        /// Created by the first search page, then reused and appended to by later pages.
        /// </summary>
        private ObservableRangeCollection<InventoryLocationDto> _locations;
        WeakReferenceEx<ISelectableListViewModel> _parentViewModel;

        public ScheduleItemBillOfMaterialInfoViewModel(IValidationManager validationManager, 
            ViewParams viewParams, 
            NavigationManager navigationManager, 
            Messenger messenger, 
            ITransactionNavigationHelper transactionNavigationHelper,
            InventoryLocationService inventoryLocationService) 
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
            _inventoryLocationService = inventoryLocationService;
        }

        public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);
        public AsyncDelegateCommand<SearchFilterModel> SearchLocationsByNameCommand => GetAsyncCommand(() => SearchLocationsByNameCommand, SearchLocationsByName);

        public ISelectableListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ISelectableListViewModel>(value);
        }

        /// <summary>
        /// True only for inventory or assembly item types.
        /// </summary>
        public bool CanAdjustment => Model.ItemType.IsInventoryOrAssembly();

        //Selectable View Model
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }
        public void SetSelection(bool isSelected)
        {
            _selected = isSelected;
            RaisePropertyChanged(() => Selected);
        }

        public string ItemName => Model.ItemName;
        public string ItemDescription => Model.ItemDescription;
        public decimal Qty => Model.Qty;
        public string UnitOfMeasure => Model.UnitOfMeasure;
        public InventoryAvailabilityType InventoryAvailability
        {
            get => Model.InventoryAvailability;
            set => SetProperty(() => InventoryAvailability, () => Model.InventoryAvailability, Model, value);
        }
        public IList<NameDto> Customers => Model.Customers;
        public IList<NameDto> Orders => Model.Orders;
        /// <summary>
        /// Qty 10, InStock 6, AllocatedQty 3 gives 9 against 10, so false.
        /// </summary>
        public bool QtyAvailable => Model.InStock + Model.AllocatedQty >= Model.Qty;
        public decimal InStock => Model.InStock + Model.AllocatedQty;
        /// <summary>
        /// The shortfall, clamped at zero: with the numbers above it is 10 - 6 - 3 = 1; when stock
        /// plus allocation exceeds Qty it is 0, never negative.
        /// </summary>
        public decimal NonAvailableQty => Model.Qty - Model.InStock - Model.AllocatedQty >= 0
            ? Model.Qty - Model.InStock - Model.AllocatedQty
            : 0;
        public IList<NameDto> RelatedOrders => Model.RelatedOrders;
        public IList<NameDescriptionDto> Categories => Model.Categories;

        /// <summary>
        /// Order 0 makes this run first among this property's rules.
        /// </summary>
        [NotNegativeRule(Order = 0)]
        public decimal? AdjustmentQty
        {
            get => Model.AdjustmentQty;
            set => SetProperty(() => AdjustmentQty, () => Model.AdjustmentQty, Model, value);
        }

        [NotNegativeRule(Order = 0)]
        public decimal? AdjustmentCost => Model.AdjustmentCost; 

        /// <summary>
        /// ValidateNullValue makes the rule run even with no location selected, which is the case
        /// ValidateLocation has to reject.
        /// </summary>
        [ActionRule(Action = "ValidateLocation", ValidateNullValue = true, ErrorMessageCode = "v_RequiredMessage")]
        public InventoryLocationDto SelectedLocation
        {
            get => Model.Location;
            set => SetProperty(() => SelectedLocation, () => Model.Location, Model, value);
        }

        public ObservableRangeCollection<InventoryLocationDto> Locations => _locations;


        /// <summary>
        /// AdjustmentQty null or 0 leaves the location optional; any other value, such as 5, needs
        /// a SelectedLocation.
        /// </summary>
        private bool ValidateLocation()
        {
            if (AdjustmentQty != null && AdjustmentQty != decimal.Zero)
            {
                return SelectedLocation != null;
            }

            return true;
        }

        public long? Id { get; set; }

        private void OpenLinkedDocument(INameModel model)
        {
            if (model == null || !model.Id.HasValue)
                return;

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
        }

        /// <summary>
        /// Copies the search text, sorting and paging from the UI filter into a receive-location
        /// filter. Returns whether this page held any locations.
        /// </summary>
        private async Task<bool> SearchLocationsByName(SearchFilterModel filter)
        {
            var locations = await _inventoryLocationService.SearchForReceive(new InventoryReceiveLocationFilter
            {
                Name = filter.Search,
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection,
                Take = filter.Take,
                Skip = filter.Skip
            });

            // Skip 0 marks a new search: a fresh collection replaces the old one and Locations is
            // raised because the instance changed. Later pages are added to the existing
            // collection, which sends its own change notifications.
            if (filter.Skip == 0)
            {
                _locations = new ObservableRangeCollection<InventoryLocationDto>(locations);
                RaisePropertyChanged(() => Locations);
            }
            else
                _locations.AddRange(locations);
            return locations.Any();
        }
    }
}
