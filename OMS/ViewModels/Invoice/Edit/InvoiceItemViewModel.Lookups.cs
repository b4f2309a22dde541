/*
 * Handles item lookups for an invoice line: loading and ordering price-level rates, resolving a
 * barcode to one item, paging search results into Items, and applying a carton CBM rule. Each
 * search sends the parent invoice's customer, warehouse, allocation warehouse and storage-location
 * setting as filters, so results follow the parent's current selections. SetCartonCBMRule waits
 * for any unit-of-measure change to finish before it recalculates the carton figures.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.View.Core.Controls.AutoComplete;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.PriceLevels;
namespace OMS.ViewModels.Invoice.Edit;

public partial class InvoiceItemViewModel :
    BaseOrderItemWithCustomDataViewModel<InvoiceItemModel, InvoiceViewModel>,
    IDiscountableItemModel,
    ITaxableItemViewModel
{
    protected async Task<ObservableRangeCollection<PriceLevelRateViewModel>> MapPriceLevels(
        SellingItemAdditionalInfoModel model)
    {
        // Price levels are fetched only when the model has none. The result is stored back on the
        // model, so later calls reuse it. A missing ItemId is sent as 0.
        if (model.PriceLevels == null || model.PriceLevels.Count == 0)
        {
            model.PriceLevels = await ItemService.LoadSellingItemsPriceLevels(
                new LoadSellingItemPriceLevelsModel
                {
                    Ids = new List<long> { model.ItemId ?? 0 },
                    UomType = UnitOfMeasureBusinessObjectType.PriceLevel,
                    CustomerId = ParentViewModel?.SelectedCustomer?.Id,
                    WarehouseId = ParentViewModel?.Warehouse?.Id,
                });
        }

        var list = new ObservableRangeCollection<PriceLevelRateViewModel>();

        // Non-custom prices come before custom ones, because false sorts before true. Within each
        // group, levels are sorted by price level type.
        foreach (var item in model.PriceLevels.OrderBy(x => x.IsCustomPrice).ThenBy(x => x.PriceLevelType).ToList())
        {
            list.Add(MapPriceLevelViewModel(item));
        }

        // PriceLevelRates gets a new collection built from list. The returned list and the
        // property are therefore separate collections that hold the same view models.
        PriceLevelRates = new ObservableRangeCollection<PriceLevelRateViewModel>(list);
        return list;
    }

    public async Task<bool> SearchItemAsync(ResolveExactMatchModel request)
    {
        long? matchedId = null;

        if (request == null || string.IsNullOrWhiteSpace(request.Search))
            return false;

        // Asks for at most five barcode-only matches, starting at offset 0. A match counts as
        // exact only when exactly one result with an Id comes back.
        var model = await ItemService.Search(new SellingItemFilter(request.Search, 0, 5)
        {
            SearchOnlyByBarcode = true,
            UomType = UnitOfMeasureBusinessObjectType.Item,
            IncludeGroups = SearchItemsWithGroup,
            IncludeAssemblyItems = true,
            CustomerId = ParentViewModel.SelectedCustomer?.Id,
            WarehouseId = ParentViewModel.Warehouse?.Id,
            AllocationWarehouseId = ParentViewModel.AllocationWarehouse?.Id,
            ExcludeStorageLocations = ParentViewModel.DontAutomaticallyAllocateFromStorageLocation
        });

        // Results without an Id are dropped, and a null result becomes an empty list. In both
        // cases the method returns false unless one match remains.
        var list = model?.Where(x => x.Id.HasValue).ToList() ?? new List<SellingItemModel>();

        if (list.Count == 1)
        {
            matchedId = list[0].Id;

            var matchedItem =
                request.Items?.OfType<SellingItemModel>()
                    .FirstOrDefault(x => x.Id == matchedId);

            // Prefers the instance already in request.Items that has the same Id, and falls back
            // to the search result itself.
            request.MatchedItem = matchedItem ?? list[0];
            return true;
        }

        return false;
    }

    protected async Task<bool> LoadItems(SearchFilterModel filter)
    {
        var items = await ItemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
        {
            UomType = UnitOfMeasureBusinessObjectType.Item,
            IncludeGroups = SearchItemsWithGroup,
            IncludeAssemblyItems = true,
            CustomerId = ParentViewModel.SelectedCustomer?.Id,
            WarehouseId = ParentViewModel.Warehouse?.Id,
            AllocationWarehouseId = ParentViewModel.AllocationWarehouse?.Id,
            ExcludeStorageLocations = ParentViewModel.DontAutomaticallyAllocateFromStorageLocation
        });

        // A Skip of 0 starts a new result set that replaces Items. Later pages are appended. The
        // method returns whether this page had any items.
        if (filter.Skip == 0)
        {
            Items = new ObservableRangeCollection<SellingItemModel>(items);
        }
        else
        {
            Items.AddRange(items);
        }

        return items.Any();
    }

    protected async Task<SaleOrderItemUomModel> SetCartonCBMRule(CartonCBMRuleDto value)
    {
        // When SetProperty returns false, nothing is recalculated and null is returned.
        if (!SetProperty(() => SelectedCartonCBMRule, () => Model.CartonCBMRule, Model, value, false, false))
            return null;

        SaleOrderItemUomModel model = null;

        // With a null rule, or a rule that has no case unit, the unit stays as it is and null is
        // returned. The carton figures are still recalculated.
        if (value?.CaseUnitOfMeasure != null)
        {
            model = await SetUnitOfMeasure(value.CaseUnitOfMeasure);
        }

        var result = _cartonCaseManager.CalculateByCartonCbmRule(GetCartonCaseManagerModel(), ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);
        ApplyCartonCaseManagerResult(result);

        return model;
    }
}
