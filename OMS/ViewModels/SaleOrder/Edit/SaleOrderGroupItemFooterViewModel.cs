/*
 * Acts as the footer row of a grouped sale-order item and holds a single discount that covers the
 * whole group. It reaches its header through a weakly held reference and works on the header's
 * `GroupItems`. `ApplyDiscount` and `RecalculateDiscount` push the footer's rate down to each
 * child. `OpenDiscount` runs the discount dialog and then either clears the discount on the footer
 * and every child or applies the new one. `HeaderItem` must be set before any discount method
 * runs, because those methods read its children directly.
 */
using MireDex.Client.Commands;
using OMS.Domain.Models.Discount;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Interfaces.Items;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.SaleOrder.Interfaces;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Managers.Calculator;
using System;
using System.Linq;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.SaleOrders;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Data.Models;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public class SaleOrderGroupItemFooterViewModel : SaleOrderItemViewModel, IGroupFooterItem
    {
        private readonly NavigationExplorer _navigationExplorer;
        /// <summary>
        /// Stays null until `HeaderItem` is assigned, so the getter returns null for a footer that
        /// was never linked.
        /// </summary>
        private WeakReferenceEx<SaleOrderGroupItemViewModel> _headerItem;

        public SaleOrderGroupItemFooterViewModel(
			IValidationManager validationManager,
			NavigationManager navigationManager,
			SaleOrderItemService saleOrderItemService,
			MireDex.Client.Utils.ViewParams viewParams,
			NavigationExplorer navigationExplorer,
			MessageDialog messageDialog,
			Messenger messenger,
            TaxCodeService taxCodeService,
			UnitOfMeasureManager unitOfMeasureManager,
            IDiscountManager discountManager,
            CompanySettingsProvider companySettingsProvider,
            ItemService itemService,
            ICartonCaseManager cartonCaseManager,
            SecurityManager securityManager,
            OMS.ViewModels.ArchiveItem.IArchiveItemManager archiveItemManager,
		    CustomDictionaryService customDictionaryService,
		    ItemExpenseTemplateService itemExpenseTemplateService,
            ICalculatorManager calculatorManager,
		    DynamicDictionaryService dynamicDictionaryService,
            ISaleOrderAllocationTypeManager saleOrderAllocationTypeManager) 
			: base(validationManager, saleOrderItemService, navigationManager, viewParams, navigationExplorer, messageDialog, messenger, taxCodeService, unitOfMeasureManager, discountManager, companySettingsProvider, itemService, cartonCaseManager, securityManager, archiveItemManager, customDictionaryService, itemExpenseTemplateService, calculatorManager, dynamicDictionaryService, saleOrderAllocationTypeManager)
        {
            _navigationExplorer = navigationExplorer;
        }

        public SaleOrderGroupItemViewModel HeaderItem
        {
            get => _headerItem?.Target;
            set => _headerItem = new WeakReferenceEx<SaleOrderGroupItemViewModel>(value);
        }

        /// <summary>
        /// A footer row can be neither voided nor deleted on its own.
        /// </summary>
        public override bool CanVoidItem => false;

        public override bool CanDeleteItem => false;

        /// <summary>
        /// Applies the discount to every child, void ones included, and marks each as discounted
        /// through the group. The footer then records the rate and taxable flag and takes its
        /// amount as the sum of the non-void children's discount amounts.
        /// </summary>
        public override void ApplyDiscount(decimal rate, ref decimal? original, bool taxable, decimal? discountAmount = null)
        {
            foreach (var item in HeaderItem.GroupItems)
            {
				item.DiscountAppliedToGroup = true;

				// The same `original` is passed by reference to every child in turn, so a value
				// written by one child's call is what the next child receives.
				item.ApplyDiscount(rate, ref original, taxable);
            }

            IsDiscountApplied = true;
            DiscountRate = rate;
            DiscountTaxable = taxable;
            DiscountAmount = HeaderItem.CalculateChildDiscountAmount();
            // The footer's own total is refreshed before the order total, so the parent sums the
            // updated footer.
            RaisePropertiesChanged();
            UpdateTotalAmount();
            ParentViewModel.CalculateTotalAmount();
        }

        public override void RecalculateDiscount(bool useSavedAmount = true)
        {
			if (IsDiscountApplied)
			{
				// A null `Amount` is sent as 0. With `useSavedAmount` false, `Amount` is null and
				// the manager works from `Rate` alone.
				var observableDiscount = DiscountManager.ApplyDiscount(new ApplyDiscountModel
				{
					OriginalAmount = Amount ?? 0,
					Rate = DiscountRate,
					Amount = useSavedAmount ? DiscountAmount : null
				}, false);

				var previousDiscountAmount = DiscountAmount;
				DiscountAmount = observableDiscount.DiscountAmount;

				RaisePropertiesChanged();

				// Children are discounted again only when the footer's amount actually changed. A
				// fresh null `original` is passed for this pass.
				if (previousDiscountAmount != observableDiscount.DiscountAmount)
				{
					decimal? original = null;

					foreach (var item in HeaderItem.GroupItems)
					{
						// This relies on `DiscountRate` holding a value whenever
						// `IsDiscountApplied` is true.
						item.ApplyDiscount(DiscountRate.Value, ref original, DiscountTaxable);
					}
					ParentViewModel.CalculateTotalAmount();
				}
			}

		}

		public void InitGroupDiscount()
		{
			if (IsDiscountApplied)
			{
				// Rebuilds the footer amount from non-void children, and skips null amounts. For
				// example, children with 5, null and a void 3 give 5.
				DiscountAmount = HeaderItem.GroupItems.Where(x => x.Status != SaleOrderItemStatus.Void).Sum(x => x.DiscountAmount);

				UpdateTotalAmount();

				RaisePropertiesChanged();
			}
		}

	    public override void OpenDiscount()
        {
            // This is true when every child either has a fixed quantity or is invoiced. It is also
            // true for an empty group. In that case the dialog opens read-only and delete is
            // disabled.
            var canChange = HeaderItem.GroupItems.All(x => !x.CanChangeQty || x.Status == SaleOrderItemStatus.Invoiced);

			ViewParams["DiscountPriceInitParam"] = new DiscountPriceInitParam
            {
                IsView = canChange,
                CanDelete = !canChange,
                Amount = Amount,
                DiscountRate = DiscountRate,
                DiscountAmount = DiscountAmount,
                DiscountTaxable = DiscountTaxable,
	            BusinessObjectType = BusinessObjectType.SaleOrder
			};

            var result = _navigationExplorer.ShowDiscountPriceDialog(BusinessObjectType.SaleOrder);

            // A cancelled dialog, or one without a `DiscountPriceResult`, leaves the discount
            // untouched.
            if (result.Result != null && result.Result.Value && result.HasOutputResult<DiscountPriceResult>())
            {
                var discountResult = result.GetOutputResult<DiscountPriceResult>();

                if (discountResult.Delete)
                {
                    IsDiscountApplied = false;
	                DiscountRate = null;
	                DiscountTaxable = false;
	                DiscountAmount = null;

					// Clearing covers every child, void ones included, and each child's tax is
					// recomputed without the discount.
					foreach (var item in HeaderItem.GroupItems)
					{
						item.IsDiscountApplied = false;
						item.DiscountAppliedToGroup = false;
						item.DiscountAmount = null;
						item.DiscountTaxable = false;
						item.DiscountRate = null;
						item.CalculateTax();
					}

					UpdateTotalAmount();
                    ParentViewModel.CalculateTotalAmount();
	                // Lets the header recompute its own amounts and the footer's amount after the
	                // discount has been removed.
	                HeaderItem?.UpdateFooterAndHeaderAmount();

					return;
                }

                var amount = discountResult.DiscountAmount;
                // A missing rate is passed as 0. The dialog's amount is passed both as `original`
                // and as `discountAmount`.
                ApplyDiscount(discountResult.DiscountRate ?? 0, ref amount, discountResult.DiscountTaxable, discountResult.DiscountAmount);
	            // The header then rewrites the footer amount and clears and recalculates the
	            // footer discount against it.
	            HeaderItem?.UpdateFooterAndHeaderAmount();
            }
        }

        /// <summary>
        /// Maps the group-footer interface's hidden flag onto the inherited `IsHidden`.
        /// </summary>
        bool IGroupFooterItem.IsHidden
		{
			get => IsHidden;
			set => IsHidden = value;
		}
    }
}
