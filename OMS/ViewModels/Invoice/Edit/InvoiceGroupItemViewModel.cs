/*
 * Acts as the header row of an item group inside an invoice's flat OrderItems list. Sub-item rows
 * and one footer row belong to the group when their GroupId equals the header's Id, or, while the
 * header has no Id, when their TempGroupId matches; every method repeats that test to find them.
 * Rate and amount roll up from the sub-items into the header and footer, header quantity fans out
 * to the sub-items, and discounts go to the footer before the header recomputes. Visibility and
 * selection pass from the header to its rows, and sub-item selection feeds back through
 * CheckSelected.
 */
namespace OMS.ViewModels.Invoice.Edit
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using MireDex.Client.Commands;
	using MireDex.Client.Utils;
	using OMS.Core.Managers;
	using OMS.Navigation;
	using OMS.Remote.Services.Dictionaries;
	using OMS.Remote.Services.Dictionaries.Taxes;
	using OMS.Remote.Services.Invoice;
	using OMS.Remote.Services.Item;
	using OMS.Utils.Helpers.Messenger;
	using OMS.ViewModels.ArchiveItem;
	using OMS.ViewModels.Core.Groups;
	using OMS.ViewModels.Core.Helpers;
	using OMS.ViewModels.Core.Managers;
	using OMS.ViewModels.Core.Navigation;
	using OMS.ViewModels.Core.Validation;
	using OMS.ViewModels.Invoice;
	using OMS.ViewModels.Managers.Calculator;
	using OMS.Shared.Common.Discount.Interfaces;
	using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
	
	
	public class InvoiceGroupItemViewModel : InvoiceItemViewModel, IGroupHeaderItem
	{
		/// <summary>
		/// Backing field for IsItemsHidden; ChangeItemsVisibility keeps it in step with the
		/// IsHidden flags it sets on the group's rows.
		/// </summary>
		private bool _isItemsHidden;

		/// <summary>
		/// Set only by CheckSelected: true when every sub-item is selected, false when none is; a
		/// mixed selection leaves the previous value.
		/// </summary>
		private bool _selected;

		private decimal _groupRate;

		private decimal _groupAmount;

		/// <summary>
		/// Toggles the group: CollapseItems passes the current IsItemsHidden as the visibility, so
		/// a hidden group is shown and a shown one is hidden.
		/// </summary>
		public DelegateCommand CollapseItemsCommand => GetCommand(() => CollapseItemsCommand, CollapseItems);

		/// <summary>
		/// Matches sub-item and footer rows carrying the same Guid when the header has no Id.
		/// </summary>
		public Guid TempGroupId { get; set; }

		public bool IsItemsHidden
		{
			get => _isItemsHidden;
			set
			{
				_isItemsHidden = value;
				RaisePropertyChanged(() => IsItemsHidden);
			}
		}

		public decimal GroupRate
		{
			get => _groupRate;
			private set
			{
				_groupRate = value;
				RaisePropertyChanged(() => GroupRate);
			}
		}

		public decimal GroupAmount
		{
			get => _groupAmount;
			private set
			{
				_groupAmount = value;
				RaisePropertyChanged(() => GroupAmount);
			}
		}

		/// <summary>
		/// Reads the quantity straight from the model, so a null stays null and
		/// UpdateFooterAndHeaderAmount then falls back to OrderedQty.
		/// </summary>
		public override decimal? Qty => Model.Qty;

		public InvoiceGroupItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, NavigationExplorer navigationExplorer, OMS.Utils.Helpers.Messenger.Messenger messenger, ViewParams viewParams, TaxCodeService taxCodeService, UnitOfMeasureManager unitOfMeasureManager, ItemService itemService, InvoiceService invoiceService, IDiscountManager discountManager, MessageDialog messageDialog, ITransactionNavigationHelper transactionNavigationHelper, IArchiveItemManager archiveItemManager, ICartonCaseManager cartonCaseManager, IFormBuilderSettingsManager formBuilderSettingsManager, CustomDictionaryService customDictionaryService, DynamicDictionaryService dynamicDictionaryService, ICalculatorManager calculatorManager)
			: base(validationManager, navigationExplorer, navigationManager, messenger, viewParams, taxCodeService, unitOfMeasureManager, itemService, invoiceService, discountManager, messageDialog, transactionNavigationHelper, archiveItemManager, cartonCaseManager, formBuilderSettingsManager, customDictionaryService, dynamicDictionaryService, calculatorManager)
		{
		}

		/// <summary>
		/// Recomputes GroupRate and GroupAmount from the sub-items and copies the totals into the
		/// footer. Example: sub-item amounts 30 and 20, discount 5 on the second, header Qty 5 give
		/// rate 50 / 5 = 10 and GroupAmount 30 + 15 = 45. With isInit true the footer's existing
		/// discount is left untouched; otherwise it is cleared and recalculated against the new
		/// amount.
		/// </summary>
		public void UpdateFooterAndHeaderAmount(bool isInit = false)
		{
			int fallbackDivisor = 1;
			List<InvoiceGroupSubItemViewModel> subItems = base.ParentViewModel.OrderItems.Where(delegate(InvoiceItemViewModel x)
			{
				if (x is InvoiceGroupSubItemViewModel invoiceGroupSubItemViewModel)
				{
					long? groupId = invoiceGroupSubItemViewModel.GroupId;
					long? id = base.Model.Id;
					if ((id.HasValue && groupId == id) || (!id.HasValue && invoiceGroupSubItemViewModel.TempGroupId == TempGroupId))
					{
						return true;
					}
				}
				return false;
			})
				.Cast<InvoiceGroupSubItemViewModel>()
				.ToList();
			// Uses the header quantity, else the ordered quantity, and 1 when both are missing or
			// the value is zero, so the rate never divides by zero.
			decimal? divisor = Qty ?? OrderedQty;
			if (!divisor.HasValue || divisor == 0m)
			{
				divisor = fallbackDivisor;
			}
			// Sum skips null amounts and gives 0 for an empty group, so rate always has a value
			// for the .Value read below.
			decimal? rate = subItems.Sum((InvoiceGroupSubItemViewModel vm) => vm.Amount) / divisor;
			GroupAmount = subItems.Sum((InvoiceGroupSubItemViewModel vm) => vm.Amount.GetValueOrDefault() - vm.DiscountAmount.GetValueOrDefault());
			GroupRate = rate.Value;
			UpdateTotalAmount();
			InvoiceItemViewModel footer = base.ParentViewModel.OrderItems.FirstOrDefault(delegate(InvoiceItemViewModel x)
			{
				if (x is InvoiceGroupFooterItemViewModel invoiceGroupFooterItemViewModel)
				{
					long? groupId2 = invoiceGroupFooterItemViewModel.GroupId;
					long? id2 = base.Model.Id;
					if ((id2.HasValue && groupId2 == id2) || (!id2.HasValue && invoiceGroupFooterItemViewModel.TempGroupId == TempGroupId))
					{
						return true;
					}
				}
				return false;
			});
			if (footer != null)
			{
				// The footer carries gross figures: the sum of sub-item TotalAmount with nulls
				// counted as 0, and the same per-unit rate as the header.
				footer.Model.Amount = subItems.Sum((InvoiceGroupSubItemViewModel vm) => vm.TotalAmount.GetValueOrDefault());
				footer.Model.Rate = rate;
				footer.RaisePropertiesChanged();
				// The discount amount is cleared before RecalculateDiscount(true) runs, so it is
				// computed on the updated amount rather than kept from the old one.
				if (!isInit)
				{
					footer.DiscountAmount = null;
					footer.RecalculateDiscount(true);
				}
				footer.UpdateTotalAmount();
			}
		}

		/// <summary>
		/// Derives the header's selection from its sub-items: all selected gives true, none gives
		/// false, a mix keeps the previous value. An empty group counts as all selected, since its
		/// count of 0 equals the selected count.
		/// </summary>
		public void CheckSelected()
		{
			List<InvoiceItemViewModel> subItems = base.ParentViewModel.OrderItems.Where(delegate(InvoiceItemViewModel x)
			{
				if (x is InvoiceGroupSubItemViewModel invoiceGroupSubItemViewModel)
				{
					long? groupId = invoiceGroupSubItemViewModel.GroupId;
					long? id = Id;
					if ((id.HasValue && groupId == id) || (!id.HasValue && invoiceGroupSubItemViewModel.TempGroupId == TempGroupId))
					{
						return true;
					}
				}
				return false;
			}).ToList();
			int selectedCount = subItems.Count((InvoiceItemViewModel x) => x.Selected);
			int unselectedCount = subItems.Count((InvoiceItemViewModel x) => !x.Selected);
			if (subItems.Count == selectedCount)
			{
				_selected = true;
			}
			else if (subItems.Count == unselectedCount)
			{
				_selected = false;
			}
			RaisePropertyChanged(() => Selected);
			base.ParentViewModel.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Scales each sub-item quantity by the header quantity and rewrites the footer amount as
		/// the sum of quantity times rate. Example: header Qty 3 and a sub-item with OrderedInGroup
		/// 2 and Rate 4 give that sub-item Qty 6 and add 24 to the footer.
		/// </summary>
		public void UpdateGroupItemsQty()
		{
			decimal footerAmount = 0m;
			IEnumerable<InvoiceItemViewModel> subItems = base.ParentViewModel.OrderItems.Where(delegate(InvoiceItemViewModel x)
			{
				if (x is InvoiceGroupSubItemViewModel invoiceGroupSubItemViewModel)
				{
					long? groupId = invoiceGroupSubItemViewModel.GroupId;
					long? id = Id;
					if ((id.HasValue && groupId == id) || (!id.HasValue && invoiceGroupSubItemViewModel.TempGroupId == TempGroupId))
					{
						return true;
					}
				}
				return false;
			});
			foreach (InvoiceGroupSubItemViewModel subItem in subItems)
			{
				// With no header quantity the sub-item quantities are left unchanged but are still
				// summed into the footer.
				if (Qty.HasValue)
				{
					// A sub-item without OrderedInGroup gets a null quantity, which then adds 0 to
					// the footer amount.
					decimal? scaledQty = Qty.HasValue && subItem.OrderedInGroup.HasValue ? new decimal?(Qty.GetValueOrDefault() * subItem.OrderedInGroup.GetValueOrDefault()) : null;
					subItem.Qty = scaledQty;
				}
				footerAmount += (subItem.Qty ?? 0m) * (subItem.Rate ?? 0m);
			}
			InvoiceItemViewModel footer = base.ParentViewModel.OrderItems.FirstOrDefault(delegate(InvoiceItemViewModel x)
			{
				if (x is InvoiceGroupFooterItemViewModel invoiceGroupFooterItemViewModel)
				{
					long? groupId2 = invoiceGroupFooterItemViewModel.GroupId;
					long? id2 = Id;
					if ((id2.HasValue && groupId2 == id2) || (!id2.HasValue && invoiceGroupFooterItemViewModel.TempGroupId == TempGroupId))
					{
						return true;
					}
				}
				return false;
			});
			if (footer != null)
			{
				footer.Amount = footerAmount;
			}
		}

		/// <summary>
		/// Sets IsHidden on the group's sub-items and footer to the opposite of isVisible; the
		/// header row stays visible and records the state in IsItemsHidden.
		/// </summary>
		public void ChangeItemsVisibility(bool isVisible)
		{
			foreach (InvoiceItemViewModel item in base.ParentViewModel.OrderItems.Where(delegate(InvoiceItemViewModel x)
			{
				if (x is InvoiceGroupSubItemViewModel invoiceGroupSubItemViewModel)
				{
					long? groupId = invoiceGroupSubItemViewModel.GroupId;
					long? id = Id;
					if ((id.HasValue && groupId == id) || (!id.HasValue && invoiceGroupSubItemViewModel.TempGroupId == TempGroupId))
					{
						return true;
					}
				}
				return false;
			}))
			{
				((InvoiceGroupSubItemViewModel)item).IsHidden = !isVisible;
			}
			foreach (InvoiceItemViewModel footer in base.ParentViewModel.OrderItems.Where(delegate(InvoiceItemViewModel x)
			{
				if (x is InvoiceGroupFooterItemViewModel invoiceGroupFooterItemViewModel)
				{
					long? groupId2 = invoiceGroupFooterItemViewModel.GroupId;
					long? id2 = Id;
					if ((id2.HasValue && groupId2 == id2) || (!id2.HasValue && invoiceGroupFooterItemViewModel.TempGroupId == TempGroupId))
					{
						return true;
					}
				}
				return false;
			}))
			{
				((InvoiceGroupFooterItemViewModel)footer).IsHidden = !isVisible;
			}
			IsItemsHidden = !isVisible;
		}

		private void CollapseItems()
		{
			ChangeItemsVisibility(IsItemsHidden);
		}

		/// <summary>
		/// Copies the header's selection to every sub-item, iterating over a list built before the
		/// loop so the query runs only once.
		/// </summary>
		private void SelectChilds()
		{
			foreach (InvoiceItemViewModel item in base.ParentViewModel.OrderItems.Where(delegate(InvoiceItemViewModel x)
			{
				if (x is InvoiceGroupSubItemViewModel invoiceGroupSubItemViewModel)
				{
					long? groupId = invoiceGroupSubItemViewModel.GroupId;
					long? id = Id;
					if ((id.HasValue && groupId == id) || (!id.HasValue && invoiceGroupSubItemViewModel.TempGroupId == TempGroupId))
					{
						return true;
					}
				}
				return false;
			}).ToList())
			{
				((InvoiceGroupSubItemViewModel)item).Selected = base.Selected;
			}
		}

		/// <summary>
		/// The discount belongs to the footer: it is applied there, then the header totals are
		/// recomputed. First throws InvalidOperationException when the group has no footer row.
		/// </summary>
		public override void ApplyDiscount(decimal rate, ref decimal? origin, bool taxable, decimal? discountAmount = null)
		{
			base.ParentViewModel.OrderItems.First(delegate(InvoiceItemViewModel x)
			{
				if (x is InvoiceGroupFooterItemViewModel invoiceGroupFooterItemViewModel)
				{
					long? groupId = invoiceGroupFooterItemViewModel.GroupId;
					long? id = Id;
					if ((id.HasValue && groupId == id) || (!id.HasValue && invoiceGroupFooterItemViewModel.TempGroupId == TempGroupId))
					{
						return true;
					}
				}
				return false;
			}).ApplyDiscount(rate, ref origin, taxable, discountAmount);
			UpdateFooterAndHeaderAmount();
		}

		/// <summary>
		/// Opens the footer's discount rather than the header's, then refreshes the header totals;
		/// like ApplyDiscount it needs a footer row.
		/// </summary>
		public override void OpenDiscount()
		{
			base.ParentViewModel.OrderItems.First(delegate(InvoiceItemViewModel x)
			{
				if (x is InvoiceGroupFooterItemViewModel invoiceGroupFooterItemViewModel)
				{
					long? groupId = invoiceGroupFooterItemViewModel.GroupId;
					long? id = Id;
					if ((id.HasValue && groupId == id) || (!id.HasValue && invoiceGroupFooterItemViewModel.TempGroupId == TempGroupId))
					{
						return true;
					}
				}
				return false;
			}).OpenDiscount();
			UpdateFooterAndHeaderAmount();
		}

		/// <summary>
		/// Totals the sub-items' discount amounts; null discounts are skipped and an empty group
		/// gives 0, not null.
		/// </summary>
		public decimal? CalculateChildDiscountAmount()
		{
			return (from x in base.ParentViewModel.OrderItems.Where(delegate(InvoiceItemViewModel x)
				{
					if (x is InvoiceGroupSubItemViewModel invoiceGroupSubItemViewModel)
					{
						long? groupId = invoiceGroupSubItemViewModel.GroupId;
						long? id = Id;
						if ((id.HasValue && groupId == id) || (!id.HasValue && invoiceGroupSubItemViewModel.TempGroupId == TempGroupId))
						{
							return true;
						}
					}
					return false;
				})
				.ToList()
				select x.DiscountAmount).Sum();
		}

		/// <summary>
		/// Header selection cascades down to the sub-items.
		/// </summary>
		protected override void SelectedInternal()
		{
			SelectChilds();
		}
	}
}
