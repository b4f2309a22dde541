/*
 * Supports item lookup for a purchase order line: paged search for the item list, exact barcode
 * resolution, and applying a carton CBM rule. Both searches call the item service with the same
 * purchase-order filter, narrowed by the parent view model's selected warehouse and vendor, so the
 * results depend on those selections at the time of the call. A carton rule change updates the
 * model, may switch the unit of measure, then recalculates through the carton case manager and
 * applies the result.
 */
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UnitOfMeasure.Models.PurchaseOrder;
using OMS.Utils;
using OMS.View.Core.Controls.AutoComplete;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order.OrderItem;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    public partial class PurchaseOrderItemViewModel : BaseOrderItemWithCustomDataViewModel<PurchaseOrderItemShortModel, PurchaseOrderViewModel>,
        ICalculateSubtotalWithDimensionHeader
    {
        /// <summary>
        /// Returns true when the page held at least one item, so an empty page signals the end of
        /// the results.
        /// </summary>
        private async Task<bool> Search(SearchFilterModel filter)
        {
            var items = await this._itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                UomType = UnitOfMeasureBusinessObjectType.PurchaseOrder,
                IncludeGroups = SearchItemsWithGroup,
                IncludeAssemblyItems = true,
                WarehouseId = this.ParentViewModel.SelectedWarehouse?.Id,
                VendorId = this.ParentViewModel.SelectedVendor?.Id,
                ForceLoadRawMaterials = true,
                ExcludeDiscountItems = true
            });

            // A Skip of zero starts a new search and replaces the list; later pages are appended,
            // e.g. Skip 20 with Take 20 adds the second page of twenty to the first.
            if (filter.Skip == 0)
            {
                this.Items = new ObservableRangeCollection<SellingItemModel>(items);
            }
            else
            {
                this.Items.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Resolves a scanned barcode to one item. Only a single match resolves; zero or several
        /// leave the choice to the user.
        /// </summary>
        public async Task<bool> ResolveItemExactMatch(ResolveExactMatchModel request)
        {
            if (request is null || string.IsNullOrWhiteSpace(request.Search))
            {
                return false;
            }

            var items = await this._itemService.Search(new SellingItemFilter(request.Search, skip: 0, take: 5)
            {
                UomType = UnitOfMeasureBusinessObjectType.PurchaseOrder,
                IncludeGroups = SearchItemsWithGroup,
                IncludeAssemblyItems = true,
                SearchOnlyByBarcode = true,
                WarehouseId = this.ParentViewModel.SelectedWarehouse?.Id,
                VendorId = this.ParentViewModel.SelectedVendor?.Id,
                ForceLoadRawMaterials = true,
                ExcludeDiscountItems = true
            });

            // A null result counts as empty, and items without an Id are dropped before counting,
            // so one item with an Id plus one without still resolves.
            var allItems = items?.Where(x => x.Id.HasValue).ToList() ?? [];
            if (allItems.Count != 1)
            {
                return false;
            }

            var matchedId = allItems[0].Id;
            // The instance already in the caller's list is preferred.
            request.MatchedItem = request.Items?.OfType<SellingItemModel>().FirstOrDefault(x => x.Id == matchedId) ?? allItems[0];
            return true;
        }

        public async Task<UomPurchaseOrderLineItemEx> SetCartonCbmRule(CartonCBMRuleDto value)
        {
            // When SetProperty returns false, nothing is recalculated and null is returned.
            if (SetProperty(() => this.SelectedCartonCBMRule, () => Model.CartonCBMRule, Model, value))
            {
                UomPurchaseOrderLineItemEx uomRowItem = null;

                // The unit of measure only changes when the rule carries a case unit, so a changed
                // rule without one, or a null rule, still returns null.
                if (value?.CaseUnitOfMeasure != null)
                {
                    uomRowItem = await SetUnitOfMeasure(value.CaseUnitOfMeasure);
                }

                // The Id is copied after SetProperty so it follows the stored rule; a null rule
                // clears it.
                this.Model.CartonCBMRuleId = this.SelectedCartonCBMRule?.Id;

                // The parent's flag is passed through so the manager can leave the quantity
                // unchanged after units per case change.
                var result = _cartonCaseManager.CalculateByCartonCbmRule(this.GetCartonCaseManagerModel(), this.ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);

                this.ApplyCartonCaseManagerResult(result);

                return uomRowItem;
            }

            return null;
        }
    }
}
