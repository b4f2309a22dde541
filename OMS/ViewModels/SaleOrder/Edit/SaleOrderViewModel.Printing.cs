/*
 * Adds the printing, e-mailing and report-saving side of the sale order view model, along with the
 * related-order check and tag search. Print methods collect the order's items with
 * GetItemModels(false, false) and hand them to the print manager along with the model. Most of
 * them run inside RunReportAsync, which turns on the busy state and turns errors into false. The
 * quick and e-mail variants save the order first. The related-order properties all read
 * Model.RelatedOrderState and are raised together. Tag search pages its results into
 * TagSuggestions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using DevExpress.Xpf.Docking;
using MireDex.Client.Commands;
using OMS.CashRegister;
using OMS.Core.Base;
using OMS.Core.Base.Events;
using OMS.Domain;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Enums;
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Models.Dictionary;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Models.Shared.CashRegister;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.SaleOrder;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.SaleOrder;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Quoting.Models.PreQuote;
using OMS.Reports.DataSources.Label.ProductionAssemblyLabel;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Schedule.Helpers.Report;
using OMS.Shared.Common;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Windows;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.SaleOrder.Base;
using OMS.Models.Shared.Filter;
using OMS.Reports.SaleOrder;
using OMS.Models.Shared.Reports;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
	ICustomerPaymentBasedViewModel, ISaleOrderViewModel, ICustomerHoldOrder, IContainsMarkerDetailedPanel, ISyncEntityViewModel,
	IIdModel, ICalculateOrderTotal, IInvoiceDetailedPanelParent, IAddFreightParentViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
{
	/// <summary>
	/// The can-execute check is SelectedCustomer being non-null, so the command stays disabled
	/// until a customer is picked.
	/// </summary>
	public SimpleAsyncDelegateCommand GeneratePaymentLinkCommand => GetAsyncCommand(() => GeneratePaymentLinkCommand,
		GeneratePaymentLink, () => SelectedCustomer != null);

	/// <summary>
	/// None of the three production-label commands passes a can-execute predicate here.
	/// </summary>
	public SimpleAsyncDelegateCommand PrintProductionLabelCommand => GetAsyncCommand(() => PrintProductionLabelCommand,
		PrintProductionLabel);

	public SimpleAsyncDelegateCommand PrintProductionLabelWithPriceCommand => GetAsyncCommand(() => PrintProductionLabelWithPriceCommand,
		PrintProductionLabelWithPrice);

	public SimpleAsyncDelegateCommand PrintProductionLabelWithoutPriceCommand => GetAsyncCommand(() => PrintProductionLabelWithoutPriceCommand,
		PrintProductionLabelWithoutPrice);

	/// <summary>
	/// Saves the barcodes of the order's items to a file the user picks.
	/// </summary>
	private async Task ExportItemBarcodes()
	{
		await _saleOrderPrintManager.SaveItemBarcodesReport(Model);
	}

	/// <summary>
	/// The active window is cast with as, so a window of another type arrives as null in both
	/// save-manager calls.
	/// </summary>
	public async Task<bool> SaveProcessedAfterValidation()
	{
		var window = NavigationManager.GetActiveWindowBaseControl() as BaseChildControl;

		// When the save manager refuses, the method returns false before any save starts;
		// otherwise SaveAndRefresh is passed as the save step.
		if (!_saleOrderSaveManager.CanSaveAndCloseWithoutValidate(window))
		{
			return false;
		}
		
		return await _saleOrderSaveManager.SaveAndCloseAfterValidation(SaveAndRefresh, window);
	}
	
	public async Task<bool> PrintSalesReceiptInternal(BaseChildControl window)
	{
		// A failure in the receipt print is shown to the user and reported as false by
		// RunReportAsync.
		return await RunReportAsync(() => _saleOrderPrintManager.PrintSalesReceipt(Model, _saleOrderUtilsManager.GetItemModels(false, false), window));
	}

	/// <summary>
	/// E-mails the order report (in the customer's currency with printCurrency) to the customer.
	/// With needToSave the order is saved first, so the report reads stored data.
	/// </summary>
	public async Task<bool> EmailReport(bool printCurrency = false, bool needToSave = true)
	{
		// With needToSave false the save is skipped; if the save returns false, no e-mail is sent.
		// This path does not go through RunReportAsync, so it sets no busy state and lets
		// exceptions reach the caller.
		if (needToSave && !await SaveWithoutQuestionsAsync())
		{
			return false;
		}

		return await _saleOrderPrintManager.EmailReport(Model, _saleOrderUtilsManager.GetItemModels(false, false), printCurrency);
	}

	public async Task<bool> PrintReport(BaseChildControl window)
	{
		// This is a plain forward to PrintReportAsync, so both public entry points behave the
		// same.
		return await PrintReportAsync(window);
	}
	
	public async Task<bool> PrintReportAsync(BaseChildControl window)
	{
		return await RunReportAsync(() => _saleOrderPrintManager.PrintReport(Model, _saleOrderUtilsManager.GetItemModels(false, false), window));
	}
	
	public async Task<bool> PrintCombineInvoiceReport(BaseChildControl window)
	{
		return await RunReportAsync(async () =>
		{
			// The manager call yields no result, so the lambda reports true once it completes; an
			// exception still becomes false in RunReportAsync.
			await _saleOrderPrintManager.PrintCombineInvoiceReport(Model, _saleOrderUtilsManager.GetItemModels(false, false), window);
			return true;
		});
	}
	
	public async Task<bool> PrintCurrencyReport(BaseChildControl window)
	{
		// This is a plain forward; PrintCurrencyReportInternal does the work.
		return await PrintCurrencyReportInternal(window);
	}
	
	public async Task<bool> PrintCurrencyReportInternal(BaseChildControl window)
	{
		return await RunReportAsync(() => _saleOrderPrintManager.PrintCurrencyReport(Model, _saleOrderUtilsManager.GetItemModels(false, false), window));
	}

	private async Task<bool> QuickPrintReport(BaseChildControl window)
	{
		// The order is saved before printing, so the report reads stored data.
		await SaveWithoutQuestionsAsync();
		// The save's result is not checked, so printing goes ahead whatever the save returned.
		return await RunReportAsync(async () =>
		{
			await _saleOrderPrintManager.QuickPrintReport(Model, _saleOrderUtilsManager.GetItemModels(false, false), window);
			return true;
		});
	}

	private async Task<bool> PrintSpecSheetReport(BaseChildControl window)
	{
		return await RunReportAsync(async () =>
		{
			// Only the order id and type are passed, not the in-memory item models, so the service
			// works from what it loads for that id.
			await _specSheetPrintService.PrintMergedReport(window, new SpecSheetReportModel { OrderId = Model.Id, OrderType = BusinessObjectType.SaleOrder });
			return true;
		});
	}

	/// <summary>
	/// Runs a print with the busy state on. Report errors are shown to the user and turned into a
	/// false result, so the caller's workflow continues without an exception.
	/// </summary>
	private async Task<bool> RunReportAsync(Func<Task<bool>> print)
	{
		try
		{
			// Wait(true) sits inside the try, so the finally block clears the busy state on
			// success, on a false result and after an exception. For example, if print throws, the
			// error dialog is shown, false is returned and Wait(false) still runs.
			Wait(true);
			return await print();
		}
		catch (Exception exception)
		{
			_messageDialog.Show(exception);
			return false;
		}
		finally
		{
			Wait(false);
		}
	}

	private async Task<bool> PrintSalesReceipt(BaseChildControl window)
	{
		return await PrintSalesReceiptInternal(window);
	}

	private bool CanPrintSalesReceipt(BaseChildControl window) =>
		CanSave(window) && OrderItems.Any(x => !x.IsEmptyItem);

	private async Task<bool> SaveReport(BaseChildControl window)
	{
		// The Save variants call the manager directly without RunReportAsync. They show no busy
		// state, let exceptions reach the caller and return true once the manager finishes.
		await _saleOrderPrintManager.SaveReport(Model, _saleOrderUtilsManager.GetItemModels(false, false), window);
		return true;
	}

	private async Task<bool> SaveCombineInvoiceReport(BaseChildControl window)
	{
		await _saleOrderPrintManager.SaveCombineInvoiceReport(Model, _saleOrderUtilsManager.GetItemModels(false, false), window);
		return true;
	}
	
	private async Task<bool> QuickSaveReport(BaseChildControl window)
	{
		// The save happens first so the saved report reflects the current edits.
		await SaveWithoutQuestionsAsync();
		await _saleOrderPrintManager.QuickSaveReport(Model, _saleOrderUtilsManager.GetItemModels(false, false), window);
		return true;
	}

	private async Task<bool> SaveCurrencyReport(BaseChildControl window)
	{
		await _saleOrderPrintManager.SaveCurrencyReport(Model, _saleOrderUtilsManager.GetItemModels(false, false), window);
		return true;
	}

	private ProductionMarkerLabelAprContext GetMarkerLabelAprContext(IList<SaleOrderItemViewModel> items)
	{
		return new ProductionMarkerLabelAprContext
		{
			DocumentType = BusinessObjectType.SaleOrderItem,
			Ids = items.Where(x => x.Model.Id.Value != 0).Select(x => x.Model.Id.Value).Distinct().ToList(),
		};
	}

	private bool IsShippingRestricted(OMS.Models.Shared.ShipOrder.CanShipShipOrderResult canShip)
	{
		// A null result counts as unrestricted; either the lock flag or the payment flag alone
		// makes it restricted.
		return canShip != null && (canShip.CanNotShipShippingLocked || canShip.ShippingPaymentRequired);
	}

	private void RaiseRelatedOrderStateChanged()
	{
		// All three properties derive from Model.RelatedOrderState, so they are raised together to
		// keep bindings in step after the state changes.
		RaisePropertyChanged(() => HasRelatedOrder);
		RaisePropertyChanged(() => RelatedOrderBlocksProcessing);
		RaisePropertyChanged(() => RelatedOrderStatusText);
	}

	private async Task<bool> RunProcessWithRelatedOrderCheck(Func<BaseChildControl, Task<bool>> process, BaseChildControl window)
	{
		// Cancel stops with false. ReopenAsBackorder closes the order with the warning flag and
		// returns true without running the process. Any other choice runs the process on the given
		// window.
		switch (await ConfirmRelatedOrderBeforeProcessing())
		{
			case RelatedOrderWarningChoice.Cancel:
				return false;
			case RelatedOrderWarningChoice.ReopenAsBackorder:
				await CloseOrder(explainedByRelatedOrderWarning: true);
				return true;
			default:
				return await process(window);
		}
	}

	private async Task<bool> SearchTagsByName(SearchFilterModel filter)
	{
		// Only active tags for sale orders are searched, with paging taken from the filter.
		var tagSuggestions = await _documentTagService.Search(new DocumentTagFilter()
		{
			Name = filter.Search, Skip = filter.Skip, Take = filter.Take, ActiveState = ActiveState.Active,
			BusinessObjectType = BusinessObjectType.SaleOrder
		});

		// Skip 0 marks a fresh search, so the list is replaced. Later pages are appended to the
		// existing list.
		if (filter.Skip == 0)
		{
			TagSuggestions = new ObservableRangeCollection<DocumentTagDto>(tagSuggestions);
		}
		else
		{
			TagSuggestions.AddRange(tagSuggestions);
		}

		// Returns whether this page had any results; an empty page gives false.
		return tagSuggestions.Any();
	}
	
	private void AddNewTag(string name)
	{
		// These view parameters are set before the dialog opens: no Id, the typed text as the
		// starting search, and the sale order type.
		ViewParams["Id"] = null;
		ViewParams["AddNewSearch"] = name;
		ViewParams["InputParameter"] = BusinessObjectType.SaleOrder;
		var newTag = _navigationExplorer.ShowDocumentTagEditDialog().GetOutputResult<DocumentTagDto>();

		// When the dialog yields no tag, the suggestions and selection stay unchanged.
		if (newTag == null)
		{
			return;
		}

		// The list is created here when no search has filled it yet, so the insert below has a
		// target.
		if (TagSuggestions == null)
		{
			TagSuggestions = new ObservableRangeCollection<DocumentTagDto>();
		}

		// put new tag to the first place
		TagSuggestions.Insert(0, newTag);
		// The new tag becomes the selection as well as the first suggestion.
		SelectedTag = newTag;
	}

	/// <summary>
	/// True when the order is linked to an order in another system.
	/// </summary>
	public bool HasRelatedOrder => Model?.RelatedOrderState != null;

	/// <summary>
	/// True while the linked order is in a state that holds back processing of this one.
	/// </summary>
	public bool RelatedOrderBlocksProcessing => RelatedOrderDecisions.NeedsProcessingWarning(Model?.RelatedOrderState);

	/// <summary>
	/// The linked system and the linked order's state; null for an order without a related order.
	/// </summary>
	public string RelatedOrderStatusText => HasRelatedOrder
		? string.Format(Resources.Dictionary.m_relatedOrderListIndicator,
			Resources.Dictionary.l_relatedPurchaseOrder,
			RelatedOrderDecisions.DisplayName(Model.RelatedOrderState),
			Model.RelatedOrderState.State.GetEnumName())
		: null;

	// The state is loaded again, so the warning reflects the linked order as it is now.
	private Task<RelatedOrderWarningChoice> ConfirmRelatedOrderBeforeProcessing()
	{
		// With no model, a null id is passed to the prompt.
		return _relatedOrderPrompt.ConfirmProcessing(Model?.Id);
	}
}
