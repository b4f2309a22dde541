/*
 * Represents one row inside an invoice item group and keeps the group's header and footer in step
 * with it. The row finds its header in the parent's OrderItems by GroupId matching the header's
 * Id, or by TempGroupId when GroupId is null. After the base class recalculates its discount,
 * amount or price, it asks the header to refresh its rolled-up rate, amount and footer; a
 * selection change asks the header to re-derive its own selection.
 */
namespace OMS.ViewModels.Invoice.Edit
{
	using System;
	using System.Linq;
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
	using MireDex.Client.Utils;

	public class InvoiceGroupSubItemViewModel : InvoiceItemViewModel, IGroupSubItem
	{
		/// <summary>
		/// When set, the header is the InvoiceGroupItemViewModel whose Id equals it; when null,
		/// TempGroupId is matched instead.
		/// </summary>
		public long? GroupId { get; set; }

		public Guid TempGroupId { get; set; }

		public InvoiceGroupSubItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, NavigationExplorer navigationExplorer, OMS.Utils.Helpers.Messenger.Messenger messenger, ViewParams viewParams, TaxCodeService taxCodeService, UnitOfMeasureManager unitOfMeasureManager, ItemService itemService, InvoiceService invoiceService, IDiscountManager discountManager, MessageDialog messageDialog, ITransactionNavigationHelper transactionNavigationHelper, IArchiveItemManager archiveItemManager, ICartonCaseManager cartonCaseManager, IFormBuilderSettingsManager formBuilderSettingsManager, CustomDictionaryService customDictionaryService, DynamicDictionaryService dynamicDictionaryService, ICalculatorManager calculatorManager)
			: base(validationManager, navigationExplorer, navigationManager, messenger, viewParams, taxCodeService, unitOfMeasureManager, itemService, invoiceService, discountManager, messageDialog, transactionNavigationHelper, archiveItemManager, cartonCaseManager, formBuilderSettingsManager, customDictionaryService, dynamicDictionaryService, calculatorManager)
		{
		}

		/// <summary>
		/// Runs the base discount first so the header's sums read the new DiscountAmount. The
		/// header refresh is skipped when DiscountAppliedToGroup is set, while the parent's invoice
		/// total is updated in every case.
		/// </summary>
		public override void ApplyDiscount(decimal rate, ref decimal? original, bool taxable, decimal? discountAmount = null)
		{
			base.ApplyDiscount(rate, ref original, taxable, discountAmount);
			InvoiceItemViewModel invoiceItemViewModel;
			if (GroupId.HasValue)
			{
				invoiceItemViewModel = base.ParentViewModel.OrderItems.Where((InvoiceItemViewModel x) => x is InvoiceGroupItemViewModel).FirstOrDefault((InvoiceItemViewModel x) => x.Id == GroupId);
			}
			else
			{
				invoiceItemViewModel = base.ParentViewModel.OrderItems.Where((InvoiceItemViewModel x) => x is InvoiceGroupItemViewModel).FirstOrDefault((InvoiceItemViewModel x) => ((InvoiceGroupItemViewModel)x).TempGroupId == TempGroupId);
			}
			if (invoiceItemViewModel != null && !DiscountAppliedToGroup)
			{
				((InvoiceGroupItemViewModel)invoiceItemViewModel).UpdateFooterAndHeaderAmount();
			}
			base.ParentViewModel.UpdateTotal();
		}

		public override void CalculateAmount()
		{
			base.CalculateAmount();
			// Header and footer totals depend on this row's amount, so they are refreshed after
			// each recalculation; a missing header is ignored.
			UpdateFooterAmount();
		}

		protected override void CalculateItemPrice()
		{
			base.CalculateItemPrice();
			UpdateFooterAmount();
		}

		/// <summary>
		/// Finds this row's header by the same GroupId or TempGroupId rule as ApplyDiscount and, if
		/// one exists, recomputes its rate, amount and footer.
		/// </summary>
		private void UpdateFooterAmount()
		{
			InvoiceItemViewModel invoiceItemViewModel;
			if (GroupId.HasValue)
			{
				invoiceItemViewModel = base.ParentViewModel.OrderItems.Where((InvoiceItemViewModel x) => x is InvoiceGroupItemViewModel).FirstOrDefault((InvoiceItemViewModel x) => x.Id == GroupId);
			}
			else
			{
				invoiceItemViewModel = base.ParentViewModel.OrderItems.Where((InvoiceItemViewModel x) => x is InvoiceGroupItemViewModel).FirstOrDefault((InvoiceItemViewModel x) => ((InvoiceGroupItemViewModel)x).TempGroupId == TempGroupId);
			}
			((InvoiceGroupItemViewModel)invoiceItemViewModel)?.UpdateFooterAndHeaderAmount();
		}

		/// <summary>
		/// The header may become fully selected or fully unselected after this change, so it
		/// re-evaluates its state before the parent's commands are refreshed.
		/// </summary>
		protected override void SelectedInternal()
		{
			InvoiceItemViewModel invoiceItemViewModel;
			if (GroupId.HasValue)
			{
				invoiceItemViewModel = base.ParentViewModel.OrderItems.Where((InvoiceItemViewModel x) => x is InvoiceGroupItemViewModel).FirstOrDefault((InvoiceItemViewModel x) => x.Id == GroupId);
			}
			else
			{
				invoiceItemViewModel = base.ParentViewModel.OrderItems.Where((InvoiceItemViewModel x) => x is InvoiceGroupItemViewModel).FirstOrDefault((InvoiceItemViewModel x) => ((InvoiceGroupItemViewModel)x).TempGroupId == TempGroupId);
			}
			if (invoiceItemViewModel != null)
			{
				((InvoiceGroupItemViewModel)invoiceItemViewModel).CheckSelected();
			}
			base.ParentViewModel.RaiseCanExecuteChanged();
		}
	}
}
