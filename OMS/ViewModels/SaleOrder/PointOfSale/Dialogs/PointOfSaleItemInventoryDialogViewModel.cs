/*
 * Lists where one item is stocked. It reads the item id from view params, finds the user's default
 * warehouse, loads the item's inventory rows for that warehouse and fills the bound collection.
 * Users with the ItemForGroup permission see rows merged per warehouse and location, with summed
 * quantities and landed cost; other users see the rows as loaded. The grouping is a deferred
 * query, so it runs only when the collection is filled.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Item.Item;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs
{
    public class PointOfSaleItemInventoryDialogViewModel : EditViewModel
    {
        private readonly ItemService _itemService;
        private readonly WarehouseService _warehouseService;
        private readonly SecurityManager _securityManager;

        /// <summary>
        /// Stays 0 when the view params carry no "Id", and that 0 is then passed to the inventory
        /// load.
        /// </summary>
        private long _itemId;
        private ObservableCollection<ItemLocationsInfoDto> _itemsLocationInfo = new ObservableCollection<ItemLocationsInfoDto>();

        public PointOfSaleItemInventoryDialogViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, ItemService itemService, WarehouseService warehouseService, SecurityManager securityManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _itemService = itemService;
            _warehouseService = warehouseService;
            _securityManager = securityManager;
        }

        #region Getters/Setters

        public ObservableCollection<ItemLocationsInfoDto> ItemsLocationsInfo
        {
            get => _itemsLocationInfo;
            private set => _itemsLocationInfo = value;
        }

        #endregion

        #region Protected methods

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<long>("Id"))
            {
                _itemId = ViewParams.Get<long>("Id");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // If the user has no default warehouse, a null warehouse id is passed on.
            var warehouse = await _warehouseService.GetDefaultByUser();

            var packing = await _itemService.LoadItemInventory(_itemId, warehouse?.Id);

            var isGroup = _securityManager.HasPermissions(UserRoles.ItemForGroup);

            // Example: rows (A, L1, Qty 2, LandedCost 5) and (A, L1, Qty 3, no LandedCost) merge
            // into one row with Qty 5 and FirstPurchasePrice 5. If no row in a group has a landed
            // cost, or the user lacks the group permission, the price is null. In-stock, allocated
            // and available are summed the same way as Qty.
            var groupedByLocation = packing
                .GroupBy(x => new { x.Warehouse, x.Location })
                .Select(x => new ItemLocationsInfoDto
                {
                    Warehouse = x.Key.Warehouse,
                    Location = x.Key.Location,
                    Qty = x.Sum(c => c.Qty),
                    InStock = x.Sum(c => c.InStock),
                    Allocated = x.Sum(c => c.Allocated),
                    Available = x.Sum(c => c.Available),
                    FirstPurchasePrice = (isGroup && x.Any(c => c.LandedCost.HasValue)) ? x.Where(c => c.LandedCost.HasValue).Sum(c => c.LandedCost.Value) : null,
                });

            // Filling the collection runs the deferred grouping query once, here.
            ItemsLocationsInfo.Clear();
            // Clearing and refilling keeps the same collection instance, so bindings see the
            // change and a second initialization replaces the rows instead of adding to them.
            foreach (var row in isGroup ? groupedByLocation : packing)
            {
                ItemsLocationsInfo.Add(row);
            }

            return true;
        }

        #endregion
    }
}
