/*
 * Computes sale order totals for the edit grid, for a split shipment and for the quick view. Each
 * method first filters lines into an allowed list, dropping empty lines, assembly children,
 * bulk-pick-added or split lines and future-dated not-reserve lines, and then adds up the
 * survivors. The edit-grid method also adds expense tax and can keep listed return lines out of
 * subtotal and tax. The split method prorates by SplitShipQTY. The class keeps no state, so every
 * call builds and returns a new SaleOrderTotalDataModel.
 */
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Managers.Models;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;

namespace OMS.ViewModels.SaleOrder.Managers.Core;

public class SaleOrderCalculateManager
{
        /// <summary>
        /// Computes the full totals for the edit grid. excludedReturnLineIds may be null, which
        /// excludes nothing. An excluded line loses only its subtotal and tax share. It still adds
        /// to weight, discount, pallets, cases, freight, quantity and SKU count.
        /// </summary>
        public SaleOrderTotalDataModel CalculateData(IList<SaleOrderItemViewModel> orderItems, IList<SaleOrderItemExpenseItemViewModel> orderExpenses, ICollection<long> excludedReturnLineIds = null)
        {
            var allowedItems = new List<SaleOrderItemViewModel>();
            var result = new SaleOrderTotalDataModel();

            // The order of these checks does not matter, since each one only skips. A line whose
            // SelectedItemShortModel is null is dropped silently because only the inner block adds
            // to allowedItems.
            foreach (var saleOrderItemViewModel in orderItems.Where(x => !x.IsEmptyItem).ToList())
            {
           
                if (saleOrderItemViewModel.SelectedItemShortModel != null)
                {
                    if (saleOrderItemViewModel.IsAssemblyItemChild)
                    {
                        continue;
                    }

                    if (saleOrderItemViewModel is SaleOrderGroupItemFooterViewModel)
                    {
                        continue;
                    }

                    // An assembly is counted through its group header while its children are
                    // skipped above. For other groups the header is skipped and the child lines
                    // remain.
                    if (saleOrderItemViewModel is SaleOrderGroupItemViewModel && saleOrderItemViewModel.SelectedItemShortModel?.Type != Shared.Common.Enums.Item.ItemType.AssemblyItem)
                    {
                        continue;
                    }

                    if (saleOrderItemViewModel.Status == Shared.Common.Enums.SaleOrder.SaleOrderItemStatus.BulkPickAdded || saleOrderItemViewModel.Status == Shared.Common.Enums.SaleOrder.SaleOrderItemStatus.Split)
                    {
                        continue;
                    }
                    if (saleOrderItemViewModel.AllocationType == Shared.Common.Enums.AllocationType.NotReserveAllocation &&
                        saleOrderItemViewModel.NotReserveAllocationSubType == Shared.Common.Enums.SaleOrder.NotReserveAllocationSubType.FutureDatedOrder)
                    {
                        continue;
                    }
                    allowedItems.Add(saleOrderItemViewModel);
                }
            }

            // TotalPallets and TotalFreightAmount start as null rather than zero, so they stay
            // null when no line supplies a value. DiscountAmount is not reset here and keeps the
            // model's initial value until a line has a discount.
            result.SubTotalAmount = 0;
            result.TaxAmount = 0;
            result.TotalWeight = 0;
            result.TotalPallets = null;
            result.TotalFreightAmount = null;
            result.NumOfCases = 0;

            foreach (var saleOrderItemViewModel in allowedItems)
            {
                // include the line in order total
                if (!IsExcludedReturnLine(saleOrderItemViewModel.Id, excludedReturnLineIds))
                {
                    // A null Amount or DiscountAmount counts as zero. For example, Amount 100 with
                    // DiscountAmount 15 adds 85.
                    result.SubTotalAmount = 
                        result.SubTotalAmount +
                        (saleOrderItemViewModel.Amount.GetValueOrDefault() - saleOrderItemViewModel.DiscountAmount.GetValueOrDefault());
                    
                        result.TaxAmount += saleOrderItemViewModel.Tax;
                }
                result.TotalWeight = result.TotalWeight + saleOrderItemViewModel.Weight.GetValueOrDefault();


                // Discounts are summed for every allowed line, including excluded return lines, so
                // DiscountAmount can differ from the discount actually removed from
                // SubTotalAmount.
                if (saleOrderItemViewModel.DiscountAmount != null)
                {
                    result.DiscountAmount ??= 0;
                    result.DiscountAmount += saleOrderItemViewModel.DiscountAmount;
                }

                if (saleOrderItemViewModel.NumberOfPallets != null)
                {
                    result.TotalPallets ??= 0;
                    result.TotalPallets += saleOrderItemViewModel.NumberOfPallets.Value;
                }
                if (saleOrderItemViewModel.CasePack != null)
                {
                    // CasePack is added once per line and is not multiplied by the ordered
                    // quantity.
                    result.NumOfCases = result.NumOfCases + saleOrderItemViewModel.CasePack.Value;
                }

                // A freight line's full amount is added to freight as well as to the subtotal; a
                // null Amount adds nothing to the freight total.
                if (saleOrderItemViewModel.Model?.Item?.AdditionalInfo?.IsFreightItem ?? false)
                {
                    result.TotalFreightAmount ??= 0;
                    result.TotalFreightAmount += saleOrderItemViewModel.Amount.GetValueOrDefault();
                }
            }

            // An expense adds only its tax, and only when IncludeInSOTotal is set. Its amount
            // never reaches SubTotalAmount here.
            foreach (var expenseItemViewModel in orderExpenses.Where(x => !x.IsEmptyItem).ToList())
            {
                if (expenseItemViewModel.IncludeInSOTotal)
                    result.TaxAmount += expenseItemViewModel.Tax;

            }

            // Quantity sums Ordered over lines whose item is not a service type, treating a null
            // Ordered as zero. Lines whose Model.Item is null are left out.
            result.Qty = allowedItems.Where(x => x.Model.Item != null && !ItemTypeExtensions.IsServiceType(x.Model.Item.Type)).Sum(x => x.Ordered ?? 0);
            // Counts distinct ItemId values, so two lines for the same item count as one SKU.
            // Lines with a null ItemId are ignored.
            result.TotalSku = allowedItems.Where(x => x.ItemId != null).Select(x => x.ItemId.Value).Distinct().ToList().Count;

            return result;
        }

        /// <summary>
        /// Totals only the quantities marked for a split shipment. Only lines with a SplitShipQTY
        /// value enter the filter. Each line's tax and weight are scaled from its ordered quantity
        /// to its split quantity.
        /// </summary>
        public SaleOrderTotalDataModel CalculateSplitShippingBalanceData(IList<SaleOrderItemViewModel> orderItems)
        {
            // Divisor that turns DiscountRate, held as a percentage, into a fraction of the line
            // amount.
            int total = 100;
            var allowedItems = new List<SaleOrderItemViewModel>();
            var result = new SaleOrderTotalDataModel();

            foreach (var saleOrderItemViewModel in orderItems.Where(x => !x.IsEmptyItem && x.SplitShipQTY.HasValue).ToList())
            {

                if (saleOrderItemViewModel.SelectedItemShortModel != null)
                {
                    if (saleOrderItemViewModel is SaleOrderGroupItemViewModel && saleOrderItemViewModel.SelectedItemShortModel?.Type != Shared.Common.Enums.Item.ItemType.AssemblyItem)
                    {
                        continue;
                    }
                    if (saleOrderItemViewModel.IsAssemblyItemChild)
                    {
                        continue;
                    }

                    if (saleOrderItemViewModel is SaleOrderGroupItemFooterViewModel)
                    {
                        continue;
                    }

                    if (saleOrderItemViewModel.Status == Shared.Common.Enums.SaleOrder.SaleOrderItemStatus.BulkPickAdded || saleOrderItemViewModel.Status == Shared.Common.Enums.SaleOrder.SaleOrderItemStatus.Split)
                    {
                        continue;
                    }

                    if (saleOrderItemViewModel.AllocationType == Shared.Common.Enums.AllocationType.NotReserveAllocation &&
                        saleOrderItemViewModel.NotReserveAllocationSubType == Shared.Common.Enums.SaleOrder.NotReserveAllocationSubType.FutureDatedOrder)
                    {
                        continue;
                    }
                    allowedItems.Add(saleOrderItemViewModel);
                }

            }

            // Nothing below adds to TotalPallets or TotalFreightAmount, so this method always
            // returns them as null.
            result.SubTotalAmount = 0;
            result.TaxAmount = 0;
            result.TotalWeight = 0;
            result.TotalPallets = null;
            result.TotalFreightAmount = null;
            result.NumOfCases = 0;


            foreach (var saleOrderItemViewModel in allowedItems)
            {

                // The line amount is rebuilt from SplitShipQTY times Rate rather than taken from
                // Amount. A null factor gives zero.
                var t_amount = (saleOrderItemViewModel.SplitShipQTY ?? 0) * (saleOrderItemViewModel.Rate ?? 0);
                // A null DiscountRate makes this null, which adds nothing to the subtotal and
                // leaves DiscountAmount untouched.
                decimal? t_disAmount = t_amount * (saleOrderItemViewModel.DiscountRate / total);
                // Tax per ordered unit, later multiplied by SplitShipQTY. For example, Tax 12 on
                // Ordered 6 gives 2 per unit, so a split quantity of 4 adds 8. A null or zero
                // Ordered gives 0, which avoids dividing by zero.
                decimal perTax = saleOrderItemViewModel.Ordered == null || saleOrderItemViewModel.Ordered == 0 ? 0 : saleOrderItemViewModel.Tax / (decimal)saleOrderItemViewModel.Ordered;
                // Weight per ordered unit, scaled the same way. It is null when weight or Ordered
                // is missing or Ordered is zero, and is then added as zero.
                decimal? t_weight = (saleOrderItemViewModel.Weight == null || saleOrderItemViewModel.Ordered == null || saleOrderItemViewModel.Ordered == 0) ? null : (decimal?)(saleOrderItemViewModel.Weight / (decimal)saleOrderItemViewModel.Ordered);
                result.SubTotalAmount = result.SubTotalAmount + t_amount - (t_disAmount ?? 0);
                result.TaxAmount = result.TaxAmount + perTax * (saleOrderItemViewModel.SplitShipQTY ?? 0);
                result.TotalWeight = result.TotalWeight + (t_weight ?? 0) * (saleOrderItemViewModel.SplitShipQTY ?? 0);
                if (t_disAmount != null)
                {
                    result.DiscountAmount ??= 0;
                    result.DiscountAmount += t_disAmount;
                }
                
                // The case count comes from SplitShipQTYByCase, not CasePack as in the full
                // calculation.
                if (saleOrderItemViewModel.SplitShipQTYByCase != null)
                {
                    result.NumOfCases = result.NumOfCases + saleOrderItemViewModel.SplitShipQTYByCase.Value;
                }    
            }

            // Quantity here is the split quantity of non-service lines, not the ordered quantity.
            result.Qty = allowedItems.Where(x => x.Model.Item != null && !ItemTypeExtensions.IsServiceType(x.Model.Item.Type)).Sum(x => x.SplitShipQTY ?? 0);
            result.TotalSku = allowedItems.Where(x => x.ItemId != null).Select(x => x.ItemId.Value).Distinct().ToList().Count;

            return result;
        }


        /// <summary>
        /// Quick-view variant that computes only TotalWeight, TotalPallets and Qty. All other
        /// fields keep the model's initial values. The filter checks Model.Item instead of
        /// SelectedItemShortModel and has no footer check. Any line with child items that is not an
        /// assembly is skipped like a group header.
        /// </summary>
        public SaleOrderTotalDataModel CalculateData(IList<SaleOrderQuickItemViewPanelViewModel> orderItems)
        {
            var allowedItems = new List<SaleOrderQuickItemViewPanelViewModel>();
            var result = new SaleOrderTotalDataModel();


            foreach (var saleOrderItemViewModel in orderItems.Where(x => !x.IsEmptyItem).ToList())
            {

                if (saleOrderItemViewModel.Model.Item != null)
                {
                    if (saleOrderItemViewModel.Model.IsAssemblyItemChild)
                    {
                        continue;
                    }
                    // A null ChildItems list counts as having no children.
                    bool hasChild = (saleOrderItemViewModel.ChildItems?.Count ?? 0) > 0;
                    if (hasChild && saleOrderItemViewModel.ItemType != Shared.Common.Enums.Item.ItemType.AssemblyItem)
                    {
                        continue;
                    }
                    if (saleOrderItemViewModel.Status == Shared.Common.Enums.SaleOrder.SaleOrderItemStatus.BulkPickAdded || saleOrderItemViewModel.Status == Shared.Common.Enums.SaleOrder.SaleOrderItemStatus.Split)
                    {
                        continue;
                    }
                    if (saleOrderItemViewModel.Model.AllocationType == Shared.Common.Enums.AllocationType.NotReserveAllocation &&
                        saleOrderItemViewModel.Model.NotReserveAllocationSubType == Shared.Common.Enums.SaleOrder.NotReserveAllocationSubType.FutureDatedOrder)
                    {
                        continue;
                    }
                    allowedItems.Add(saleOrderItemViewModel);
                }

            }

            result.TotalWeight = 0;
            result.TotalPallets = null;
            foreach (var saleOrderItemViewModel in allowedItems)
            {
                result.TotalWeight = result.TotalWeight + saleOrderItemViewModel.Model.Weight.GetValueOrDefault();


                if (saleOrderItemViewModel.NumberOfPallets != null)
                {
                    result.TotalPallets ??= 0;
                    result.TotalPallets += saleOrderItemViewModel.NumberOfPallets.Value;
                }

            }


            // Uses the panel's own Qty property, treating null as zero.
            result.Qty = allowedItems.Where(x => x.Model.Item != null && !ItemTypeExtensions.IsServiceType(x.Model.Item.Type)).Sum(x => x.Qty ?? 0);


            return result;


        }

        /// <summary>
        /// Returns true only when the line has an Id and the collection is non-null and contains
        /// it. An unsaved line with a null Id is never excluded.
        /// </summary>
        private bool IsExcludedReturnLine(long? saleOrderItemId, ICollection<long> excludedReturnLineIds)
        {
            return saleOrderItemId != null && excludedReturnLineIds?.Contains(saleOrderItemId.Value) == true;
        }

}
