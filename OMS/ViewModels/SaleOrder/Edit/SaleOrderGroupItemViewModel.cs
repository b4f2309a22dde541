/*
 * Acts as the header row of a grouped sale-order item, owning the child sub-items and a weakly
 * held footer. `OrderItemGroupMode` splits its behaviour into two cases. In `ItemGroup` mode the
 * header discounts itself and passes edit settings down to the children. In any other mode it
 * derives `GroupRate` and `GroupAmount` from the children and hands discounting to the footer.
 * `UpdateFooterAndHeaderAmount` is the shared recompute step, and the discount and quantity paths
 * run it after they change things. Quantity, unit-of-measure, selection and visibility changes are
 * pushed down to the children.
 */
using MireDex.Client.Commands;
using OMS.Attributes;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.SaleOrders;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.SaleOrder.Interfaces;
using OMS.UnitOfMeasure.Models.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Managers.Calculator;
using OMS.View.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using OMS.ViewModels.Core.Base.Order.OrderItem;

namespace OMS.ViewModels.SaleOrder.Edit
{
	public class SaleOrderGroupItemViewModel : SaleOrderItemViewModel, IGroupHeaderItem<SaleOrderGroupSubItemViewModel>
	{
		private readonly SaleOrderItemService _saleOrderItemService;
		private decimal _groupRate;
		private decimal _groupAmount;
		private bool _isItemsHidden;
		/// <summary>
		/// Null until `FooterItem` is assigned. Code that reaches the footer checks for that.
		/// </summary>
		private WeakReferenceEx<SaleOrderGroupItemFooterViewModel> _footerItem;

		public SaleOrderGroupItemViewModel(
			IValidationManager validationManager,
			NavigationManager navigationManager, 
			SaleOrderItemService saleOrderItemService, 
			MireDex.Client.Utils.ViewParams viewParams, 
			NavigationExplorer navigationExplorer, 
			MessageDialog messageDialog, 
			Messenger messenger, 
			TaxCodeService taxCodeService, 
			OMS.Core.Managers.UnitOfMeasureManager unitOfMeasureManager, 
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
			_saleOrderItemService = saleOrderItemService;
			GroupItems = new List<SaleOrderGroupSubItemViewModel>();
		}

		/// <summary>
		/// Toggles whether the children and footer are shown.
		/// </summary>
		public DelegateCommand CollapseItemsCommand => GetCommand(() => CollapseItemsCommand, CollapseItems);

		public bool IsItemsHidden
		{
			get => _isItemsHidden;
			set => _isItemsHidden = value;
		}

		/// <summary>
		/// Written only by `UpdateFooterAndHeaderAmount`, and only outside `ItemGroup` mode.
		/// </summary>
		public decimal GroupRate
		{
			get => _groupRate;
			private set => _groupRate = value;
		}

		public decimal GroupAmount
		{
			get => _groupAmount;
			private set => _groupAmount = value;
		}

		public IList<SaleOrderGroupSubItemViewModel> GroupItems { get; set; }

		public SaleOrderGroupItemFooterViewModel FooterItem
		{
			get => _footerItem?.Target;
			set => _footerItem = new WeakReferenceEx<SaleOrderGroupItemFooterViewModel>(value);
		}

		/// <summary>
		/// `Ordered` is read from the model's `Qty`. A value is required, and while `CanChangeQty`
		/// enables the rule it must be at least `InvoicedQty`.
		/// </summary>
		[RequiredRule("“Qty” field is required", Order = 0)]
		[GreaterOrEqualsThanValueNumericRule(ErrorMessage = "Must be greater or equals than invoiced quantity {0:#,0.#####}.", OppositeProperty = nameof(InvoicedQty), ComparisonType = ComparisonType.GreaterOrEqual, Order = 2, IsEnableValidationProperty = nameof(CanChangeQty))]
		public override decimal? Ordered
		{
			get => base.Model.Qty;
		}

		/// <summary>
		/// Deletable only when every child is deletable. An empty list allows deletion and a null
		/// list does not.
		/// </summary>
		public override bool CanDeleteItem => GroupItems?.All(x => x.CanDeleteItem) ?? false;

		public void UpdateFooterAndHeaderAmount()
		{
			// A null or zero header quantity counts as 1, which avoids dividing by zero.
			var qty = Ordered == null || Ordered == decimal.Zero ? 1 : Ordered;

			// Gives the per-unit rate. For example, non-void child amounts 30 and 20 with
			// `Ordered` 5 give 10; with `Ordered` 0 they give 50.
			var rate = GroupItems.Where(x => x.Status != SaleOrderItemStatus.Void).Sum(vm => vm.Amount) /
					   qty;

			if (OrderItemGroupMode != OrderItemGroupMode.ItemGroup)
			{
				// Net of discounts. For example, a child with 30 less 5 and a child with 20 and no
				// discount give 45.
				GroupAmount = GroupItems.Where(x => x.Status != SaleOrderItemStatus.Void)
					.Sum(vm => (vm.Amount ?? decimal.Zero) - (vm.DiscountAmount ?? decimal.Zero));

				GroupRate = rate ?? decimal.Zero;

				UpdateTotalAmount();
			}


			if (FooterItem is not null)
			{
				FooterItem.Model.Amount = GroupItems.Where(x => x.Status != SaleOrderItemStatus.Void).Sum(vm => vm.TotalAmount ?? decimal.Zero);
				FooterItem.Model.Rate = rate;

				FooterItem.RaisePropertiesChanged();

				// Clearing the amount first makes `RecalculateDiscount` derive it from the rate on
				// the new footer amount. A footer that still has a rate then sees the amount
				// change, so its children are discounted again.
				FooterItem.DiscountAmount = null;

				FooterItem.RecalculateDiscount();
				FooterItem.UpdateTotalAmount();
			}
		}

		public void UpdateGroupItemsQty()
		{
			foreach (var item in GroupItems.Where(x => x.Status != SaleOrderItemStatus.Void).ToList())
			{
				if (Ordered != null)
				{
					// A child's quantity is the header quantity times its quantity per group. For
					// example, a header of 3 and an `OrderedInGroup` of 2 give 6. Void children
					// keep their quantity.
					item.Ordered = Ordered * item.OrderedInGroup;
				}
			}

			if (FooterItem is not null)
			{
				UpdateFooterAndHeaderAmount();
			}
		}

		/// <summary>
		/// All children selected selects the header, and none selected clears it. A mixed selection
		/// leaves the header as it is, and an empty group counts as all selected.
		/// </summary>
		public void CheckSelected()
		{
			var selectedCount = GroupItems.Count(x => x.Selected);
			var notSelectedCount = GroupItems.Count(x => !x.Selected);

			if (GroupItems.Count == selectedCount)
			{
				SetSelected(true);
				return;
			}

			if (GroupItems.Count == notSelectedCount)
			{
				SetSelected(false);
			}
		}

		public override void ApplyDiscount(decimal rate, ref decimal? original, bool taxable, decimal? discountAmount = null)
		{
			// `ItemGroup` mode discounts the header row itself. Other modes route the discount to
			// the footer, and nothing is applied when there is no footer.
			if (OrderItemGroupMode == OrderItemGroupMode.ItemGroup)
			{
				base.ApplyDiscount(rate, ref original, taxable, discountAmount);
			}
			else
			{
				FooterItem?.ApplyDiscount(rate, ref original, taxable, discountAmount);
			}

			UpdateFooterAndHeaderAmount();
		}

		public override void OpenDiscount()
		{
			if (OrderItemGroupMode == OrderItemGroupMode.ItemGroup)
			{
				base.OpenDiscount();
			}
			else
			{
				FooterItem?.OpenDiscount();
			}

			// Runs even when the dialog was cancelled, so amounts are always recomputed.
			UpdateFooterAndHeaderAmount();
		}

		public decimal? CalculateChildDiscountAmount()
		{
			// Null discounts are skipped, so a group with none yields 0 rather than null.
			var val = GroupItems.Where(x => x.Status != SaleOrderItemStatus.Void).Sum(x => x.DiscountAmount);

			return val;
		}

		public override void UpdateCanEditSettings()
		{
			base.UpdateCanEditSettings();

			// Children are refreshed after the header so they see its updated settings.
			UpdateChildCanEditSettingsInfo();
		}

		protected override void AfterChangeAllocationType()
		{
			base.AfterChangeAllocationType();

			UpdateChildCanEditSettingsInfo();
		}

		protected override void SelectedInternal()
		{
			// Copies the header's selection to every child.
			SelectChilds();
		}

		protected override async Task RecalculateChildItemQty(long? oldUnitOfMeasureId, long? newUnitOfMeasureId)
		{
			if (!oldUnitOfMeasureId.HasValue || !newUnitOfMeasureId.HasValue)
			{
				return;
			}

			// Every child is sent with the new unit id, and the old id is passed separately.
			// Results are applied back by index, so the service must return them in the same count
			// and order.
			var values = GroupItems.Select(x => new UomSaleChildItem()
			{
				UnitOfMeasureId = newUnitOfMeasureId,
				Ordered = x.Ordered,
				OrderedInGroup = x.OrderedInGroup
			}).ToList();

			values = await _saleOrderItemService.ConvertChildMeasures(values, oldUnitOfMeasureId);

			for (var i = 0; i < GroupItems.Count; i++)
			{
				GroupItems[i].Ordered = values[i].Ordered;
				GroupItems[i].OrderedInGroup = values[i].OrderedInGroup;
			}
		}

		public void ChangeItemsVisibility(bool isVisible)
		{
			foreach (var item in GroupItems)
			{
				item.IsHidden = !isVisible;
			}

			if (FooterItem is not null)
			{
				FooterItem.IsHidden = !isVisible;
			}

			// Records the state just applied, which `CollapseItems` reads to toggle.
			IsItemsHidden = !isVisible;
		}

		private void CollapseItems()
		{
			// Passing the hidden flag as `isVisible` flips the state: hidden items are shown, and
			// shown items are hidden.
			ChangeItemsVisibility(IsItemsHidden);
		}

		private void SelectChilds()
		{
			foreach (var item in GroupItems)
			{
				item.Selected = Selected;
			}
		}

		private void UpdateChildCanEditSettingsInfo()
		{
			// Only `ItemGroup` mode passes edit settings down to the children.
			if (GroupItems == null || OrderItemGroupMode != OrderItemGroupMode.ItemGroup)
			{
				return;
			}

			foreach (var item in GroupItems)
			{
				item.UpdateCanEditSettings();
			}
		}
	}
}
