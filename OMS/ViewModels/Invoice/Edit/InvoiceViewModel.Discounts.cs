/*
 * Manages discounts on invoice lines and exposes the invoice's attachment, return, expense-cost
 * and landed-cost commands. Adding a line discount and applying an order-wide discount follow the
 * same path: an init parameter goes into ViewParams, the discount dialog opens through
 * _navigationExplorer, and the returned DiscountPriceResult is spread over the target lines by
 * ApplyDiscount. A ref remaining amount carries a fixed discount from line to line, and a final
 * step corrects rounding on one line. Group headers are linked to their sub-items by Id against
 * GroupId, or by TempGroupId. Removal resets line totals through _discountManager and clears the
 * order-level DiscountAmount and DiscountRate.
 */
using MireDex.Client.Commands;
using MoreLinq;
using OMS.Domain.Models.Discount;
using OMS.Domain.Models.Invoice;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.LandedCost.DetailedPanels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.ViewModels.Invoice.Edit
{
    public partial class InvoiceViewModel : BaseOrderWithCustomDataViewModel<InvoiceModel, InvoiceItemModel, InvoiceItemViewModel>, ICustomerPaymentBasedViewModel, IInvoiceDetailedPanelParent
    {
        #region Properties

        /// <summary>
        /// Executing only sets ItemsRadioButtonIsChecked to true.
        /// </summary>
        public DelegateCommand GoToItemsTabCommand =>
            GetCommand(() => GoToItemsTabCommand, () => ItemsRadioButtonIsChecked = true);

        public DelegateCommand AttachFilesCommand => GetCommand(() => AttachFilesCommand, AttachFiles);

        public AttachFilesListViewModel AttachFilesList { get; set; }
        /// <summary>
        /// Attachments stay hidden until the invoice has an Id.
        /// </summary>
        public bool HideAttachments => !Id.HasValue;

        public SimpleAsyncDelegateCommand ReturnCommand => GetAsyncCommand(() => ReturnCommand, Return, CanReturn);

        /// <summary>
        /// True when at least one line has a ReturnedQty; when OrderItems is null the lifted
        /// comparison null &gt; 0 yields false.
        /// </summary>
        public bool ShowReturnedQtyColumn =>
            OrderItems?.Count(x => x.ReturnedQty.HasValue) > 0;

        public DelegateCommand CopyExpenseActualCostToRateCommand => GetCommand(() => CopyExpenseActualCostToRateCommand, CopyExpenseActualCostToRate);
        public DelegateCommand CopyExpenseCostToRateCommand => GetCommand(() => CopyExpenseCostToRateCommand, CopyExpenseCostToRate);
        public DelegateCommand CopyExpenseActualCostToCostCommand => GetCommand(() => CopyExpenseActualCostToCostCommand, CopyExpenseActualCostToCost);
        public DelegateCommand OpenLandedCostWindowCommand => GetCommand(() => OpenLandedCostWindowCommand, OpenLandedCostWindow);
        public DelegateCommand ShowLinkedLandedCostCommand => GetCommand(() => ShowLinkedLandedCostCommand, ShowLinkedLandedCost);

        public bool LinkItemDescriptionToCustomer { get; set; }
        public bool AutomateLinkingItemDescriptionToCustomer { get; set; }
        public override BusinessObjectType BusinessObjectType => BusinessObjectType.Invoice;

        public SourceOrderLandedCostLinkedDetailedPanelViewModel OrderLandedCostLinkedDetailedPanelViewModel { get; private set; }

        /// <summary>
        /// Plain wrapper over the backing field; setting it raises no property change here.
        /// </summary>
        public InvoiceEditTabMenu SelectedTabMenu
        {
            get => _selectedTabMenu;
            set => _selectedTabMenu = value;
        }

        #endregion Properties

        #region Private Methods

        /// <summary>
        /// Returns null when no line is selected or the selected line has no item.
        /// </summary>
        protected override long? GetSelectedItemId()
        {
            return SelectedOrderItem?.SelectedItem?.Id;
        }

        #region AttachFiles

        private void AttachFiles()
        {
            AttachFilesList.Show();
        }

        #endregion AttachFiles

        #region DiscountPrice

        #region AddDiscount

        /// <summary>
        /// Targets selected lines that are not empty, not headers and not marked IgnoreDiscount;
        /// InvoiceGroupItemViewModel lines can still be among them and are handled below.
        /// </summary>
        private void AddDiscount()
        {
            var selectedItems = OrderItems.Where(x =>
                    x.Selected && !x.IsEmptyItem && !x.IsHeader && !x.IgnoreDiscount)
                .ToList();

            // DiscountTaxable starts as true when every selected line is discount-taxable or no
            // selected line has a sales tax code; Amount is the sum of the selected line amounts.
            ViewParams[nameof(DiscountPriceInitParam)] = new DiscountPriceInitParam
            {
                CanDelete = false,
                Amount = selectedItems.Sum(x => x.Amount),
                DiscountTaxable = selectedItems.All(x => x.DiscountTaxable) || selectedItems.All(x => !x.SalesTaxCodeId.HasValue),
                BusinessObjectType = BusinessObjectType.InvoiceFooter
            };

            var result = _navigationExplorer.ShowDiscountPriceDialog(BusinessObjectType.InvoiceFooter);

            // A cancelled dialog or a missing DiscountPriceResult leaves every line unchanged.
            if (result.Result != true || !result.HasOutputResult<DiscountPriceResult>())
            {
                return;
            }

            var outputResult = result.GetOutputResult<DiscountPriceResult>();

            // When all sub-items of a selected group header are also selected, they are removed
            // from the list, so the discount goes through the header only and is not counted
            // twice. For example, a header with 3 children and all 3 selected keeps only the
            // header; with 2 of 3 selected, all lines stay.
            foreach (var headerItem in selectedItems.OfType<InvoiceGroupItemViewModel>().ToList())
            {
                var childCount = OrderItems.Count(x =>
                    x is InvoiceGroupSubItemViewModel member &&
                    (headerItem.Id.HasValue && headerItem.Id == member.GroupId ||
                     headerItem.TempGroupId == member.TempGroupId));
                var childCountSelected = selectedItems.Where(x =>
                    x is InvoiceGroupSubItemViewModel member &&
                    (headerItem.Id.HasValue && headerItem.Id == member.GroupId ||
                     headerItem.TempGroupId == member.TempGroupId)).ToList();
                if (childCount == childCountSelected.Count)
                {
                    foreach (var member in childCountSelected)
                    {
                        selectedItems.Remove(member);
                    }
                }
            }


            // remainingDiscount carries the remaining fixed discount amount across items by ref, so each
            // ApplyDiscount call can take its share of a fixed amount and leave the rest for the
            // following lines.
            var remainingDiscount = outputResult.DiscountAmount;

            foreach (var item in selectedItems)
            {
                // DiscountRate.Value requires the dialog to return a rate, even when a fixed
                // amount was entered.
                item.ApplyDiscount(outputResult.DiscountRate.Value, ref remainingDiscount, outputResult.DiscountTaxable);
            }

            // Sums the discount actually given: a header first refreshes its amounts, then reports
            // its children's discount, and any other line adds its own DiscountAmount.
            decimal? difference = 0.0m;
            foreach (var item in selectedItems)
            {
                if (item is InvoiceGroupItemViewModel header)
                {
                    header.UpdateFooterAndHeaderAmount(false);
                    difference += header.CalculateChildDiscountAmount();
                }
                else
                {
                    difference += item.DiscountAmount;
                }
            }

            // When a fixed amount was entered and the per-line discounts do not add up to it, the
            // last selected line is discounted again with what is left in remainingDiscount to absorb the
            // remainder. This needs at least one selected item, since Last throws on an empty
            // list.
            if (outputResult.DiscountAmount.HasValue && outputResult.DiscountAmount != difference)
            {
                var lastItemSelected = selectedItems.Last();
                lastItemSelected.ApplyDiscount(outputResult.DiscountRate.Value, ref remainingDiscount, outputResult.DiscountTaxable);
            }
        }

        #endregion AddDiscount

        #region CanAddDiscount

        /// <summary>
        /// Enabled only when lines are loaded, the invoice can be modified, and at least one
        /// selected line is neither empty nor a header, and no selected line is already discounted
        /// or invalid. A selected group header also needs all its sub-items selected and none of
        /// them discounted, and no selected sub-item may belong to an already discounted header.
        /// </summary>
        private bool CanAddDiscount()
        {
            if (OrderItems == null)
            {
                return false;
            }

            if (!CanModify)
            {
                return false;
            }

            var selectedItems = OrderItems.Where(x =>
                    x.Selected && !x.IsEmptyItem && !x.IsHeader)
                .ToList();

            if (!selectedItems.Any())
            {
                return false;
            }

            if (selectedItems.Any(x => x.IsDiscountApplied || !x.IsValid()))
            {
                return false;
            }

            var headerItems = selectedItems.Where(x => x is InvoiceGroupItemViewModel).ToList();

            if (headerItems.Any())
            {
                foreach (var header in headerItems
                             .Cast<InvoiceGroupItemViewModel>())
                {
                    var childItemsList = OrderItems.Where(x =>
                        x is InvoiceGroupSubItemViewModel member &&
                        (header.Id.HasValue && header.Id == member.GroupId ||
                         member.TempGroupId == header.TempGroupId)).ToList();
                    if (childItemsList.Any(x => x.IsDiscountApplied))
                    {
                        return false;
                    }

                    var selectedItemsList = selectedItems.Where(x =>
                        x is InvoiceGroupSubItemViewModel member &&
                        (header.Id.HasValue && header.Id == member.GroupId ||
                         member.TempGroupId == header.TempGroupId)).ToList();
                    if (childItemsList.Count != selectedItemsList.Count)
                    {
                        return false;
                    }
                }
            }

            var subItems = selectedItems.Where(x => x is InvoiceGroupSubItemViewModel).ToList();
            if (!subItems.Any())
            {
                return true;
            }

            foreach (var subItem in subItems
                         .Cast<InvoiceGroupSubItemViewModel>())
            {
                // First throws if a selected sub-item has no matching header in OrderItems; a
                // TempGroupId match counts here only when the header's TempGroupId is not
                // Guid.Empty.
                if (OrderItems.First(x =>
                                    x is InvoiceGroupItemViewModel header &&
                                    (header.Id.HasValue && header.Id == subItem.GroupId || header.TempGroupId != Guid.Empty &&
                                    header.TempGroupId == subItem.TempGroupId))
                                .IsDiscountApplied)
                {
                    return false;
                }
            }

            return true;
        }

        #endregion CanAddDiscount

        #region ApplyDiscountToOrder

        /// <summary>
        /// Targets lines that are not empty and not headers, whose item does not ignore discounts,
        /// and whose DiscountRate is null or zero; the dialog opens in view mode when the invoice
        /// cannot be modified.
        /// </summary>
        private void ApplyDiscountToOrder()
        {
            var itemsWithoutDiscount = OrderItems.Where(x => !x.IsEmptyItem
                                                             && !x.IsHeader
                                                             && !x.SelectedItem.IgnoreDiscount
                                                             && (x.DiscountRate == null
                                                                 || x.DiscountRate == 0)).ToList();

            ViewParams[nameof(DiscountPriceInitParam)] = new DiscountPriceInitParam
            {
                IsView = !CanModify,
                Amount = itemsWithoutDiscount.Sum(x => x.Amount),
                CanDelete = false,
                BusinessObjectType = BusinessObjectType.InvoiceFooter
            };

            var result = _navigationExplorer.ShowDiscountPriceDialog(BusinessObjectType.InvoiceFooter);

            if (result.Result != true || !result.HasOutputResult<DiscountPriceResult>())
            {
                return;
            }

            var outputResult = result.GetOutputResult<DiscountPriceResult>();

            SetDiscountOnOrder(itemsWithoutDiscount, outputResult);

            // Totals are refreshed only after the discount has been spread over the lines.
            UpdateTotal();
        }

        #endregion ApplyDiscountToOrder

        #region CanApplyDiscountToOrder

        private bool CanApplyDiscountToOrder()
        {
            return !_hasItemDiscount;
        }

        #endregion CanApplyDiscountToOrder

        #region SetDiscountOnOrder

        /// <summary>
        /// Clears the order-level discount, then spreads the dialog's rate (null taken as 0) and
        /// fixed amount over the given lines; returns early when the line discounts already add up
        /// to the requested amount.
        /// </summary>
        private void SetDiscountOnOrder(IList<InvoiceItemViewModel> itemsWithoutDiscount, DiscountPriceResult outputResult)
        {
            DiscountAmount = null;
            DiscountRate = null;

            var remainingDiscount = outputResult.DiscountAmount;
            itemsWithoutDiscount.ForEach(x => x.ApplyDiscount(outputResult.DiscountRate ?? 0, ref remainingDiscount,
                outputResult.DiscountTaxable));

            if (itemsWithoutDiscount.Sum(x => x.DiscountAmount) == outputResult.DiscountAmount)
            {
                return;
            }

            // A positive difference means the lines got too little discount, a negative one too
            // much.
            var difference = outputResult.DiscountAmount - itemsWithoutDiscount.Sum(x => x.DiscountAmount);

            // The last line takes a positive difference; a negative one goes to the last line
            // whose discount exceeds it, so that line's discount stays positive. For example,
            // 10.00 spread as 3.33 on three lines leaves 0.01, and the last line goes to 3.34.
            var lastItem = itemsWithoutDiscount.LastOrDefault(x => difference > 0 || x.DiscountAmount > Math.Abs(difference ?? 0));

            if (lastItem != null)
            {
                lastItem.DiscountAmount += difference;
                // Without both values, the rate cannot be derived from the corrected amount, so it
                // is left as is.
                if (lastItem.DiscountAmount == null || lastItem.Amount == null)
                {
                    return;
                }

                // The rate is rebuilt from the corrected amount as a percentage, e.g. 3.34 on an
                // amount of 100 gives 3.34, rounded away from zero; CalculateAmount then refreshes
                // the line.
                lastItem.DiscountRate = RoundHelper.RoundRate(lastItem.DiscountAmount.Value / lastItem.Amount.Value * 100, MidpointRounding.AwayFromZero);
                lastItem.CalculateAmount();
            }
        }

        #endregion SetDiscountOnOrder

        #endregion DiscountPrice

        #region RemoveDiscount

        /// <summary>
        /// Only an order-level rate leads to a recomputed discount amount; with no rate, nothing
        /// changes.
        /// </summary>
        private void RecalculateDiscount()
        {
            if (DiscountRate == null)
            {
                return;
            }

            _discountManager.RecalculateDiscountAmount(this);
        }

        private void RemoveDiscount()
        {
            // With no line selected, every discounted line that is neither empty nor a header is
            // cleared; otherwise only selected discounted non-empty lines are, and the header
            // check is not applied.
            var items = !OrderItems.Any(x => x.Selected)
                ? OrderItems.Where(x =>
                        !x.IsEmptyItem && !x.IsHeader && x.IsDiscountApplied)
                    .ToList()
                : OrderItems.Where(x =>
                        x.Selected && !x.IsEmptyItem && x.IsDiscountApplied)
                    .ToList();

            var itemsToUpdate = items.Select(x => (IDiscountableItemModel)x).ToList();

            // Line totals are reset through the discount manager before each line recomputes its
            // total and raises change notifications.
            _discountManager.SetTotalAmountInternal(itemsToUpdate);

            foreach (var item in items)
            {
                item.UpdateTotalAmount();
                item.RaisePropertiesChanged();
            }

            DiscountAmount = null;
            DiscountRate = null;

            RaisePropertiesChanged();

            UpdateTotal();

            // Runs last so the discount flags reflect the lines as they are after removal and the
            // total update.
            CheckItemsHasDiscount();
        }

        /// <summary>
        /// Enabled when the invoice can be modified and either some line has a discount or an
        /// order-level DiscountAmount is set.
        /// </summary>
        private bool CanRemoveDiscount()
        {
            return CanModify &&
                   (OrderItems.Any(x => x.IsDiscountApplied) ||
                    DiscountAmount != null);
        }

        #endregion RemoveDiscount

        #endregion Private Methods
    }
}
