using OMS.Domain.Models.Item;
using OMS.Shared.Common.Enums.Ecommerce;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.CashRegister;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Invoice;
using OMS.Server.ApiResponse;
using OMS.Utils.Extensions;
using OMS.ViewModels.Core.Settings;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Invoice;
using OMS.Locators;
using OMS.Models.Schedule;
using OMS.Models.Shared.Settings;
using OMS.Quoting.Models;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Vendor;
using OMS.Shared.Common.Extensions;
using OMS.Quoting;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using DevExpress.Xpf.Grid;
using OMS.Core.Helpers;
using OMS.Models.Shared.Contact;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Utils.Helpers;
using System.Drawing.Printing;
using OMS.Shared;
using OMS.Utils;
using OMS.ViewModels.Core;
using ZXing;
using ZXing.Windows.Compatibility;
using OMS.UnitOfMeasure;
using OMS.UnitOfMeasure.Models.Item;
using OMS.ViewModels.Orders;
#if !MAC
#endif
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.ViewModels.Dialogs;
#if WINDOWS
#endif

namespace OMS.ViewModels.Item.List
{
    public partial class ItemListViewModel : ListViewModel<ItemListModel, ItemFilter, ItemListModel>, IContainsMarkerDetailedPanel, IInvoiceDetailedPanelParent
    {
        protected override async Task<bool> InitColumnPicker()
        {
            var companySettings = await _companySettingsProvider.Get();
            UseSKUForItems = companySettings.UseSKUForItems;
            SupportNegativeInventory = companySettings.SupportNegativeInventory;
            
            var columns = new List<ColumnSelectorItemViewModel>();
            
            var qbStatuses = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            qbStatuses.Map("QB Status", true, null, null);
            columns.Add(qbStatuses);
            
            var sku = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            sku.Map("SKU", true, ShowSkuField, 
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.SKU?.DisplayName);
            columns.Add(sku);

            var name = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            name.Map("Name", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Name?.DisplayOnUi == true,
               () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Name?.DisplayName);
            columns.Add(name);
            
            var description = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            description.Map("Description", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Description?.DisplayOnUi == true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Description?.DisplayName);
            columns.Add(description);
            
            var mpNumber = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            mpNumber.Map("MP#", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.MPNumber?.DisplayOnUi == true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.MPNumber?.DisplayName);
            columns.Add(mpNumber);

            var dynamicDictionary = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            dynamicDictionary.Map("Dynamic Dictionary", ShowDynamicDictionary, null, () => DynamicDictionaryName);
            columns.Add(dynamicDictionary);
            
            var itemClass = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            itemClass.Map("Item Class", true, ShowItemClassColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.ItemClass?.DisplayName);
            columns.Add(itemClass);
            
            var department = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            department.Map("Department", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Department?.DisplayOnUi == true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Department?.DisplayName);
            columns.Add(department);
            
            var category = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            category.Map("Category", true, ShowCategoryColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Category?.DisplayName);
            columns.Add(category);
            
            var brand = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            brand.Map("Brand", true, ShowBrandColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Brand?.DisplayName);
            columns.Add(brand);
            
            var size = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            size.Map("Size", true, () => ShowSize,
                () => SizeName);
            columns.Add(size);
            
            var color = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            color.Map("Color", true, () => ShowColor,
                () => ColorName);
            columns.Add(color);
            
            var safetyStock = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            safetyStock.Map("Safety Stock", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.SafetyStock?.DisplayOnUi ?? false) && ShowStockColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.SafetyStock?.DisplayName);
            columns.Add(safetyStock);

            var dropship = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            dropship.Map("Dropship", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Dropship?.DisplayOnUi ?? false) && ShowReceivedColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Dropship?.DisplayName);
            columns.Add(dropship);

            var received = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            received.Map("Received", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Received?.DisplayOnUi ?? false) && ShowReceivedColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Received?.DisplayName);
            columns.Add(received);

            var soldQty = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            soldQty.Map("Sold Qty", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.SoldQty?.DisplayOnUi ?? false) && ShowSoldQtyColumn(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.SoldQty?.DisplayName);
            columns.Add(soldQty);

            var inStock = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            inStock.Map("In Stock", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.InStock?.DisplayOnUi ?? false) && ShowStockColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.InStock?.DisplayName);
            columns.Add(inStock);

            var negativeStock = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            negativeStock.Map("Negative Stock", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.NegativeStock?.DisplayOnUi ?? false) &&
                      ShowNegativeStockColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.NegativeStock?.DisplayName);
            columns.Add(negativeStock);

            var allocated = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            allocated.Map("Allocated", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Allocated?.DisplayOnUi ?? false) && ShowStockColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Allocated?.DisplayName);
            columns.Add(allocated);

            var available = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            available.Map("Available", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Available?.DisplayOnUi ?? false) && ShowStockColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Available?.DisplayName);
            columns.Add(available);
            
            var notReserved = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            notReserved.Map("Not Reserved", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.NotReserved?.DisplayOnUi ?? false) && ExtendedView,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.NotReserved?.DisplayName);
            columns.Add(notReserved);
            
            var soDraftQty = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            soDraftQty.Map("SO Draft Qty", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.SoDraftQty?.DisplayOnUi ?? false) && ExtendedView && 
                      ShowSoDraftQtyColumn(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.SoDraftQty?.DisplayName);
            columns.Add(soDraftQty);
            
            var productionPlaceItem1 = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            productionPlaceItem1.Map("In production", true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.InProduction?.DisplayOnUi == true && SelectedType == ItemType.Production,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.InProduction?.DisplayName);
            columns.Add(productionPlaceItem1);

            var productionPlaceItem2 = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            productionPlaceItem2.Map("Pending production", true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.PendingProduction?.DisplayOnUi == true && SelectedType == ItemType.Production,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.PendingProduction?.DisplayName);
            columns.Add(productionPlaceItem2);

            var productionPlaceItem3 = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            productionPlaceItem3.Map("Produced Qty", true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.ProducedQty?.DisplayOnUi == true && SelectedType == ItemType.Production,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.ProducedQty?.DisplayName);
            columns.Add(productionPlaceItem3);
            
            var dateCreated = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            dateCreated.Map("Date Created", true, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.DateCreated?.DisplayOnUi == true,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.DateCreated?.DisplayName);
            columns.Add(dateCreated);

            var incomingPO1 = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            incomingPO1.Map("Incoming PO", true, ShowIncomingPoColumns,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.IncomingPO?.DisplayName);
            columns.Add(incomingPO1);

            var incomingPO2 = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            incomingPO2.Map("Available from Incoming PO", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.AvailableFromIncomingPO?.DisplayOnUi ?? false) && ExtendedView,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.AvailableFromIncomingPO?.DisplayName);
            columns.Add(incomingPO2);

            var slt = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            slt.Map("SLT", true, ShowSltQtyColumns,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.SLT?.DisplayName);
            columns.Add(slt);
            
            var sltAvailable = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            sltAvailable.Map("Available from SLT", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.AvailableFromSlt?.DisplayOnUi ?? false) && ExtendedView,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.AvailableFromSlt?.DisplayName);
            columns.Add(sltAvailable);

            var inTransit = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            inTransit.Map("In Transit", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.InTransit?.DisplayOnUi ?? false) && ShowInTransitQtyColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.InTransit?.DisplayName);
            columns.Add(inTransit);

            var priceA = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            priceA.Map("Price Level A", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.PriceLevelA?.DisplayOnUi ?? false) && ShowPriceColumns(),
                () => DependencyLocator.PriceLevels.NameA);
            columns.Add(priceA);
            
            var priceB = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            priceB.Map("Price Level B", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.PriceLevelB?.DisplayOnUi ?? false) && ShowPriceColumns(),
                () => DependencyLocator.PriceLevels.NameB);
            columns.Add(priceB);
            
            var priceC = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            priceC.Map("Price Level C", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.PriceLevelC?.DisplayOnUi ?? false) && ShowPriceColumns(),
                () => DependencyLocator.PriceLevels.NameC);
            columns.Add(priceC);
            
            var piecesPerUnit = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            piecesPerUnit.Map("Pieces per Unit", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.PiecesPerUnit.DisplayOnUiSelectorSelectedOptions
                    ?.Any(x => x.Type == DisplaySelectorType.Cbm)) == true && ShowCbmCasesInfoColumn(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.PiecesPerUnit?.DisplayName);
            columns.Add(piecesPerUnit);
            
            var piecesPerDisplay = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            piecesPerDisplay.Map("Units per Case", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase.DisplayOnUiSelectorSelectedOptions
                    ?.Any(x => x.Type == DisplaySelectorType.Cbm)) == true && ShowCbmCasesInfoColumn(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayName);
            columns.Add(piecesPerDisplay);

            var cartonWeight = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            cartonWeight.Map("Carton Weight", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CartonWeight.DisplayOnUiSelectorSelectedOptions
                    ?.Any(x => x.Type == DisplaySelectorType.Cbm)) == true && ShowCbmCasesInfoColumn(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CartonWeight?.DisplayName);
            columns.Add(cartonWeight);

            var casePerPallet = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            casePerPallet.Map("Case Per Pallet", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CasePerPallet.DisplayOnUiSelectorSelectedOptions
                    ?.Any(x => x.Type == DisplaySelectorType.Cbm)) == true && ShowCbmCasesInfoColumn(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.CasePerPallet?.DisplayName);
            columns.Add(casePerPallet);
            
             var sqFtPerCase = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
             sqFtPerCase.Map("Sq Ft per Case", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.SqFtPerCase.DisplayOnUiSelectorSelectedOptions
                    ?.Any(x => x.Type == DisplaySelectorType.Cbm)) == true && ShowCbmCasesInfoColumn(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.SqFtPerCase?.DisplayName);
            columns.Add(sqFtPerCase);
            
             var sqFtPerPalettItem = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
             sqFtPerPalettItem.Map("Sq Ft per Pallet", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.SqFtPerPallet?.DisplayOnUiSelectorSelectedOptions
                    ?.Any(x => x.Type == DisplaySelectorType.Cbm)) == true && ShowCbmCasesInfoColumn(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.SqFtPerPallet?.DisplayName);
            columns.Add(sqFtPerPalettItem);
            
            var weightPerPallet = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            weightPerPallet.Map("Weight Per Pallet", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.WeightPerPallet?.DisplayOnUiSelectorSelectedOptions
                    ?.Any(x=>x.Type == DisplaySelectorType.Cbm)) == true && ShowCbmCasesInfoColumn(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.WeightPerPallet?.DisplayName);
            columns.Add(weightPerPallet);
            
            var avgPrice = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            avgPrice.Map("Avg Price", true,ShowAvgPriceColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.AvgPrice?.DisplayName);
            columns.Add(avgPrice);
            
            var lastCost = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            lastCost.Map("Last Cost", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.LastCost?.DisplayOnUi ?? false) && ShowInventoryValueColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.LastCost?.DisplayName);
            columns.Add(lastCost);
            
            var lastLandedCost = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            lastLandedCost.Map("Last Landed Cost", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.LastLandedCost?.DisplayOnUi ?? false) && ShowInventoryValueColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.LastLandedCost?.DisplayName);
            columns.Add(lastLandedCost);
            
            var total = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            total.Map("Total", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Total?.DisplayOnUi ?? false) && ShowInventoryValueColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Total?.DisplayName);
            columns.Add(total);
            
            var avgCOGS = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            avgCOGS.Map("Avg COGS", true, ShowAvgCostColumns,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.AvgCOGS?.DisplayName);
            columns.Add(avgCOGS);
            
            var landedCost = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            landedCost.Map("Landed Cost", true, ShowLandedCostColumns,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.LandedCost?.DisplayName);
            columns.Add(landedCost);
            
            var totalCost = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            totalCost.Map("Total Cost", true, ShowTotalCostColumns,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.TotalCost?.DisplayName);
            columns.Add(totalCost);
            
            var msrpAmount = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            msrpAmount.Map("MSRP", true,
                () => SelectedType != ItemType.Labor
                    ? _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.MSRP?.DisplayOnUi ?? true
                    : false,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.MSRP?.DisplayName);
            columns.Add(msrpAmount);
            
            var msrpPercent = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            msrpPercent.Map("MSRP Disc %", true,
                () => SelectedType != ItemType.Labor
                    ? _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.MSRP?.DisplayOnUi ?? true
                    : false,
                () => "MSRP Disc %");
            columns.Add(msrpPercent);
            
            var percent = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            percent.Map("Percent", true, ShowPercentColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Percent?.DisplayName);
            columns.Add(percent);
            
            var invValue = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            invValue.Map("Inv. Value", true,
                () => (_formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.InvValue?.DisplayOnUi ?? false) && ShowInventoryValueColumns(),
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.InvValue?.DisplayName);
            columns.Add(invValue);
            
            var orderable = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            orderable.Map("Orderable", true, ShowOrderableColumn,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Orderable?.DisplayName);
            columns.Add(orderable);
            
            var channel = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            channel.Map("Channel", true, ShowChannelColumns,
                () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.ItemList?.Channel?.DisplayName);
            columns.Add(channel);

            if (CustomOrderData != null)
            {
                if ((CustomOrderData.ItemsCustomFields != null && CustomOrderData.ItemsCustomFields.Count != 0) ||
                    (CustomOrderData.ItemsCustomDictionaries != null &&
                     CustomOrderData.ItemsCustomDictionaries.Count != 0))
                {
                    var startIndex = CustomOrderData.StartColumnName;
                    int? index = null;
                    if (!string.IsNullOrWhiteSpace(startIndex) && !string.IsNullOrWhiteSpace(startIndex) &&
                        columns.Any(x => x.DisplayName == startIndex))
                    {
                        var indexFoundIndex = columns.FindIndex(x => x.DisplayName == startIndex);
                        index = indexFoundIndex + 1;
                    }

                    var cf = CustomOrderData.ItemsCustomFields?.ToList() ?? new List<NameIndexDto>();
                    var cd = CustomOrderData.ItemsCustomDictionaries?.ToList() ?? new List<NameIndexDto>();

                    var newColumnsAdd = new List<ColumnSelectorItemViewModel>();
                    foreach (var item in cf)
                    {
                        var itemName = item.Name;

                        var newCf = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                        newCf.Map($"{item.Id}-CustomField", true,
                            null, () => itemName);
                        newColumnsAdd.Add(newCf);
                    }

                    foreach (var item in cd)
                    {
                        var itemName = item.Name;

                        var newCf = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                        newCf.Map($"{item.Id}-CustomDictionary", true,
                            null, () => itemName);
                        newColumnsAdd.Add(newCf);
                    }

                    if (index != null)
                    {
                        columns.InsertRange(index.Value, newColumnsAdd);
                    }
                    else
                    {
                        columns.AddRange(newColumnsAdd);
                    }
                }
            }
            
            return await ColumnSelector.Init(columns, "Items", true);
        }
    }
}
