/*
 * Keeps the footer row of an item group in an invoice edit list in step with that group's sub
 * items for discounts. ApplyDiscount passes a rate down to each matching sub item, then sums their
 * discount amounts onto the footer and refreshes the footer and parent totals. RecalculateDiscount
 * asks the discount manager for a new amount on the footer's Amount and, only when that amount has
 * changed, reapplies it to the sub items. OpenDiscount shows the discount dialog and then either
 * clears the discount on the footer and its sub items or hands the result to ApplyDiscount.
 * InitGroupDiscount only re-totals amounts already on the sub items.
 */
using System;
using System.Linq;

using MireDex.Client.Utils;

using OMS.Core.Managers;
using OMS.Domain.Enums;
using OMS.Domain.Models.Discount;
using OMS.Domain.Models.Invoice;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Discount.Data.Models;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Managers.Calculator;

namespace OMS.ViewModels.Invoice.Edit
{
    /// <summary>
    /// Amount, the discount fields, ParentViewModel and the totals methods used here come from
    /// InvoiceItemViewModel, since they are not declared in this class.
    /// </summary>
    public class InvoiceGroupFooterItemViewModel : InvoiceItemViewModel, IGroupFooterItem
    {
        /// <summary>
        /// Kept because OpenDiscount opens the discount dialog through it; the same instance is
        /// also passed to the base constructor.
        /// </summary>
        private readonly NavigationExplorer _navigationExplorer;
        public InvoiceGroupFooterItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, NavigationExplorer navigationExplorer, Messenger messenger, ViewParams viewParams, TaxCodeService taxCodeService, UnitOfMeasureManager unitOfMeasureManager, ItemService itemService, InvoiceService invoiceService, IDiscountManager discountManager, MessageDialog messageDialog, ITransactionNavigationHelper transactionNavigationHelper, IArchiveItemManager archiveItemManager, OMS.Shared.Common.Managers.CartonsCase.Interfaces.ICartonCaseManager cartonCaseManager, IFormBuilderSettingsManager formBuilderSettingsManager, CustomDictionaryService customDictionaryService, DynamicDictionaryService dynamicDictionaryService, ICalculatorManager calculatorManager) : base(validationManager, navigationExplorer, navigationManager, messenger, viewParams, taxCodeService, unitOfMeasureManager, itemService, invoiceService, discountManager, messageDialog, transactionNavigationHelper, archiveItemManager, cartonCaseManager, formBuilderSettingsManager, customDictionaryService, dynamicDictionaryService, calculatorManager)
        {
            _navigationExplorer = navigationExplorer;
        }
        /// <summary>
        /// Null while the group is unsaved; every sub item filter here then matches on TempGroupId
        /// instead.
        /// </summary>
        public long? GroupId
        {
            get;
            set;
        }
        /// <summary>
        /// Used for matching only while GroupId is null.
        /// </summary>
        public Guid TempGroupId
        {
            get;
            set;
        }
        /// <summary>
        /// The original amount is passed by ref to each sub item in turn, so each call can change
        /// the value the next sub item sees. The footer's own amount is later summed from the sub
        /// items and is not read from original.
        /// </summary>
        public override void ApplyDiscount(decimal rate, ref decimal? original, bool taxable, decimal? discountAmount = null)
        {
            // Sub items with a saved group match on the footer's GroupId; unsaved groups fall back to
            // TempGroupId, so the match still works before the group has a database id.
            var subItems = ParentViewModel.OrderItems.Where(x => x is InvoiceGroupSubItemViewModel viewModel && ((GroupId != null && viewModel.GroupId == GroupId) || (GroupId == null && viewModel.TempGroupId == TempGroupId))).ToList();
            foreach (var container in subItems)
            {
                // Set before the sub item's own ApplyDiscount runs, so that call already sees the
                // discount as coming from the group.
                container.DiscountAppliedToGroup = true;
                container.ApplyDiscount(rate, ref original, taxable);
            }
            IsDiscountApplied = true;
            DiscountTaxable = taxable;
            DiscountRate = rate;
            // Null amounts are skipped, and an empty list gives 0. For example, sub items holding
            // 5, null and 2.5 give 7.5.
            DiscountAmount = subItems.Sum(x => x.DiscountAmount);
            RaisePropertiesChanged();
            // The footer total is refreshed before the parent recomputes the invoice total.
            UpdateTotalAmount();
            ParentViewModel.UpdateTotal();
        }
        /// <summary>
        /// When useSavedAmount is true, the current DiscountAmount goes to the manager as Amount.
        /// When it is false, Amount is null and the manager gets only OriginalAmount and Rate.
        /// </summary>
        public override void RecalculateDiscount(bool useSavedAmount = true)
        {
            if (IsDiscountApplied)
            {
                var discountManager = DiscountManager;
                var result = discountManager.ApplyDiscount(new ApplyDiscountModel
                {
                    OriginalAmount = Amount.GetValueOrDefault(),
                    Rate = DiscountRate,
                    Amount = useSavedAmount ? DiscountAmount : null
                }, false);
                // When the amount is unchanged, nothing is pushed to the sub items and the totals
                // are not updated.
                if (DiscountAmount != result.DiscountAmount)
                {
                    DiscountAmount = result.DiscountAmount;
                    RaisePropertiesChanged();
                    var subItems = ParentViewModel.OrderItems.Where(x => x is InvoiceGroupSubItemViewModel viewModel && ((GroupId != null && viewModel.GroupId == GroupId) || (GroupId == null && viewModel.TempGroupId == TempGroupId))).ToList();
                    var discountAmount = result.DiscountAmount;
                    // Unlike ApplyDiscount, this path leaves DiscountAppliedToGroup alone and
                    // keeps the manager's amount on the footer rather than re-summing it from the
                    // sub items.
                    subItems.ForEach(x => x.ApplyDiscount((decimal)DiscountRate, ref discountAmount, DiscountTaxable));
                    ParentViewModel.UpdateTotal();
                }
            }
        }
        public override void OpenDiscount()
        {
            var subItems = ParentViewModel.OrderItems.Where(x => x is InvoiceGroupSubItemViewModel viewModel && ((GroupId != null && viewModel.GroupId == GroupId) || (GroupId == null && viewModel.TempGroupId == TempGroupId))).ToList();
            // Set before the dialog opens, with the footer's current amount, rate and taxable flag
            // under this key.
            ViewParams["DiscountPriceInitParam"] = new DiscountPriceInitParam
            {
                CanDelete = true,
                Amount = Amount,
                DiscountRate = DiscountRate,
                DiscountAmount = DiscountAmount,
                DiscountTaxable = DiscountTaxable,
                BusinessObjectType = BusinessObjectType.GroupItem
            };
            var dialogResult = _navigationExplorer.ShowDiscountPriceDialog(BusinessObjectType.GroupItem);
            // A cancelled dialog, or one that returns no DiscountPriceResult, leaves every
            // discount unchanged.
            if (dialogResult.Result != true || !dialogResult.HasOutputResult<DiscountPriceResult>())
            {
                return;
            }
            var source = ParentViewModel.OrderItems.Where(x => x is InvoiceGroupItemViewModel viewModel && ((GroupId != null && viewModel.Id == GroupId) || (GroupId == null && viewModel.TempGroupId == TempGroupId))).ToList();
            var originalResult = dialogResult.GetOutputResult<DiscountPriceResult>();
            // Delete clears the discount on the footer and on each matching sub item directly,
            // without going through ApplyDiscount.
            if (originalResult.Delete)
            {
                IsDiscountApplied = false;
                DiscountRate = null;
                DiscountTaxable = false;
                DiscountAmount = null;
                foreach (var subItem in subItems)
                {
                    subItem.IsDiscountApplied = false;
                    subItem.DiscountAppliedToGroup = false;
                    subItem.DiscountAmount = null;
                    subItem.DiscountTaxable = false;
                    subItem.DiscountRate = null;
                }
                UpdateTotalAmount();
                ParentViewModel.UpdateTotal();
                return;
            }

            // The dialog's amount becomes the starting ref amount. The taxable flag keeps the
            // footer's current value rather than coming from the dialog.
            var originalMount = originalResult.DiscountAmount;
            ApplyDiscount(original: ref originalMount, rate: (decimal)originalResult.DiscountRate, taxable: DiscountTaxable);
        }
        /// <summary>
        /// Does nothing unless IsDiscountApplied is set. If no matching sub items are in OrderItems
        /// yet, the footer amount becomes 0.
        /// </summary>
        public void InitGroupDiscount()
        {
            if (IsDiscountApplied)
            {
                // Totals a discount already loaded on the sub items, without recomputing it. This
                // filter matches on GroupId, as the other methods do.
                var subItems = ParentViewModel.OrderItems.Where(x => x is InvoiceGroupSubItemViewModel viewModel && ((GroupId != null && viewModel.GroupId == GroupId) || (GroupId == null && viewModel.TempGroupId == TempGroupId))).ToList();
                DiscountAmount = subItems.Sum(x => x.DiscountAmount);
                RaisePropertiesChanged();
            }
        }
    }
}
