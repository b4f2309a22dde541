/*
 * Turns the container load order rows being added into landed cost order items by loading their
 * selling items and bill items, mapping each loaded bill item, then adding them, revalidating
 * allocations and refreshing commands.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Domain.Models.LandedCost;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.LandedCost
{
    public partial class LandedCostMainViewModel
    {
        private async Task<bool> InitContainerLoadOrderItems(IList<ContainerLoadOrderItemListItemModel> addedItems, CompanySettingsDto settings)
        {
            // Rows without an ItemId are skipped, and duplicates are dropped so each selling item
            // is requested once.
            var pfcItemIds = addedItems.Where(x => x.ItemId.HasValue).Select(x => x.ItemId.Value).Distinct().ToList();
            var pfcItems = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
            {
                Ids = pfcItemIds
            });

            var billItemIds = addedItems.SelectMany(x => x.BillItemIds).Distinct().ToList();
            // Which item types bills may contribute depends on
            // CanApplyToNonInventoryAndServiceItems.
            var targetItem = _landedCostManager.GetVendorFlowTargetItemTypes(CanApplyToNonInventoryAndServiceItems);
            var bills = await _billService.LoadItemsByIds(billItemIds, targetItem, true).ShowLoading(Wait);


            var source = new List<LandedCostAddToOrderItemModel>();
            // One order item is built per loaded bill item, not per added row.
            foreach (var item in bills)
            {
                var sourceItem = MapAddedToBillItem(item, pfcItems);
                source.Add(sourceItem);
            }

            AddNewLandedOrderItems(source, settings);

            // Validation runs after the add so that the new rows are counted.
            ValidateAppliedToAllocateAmount();

            RaiseCanExecuteChanged();
            // Every path that reaches the end returns true.
            return true;
        }
    }
}
