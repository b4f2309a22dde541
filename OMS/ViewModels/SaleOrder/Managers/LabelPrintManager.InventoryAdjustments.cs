/*
 * Prints one item label for each inventory adjustment line that is chosen. The lines are picked
 * first. Then price levels and brands for all their item ids are fetched in one batched call each,
 * and the company settings are read once. The loop only matches each line against those results,
 * builds an ItemLabelDataSource and prints it through PrintLabelAsync.
 */
using OMS.Core.Providers;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.Pricing;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Item;
using OMS.Reports.DataSources.Label.Case;
using OMS.Reports.DataSources.Label.ItemLabel;
using OMS.Shared.Common.Enums;
using OMS.Utils.Settings;
using OMS.ViewModels.InventoryAdjustment;

namespace OMS.ViewModels.SaleOrder.Managers
{
    /// <summary>
    /// Label printing for the lines of an inventory adjustment, split out of LabelPrintManager.cs.
    /// </summary>
    public partial class LabelPrintManager
    {
        public async Task PrintForInventoryAdjustments(
            bool isView,
            List<InventoryAdjustmentItemViewModel> inventoryAdjustments, 
            LabelPrintType? printType = null)
        {
            // In view mode every line is printed, empty ones included. Otherwise only lines that
            // are selected and not empty are printed.
            var selectedItems = !isView 
                ? inventoryAdjustments.Where(x => x.Selected && !x.IsEmptyItem).ToList() 
                : inventoryAdjustments.ToList();
            // Lines without an item id are still printed, but their ids are not part of the two
            // lookups.
            var selectedItemIds = selectedItems.Where(x => x.SelectedItem.Id.HasValue).Select(x => x.SelectedItem.Id!.Value).ToList();
            var priceLevels = await _itemPriceLevelService.LoadByItemIds(new ItemPriceLevelModel
            {
                ItemIds = selectedItemIds
            });
            var itemsWithBrands = await _itemService.GetBrandsByItemIds(new ItemIdsModel
            {
                ItemIds = selectedItemIds
            });
            var settings = await _companySettingsProvider.Get();
            
            foreach (var item in selectedItems)
            {
                var itemPriceLevels = priceLevels.Where(x => x.ItemId == item.SelectedItem.Id).ToList();
                var currentItemWithBrand = itemsWithBrands.FirstOrDefault(x => 
                    x.Id == item.SelectedItem.Id);
                
                // Amount is the price level A selling price, or 0 when the item has no level A
                // entry. Date is the moment of printing, and each line gets a single copy.
                var dataSource = new ItemLabelDataSource
                {
                    Id = item.SelectedItem.Id,
                    Barcode = item.SKUNumber,
                    Name = item.SelectedItem.DisplayName,
                    Description = item.SelectedItem.Description,
                    Amount = itemPriceLevels.FirstOrDefault(x => x.PriceLevelType == PriceLevelType.PriceLevelA)?.SellingPrice ?? 0,
                    Date = DateTime.Now,
                    CompanyName = settings.CompanyName,
                    CopiesCount = 1
                };
                
                // Brand stays unset when the item has no lookup match or no brands. Several brands
                // are joined, for example "A, B".
                if (currentItemWithBrand != null && currentItemWithBrand.Brands.Any())
                {
                    dataSource.Brand = string.Join(", ", currentItemWithBrand.Brands.Select(x => x.Name));
                }
                
                // Awaiting each print keeps the labels in the order of the lines.
                await PrintLabelAsync(dataSource, printType);
            }
        }

    }
}
