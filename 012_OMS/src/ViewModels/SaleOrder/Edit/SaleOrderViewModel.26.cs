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

namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
	ICustomerPaymentBasedViewModel, ISaleOrderViewModel, ICustomerHoldOrder, IContainsMarkerDetailedPanel, ISyncEntityViewModel,
	IIdModel, ICalculateOrderTotal, IInvoiceDetailedPanelParent, IAddFreightParentViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
{
	/// <summary>
	/// Generating a payment link requires a selected customer.
	/// </summary>
	public SimpleAsyncDelegateCommand GeneratePaymentLinkCommand => GetAsyncCommand(() => GeneratePaymentLinkCommand,
		GeneratePaymentLink, () => SelectedCustomer.IsNotNull());

	public SimpleAsyncDelegateCommand PrintProductionLabelCommand => GetAsyncCommand(() => PrintProductionLabelCommand,
		PrintProductionLabel);

	public SimpleAsyncDelegateCommand PrintProductionLabelWithPriceCommand => GetAsyncCommand(() => PrintProductionLabelWithPriceCommand,
		PrintProductionLabelWithPrice);

	public SimpleAsyncDelegateCommand PrintProductionLabelWithoutPriceCommand => GetAsyncCommand(() => PrintProductionLabelWithoutPriceCommand,
		PrintProductionLabelWithoutPrice);

	private async Task ExportItemBarcodes()
	{
		var barcodeData = await _saleOrderBarcodeService.GetBarcodeData(Model);

		await _navigationManager.NotifySuccessOperationDialog("Barcode data has been successfully exported!");
	}
	
	public async Task<bool> SaveProcessedAfterValidation()
	{
		var window = NavigationManager.GetActiveWindowBaseControl() as BaseChildControl;

		// When the save manager refuses to save and close without validation, the method returns
		// false and nothing is saved.
		if (!_saleOrderSaveManager.CanSaveAndCloseWithoutValidate(window))
		{
			return false;
		}
		
		return await _saleOrderSaveManager.SaveAndCloseAfterValidation(SaveAndRefresh, window);
	}
	
	public async Task<bool> PrintSalesReceiptInternal(BaseChildControl window)
	{
		try
		{
			CreateWaitMessage(Resources.Message.WaitForLoadingData);
			// The report-splitting setting for this business object type decides whether the
			// context-based report or the older report class is used.
			var result = await _navigationManager.GetGeneralSettingHasReportSpliting(BusinessObjectType);
			
			if (result)
			{
				var report = new DocPrintingSalesInternalReport(new DocPrintingSalesInternalReportContext());
				// The filter targets this one order by id, with skip 0 and take 1, so the report
				// receives a single record.
				await report.Show(new SaleOrderFilter { Id = Model.Id, Skip = 0, Take = 1 });
			}
			else
			{
				var report = new SalesReceiptInternalReport();
				await report.Show(new SaleOrderFilter { Id = Model.Id, Skip = 0, Take = 1 });
			}

			return true;
		}
		catch (Exception exception)
		{
			// Report errors are shown to the user and turned into a false result, so the caller's
			// workflow continues without an exception.
			await ProcessException(exception, ProcessExceptionBehavior.DisplayMessageAsync);
			return false;
		}
		finally
		{
			// The wait message is closed in finally so it disappears even when loading the report
			// fails.
			CloseWaitMessage();
		}
	}

	public async Task<bool> EmailReport(bool printCurrency = false, bool needToSave = true)
	{
		if (NavigationManager.GetActiveWindow()?.Control is not BaseChildControl window)
		{
			return false;
		}
		
		return ValidateModelWithErrors(window) ? await EmailReport(window) :
			printCurrency ? await SaveEmailCurrencyReport(window) :
			await EmailReportOnSave(window);
	}

	public async Task<bool> PrintReport(BaseChildControl window)
	{
		return await PrintReportAsync(window);
	}
	
	public async Task<bool> PrintReportAsync(BaseChildControl window)
	{
		try
		{
			OpenWaitMessage(Resources.Message.WaitForLoadingData);
			var result = await _navigationManager.GetGeneralSettingHasReportSpliting(BusinessObjectType);
			if (result)
			{
				var report = new SaleOrderReport(new SaleOrderReportContext());
				
				// A missing id is sent as 0 instead of throwing. The else branch reads Id.Value
				// and throws for an unsaved order.
				await report.Show(m => { m.Parameters["pOrder_ID"].Value = Model.Id.GetValueOrDefault(); });
				
			}
			else
			{
				var report = new OrderReport();
				await report.Show(new SaleOrderReportArgument(Model.Id.Value));
			}
			return true;
		}
		catch (Exception exception)
		{
			await ProcessException(exception, ProcessExceptionBehavior.DisplayMessageAsync);
			return false;
		}
		finally
		{
			CloseWaitMessage();
		}
	}
	
	public async Task<bool> PrintCombineInvoiceReport(BaseChildControl window)
	{
		try
		{
			CreateWaitMessage(Resources.Message.WaitForLoadingData);
			var result = await _navigationManager.GetGeneralSettingHasReportSpliting(BusinessObjectType);
			if (result)
			{
				var report = new CombineInvoiceReport(new CombineInvoiceReportContext());
				await report.Show(new SaleOrderFilter() { Id = Model.Id, Skip = 0, Take = 1 });
			}
			else
			{
				// Without report splitting, the combined invoice falls back to the standard order
				// report.
				var report = new OrderReport();
				await report.Show(new SaleOrderReportArgument(Model.Id.Value));
			}
			return true;
		}
		catch (Exception exception)
		{
			await ProcessException(exception, ProcessExceptionBehavior.DisplayMessageAsync);
			return false;
		}
		finally
		{
			CloseWaitMessage();
		}
	}
	
	public async Task<bool> PrintCurrencyReport(BaseChildControl window)
	{
		return await PrintCurrencyReportInternal(window);
	}
	
	public async Task<bool> PrintCurrencyReportInternal(BaseChildControl window)
	{
		try
		{
			var saleOrderCurrencyReport = new SaleOrderCurrencyReport();
			await saleOrderCurrencyReport.Show(new SaleOrderFilter { Skip = 0, Take = 1, Id = Model.Id });

			return true;
		}
		catch (Exception exception)
		{
			await ProcessException(exception, ProcessExceptionBehavior.DisplayMessageAsync);
			return false;
		}
	}

	private async Task<bool> QuickPrintReport(BaseChildControl window)
	{
		// The order is saved with warnings ignored before printing, so the report reads stored
		// data and no warning prompt interrupts the print.
		await _saleOrderSaveManager.Save(window, ignoreWarnings: true);
		await PrintReport(window);

		return true;
	}

	private async Task<bool> PrintSpecSheetReport(BaseChildControl window)
	{
		try
		{
			var specSheetReport = new SpecSheetReport();
			await specSheetReport.Show(new SaleOrderFilter { Skip = 0, Take = 1, Id = Model.Id });

			return true;
		}
		catch (Exception exception)
		{
			await ProcessException(exception, ProcessExceptionBehavior.DisplayMessageAsync);
			return false;
		}
	}

	private async Task<bool> PrintSalesReceipt(BaseChildControl window)
	{
		return await PrintSalesReceiptInternal(window);
	}

	/// <summary>
	/// A receipt needs a saveable order with at least one non-empty line. An order holding only
	/// blank rows cannot print one.
	/// </summary>
	private bool CanPrintSalesReceipt(BaseChildControl window) =>
		CanSave(window) && OrderItems.Any(x => !x.IsEmptyItem);

	private async Task<bool> SaveReport(BaseChildControl window)
	{
		return await SaveReportInternal(window, () => EmailReport(window));
	}

	private async Task<bool> SaveCombineInvoiceReport(BaseChildControl window)
	{
		return await SaveReportInternal(window, () => EmailReport(window));
	}
	
	private async Task<bool> QuickSaveReport(BaseChildControl window)
	{
		// The save happens first so the emailed report reflects the current edits.
		await _saleOrderSaveManager.Save(window, ignoreWarnings: true);
		return await SaveReport(window);
	}

	private async Task<bool> SaveCurrencyReport(BaseChildControl window)
	{
		return await SaveReportInternal(window, () => EmailCurrencyReport(window));
	}

	private async Task<bool> SaveSalesReport(BaseChildControl window)
	{
		return await SaveReportInternal(window, () => EmailReport(window));
	}

	private async Task<bool> SaveSpecSheetReport(BaseChildControl window)
	{
		// The spec sheet is emailed only after the user answers Yes. Any other answer returns
		// false without saving.
		var result = await this.ShowYesNoMessage(Resources.Message.SpecSheet);
		if (result != DialogAnswer.Yes)
		{
			return false;
		}
		
		return await SaveReportInternal(window, () => EmailReport(window));
	}

	private async Task<bool> EmailReport(BaseChildControl window)
	{
		return await EmailReport(false);
	}

	private async Task<bool> EmailCurrencyReport(BaseChildControl window)
	{
		return await EmailReport(true);
	}

	public async Task<bool> EmailTo3Pl(BaseChildControl window)
	{
		// The order id is read with Value, so this requires a saved order.
		var model = await _saleOrderThirdPartyService.GetEmailModel(Model.Id.Value);
		// An invalid 3PL email model shows its validation errors and never opens the email window.
		if (!model.IsValid)
		{
			await this.ShowModelValidationMessage(model.ErrorMessageDto);
			return false;
		}

		var windowsTo3PlEmail = new WindowsTo3PlEmail();
		return windowsTo3PlEmail.ShowDialog(NavigationManager, model);
	}
	
	private async Task PrintProductionLabel()
	{
		// Label printing stops when the printed-state and pending-changes check does not pass.
		if (!await CheckIsPrintedAndChanges())
			return;
		
		// Labels cover assembly items. Rod items are used only when the order has no assembly
		// items at all. If neither kind exists, an empty list is passed on.
		var items = OrderItems.Where(x => x.IsAssemblyItem());
		if (!items.Any())
		{
			items = OrderItems.Where(x => x.IsRodItem());
		}
		
		// Each pair holds the selected item id and its ordered quantity. Both are read with Value,
		// so a line without a selected item or quantity throws here.
		var idsAndQty = items.Select(x => new KeyValuePair<long, decimal>(x.SelectedItemShortModel.Id.Value, x.Ordered.Value)).ToList();
		await _productionDoorStickerLabelService.PrintLabelWithoutPriceV2(idsAndQty, GetMarkerLabelAprContext(items.ToList()));
	}

	private async Task PrintProductionLabelWithPrice()
	{
		if (!await CheckIsPrintedAndChanges())
			return;
		
		// The list is materialized once so the fallback check and the context both read the same
		// snapshot of lines.
		var items = OrderItems.Where(x => x.IsAssemblyItem()).ToList();
		if (items.Count == 0)
		{
			items = OrderItems.Where(x => x.IsRodItem()).ToList();
		}
		
		var idsAndQty = items.Select(x => new KeyValuePair<long, decimal>(x.SelectedItemShortModel.Id.Value, x.Ordered.Value)).ToList();
		await _productionDoorStickerLabelService.PrintLabelWithPrice(idsAndQty, GetMarkerLabelAprContext(items));
	}
	
	private async Task PrintProductionLabelWithoutPrice()
	{
		if (!await CheckIsPrintedAndChanges())
			return;
		
		var items = OrderItems.Where(x => x.IsAssemblyItem()).ToList();
		if (items.Count == 0)
		{
			items = OrderItems.Where(x => x.IsRodItem()).ToList();
		}

		var idsAndQty = items.Select(x => new KeyValuePair<long, decimal>(x.SelectedItemShortModel.Id.Value, x.Ordered.Value)).ToList();
		await _productionDoorStickerLabelService.PrintLabelWithoutPrice(idsAndQty, GetMarkerLabelAprContext(items));
	}

	private ProductionMarkerLabelAprContext GetMarkerLabelAprContext(IList<SaleOrderItemViewModel> items)
	{
		// Lines with id 0 are left out of the context, and duplicate ids collapse. For line ids 0,
		// 5 and 5 the context holds just [5].
		return new ProductionMarkerLabelAprContext
		{
			DocumentType = BusinessObjectType.SalesOrderItem,
			Ids = items.Where(x => x.Model.Id.Value != 0).Select(x => x.Model.Id.Value).Distinct().ToList(),
		};
	}

	public DelegateCommand ComparePricesCommand => GetCommand(() => ComparePricesCommand,
		_saleOrderComparePriceManager.ComparePrices, CanComparePrices);

	public void OnCreateQuoteRequest(CreateQuoteRequestModel model)
	{
		CreateQuoteRequest?.Raise(this, new GenericEventArgs<CreateQuoteRequestModel>(model));
	}
	
	public void OnRestoreQuoteRequest(CheckPriceCostModel model)
	{
		RestoreQuoteRequest?.Raise(this, new GenericEventArgs<CheckPriceCostModel>(model));
	}
	
	public void OnInitQuoteRequest(long? id)
	{
		InitQuoteRequest?.Raise(this, new GenericEventArgs<long?>(id));
	}
	
	public void ApproveQuoteRequest(bool actionResult)
	{
		_saleOrderComparePriceManager.OnApproveQuoteRequest(actionResult);
	}

	/// <summary>
	/// Price comparison also needs editing to be allowed with linked pick orders, or the order must
	/// not be limited to serviced items only.
	/// </summary>
	private bool CanComparePrices(BaseChildControl model) =>
		_saleOrderComparePriceManager.CanComparePrices(model) && (IsEditingEnabledWithLinkedPickOrders || !CanAddOnlyServicedItems);
	
	private async Task<bool> SaveForShipAndInvoice(BaseChildControl window)
	{
		// A true result from the printed-ship-order check blocks the save for shipping entirely.
		if (CheckOnAllShipOrderPrinted())
		{
			return false;
		}
		
		// The save continues into the ship step, and Esc handling is off so the save does not also
		// trigger the escape behaviour.
		return await _saleOrderSaveManager.Save(window, nextAction: SaveSaleOrderNextAction.Ship, processEsc: false);
	}
	
	private async Task<bool> ResolveShippingRestrictionsAsync()
	{
		// Closing runs only on an explicit Yes. Any other answer, including dismissing the dialog,
		// leaves the order open and returns false.
		var answer = await ConfirmWithNo(await DescribeUnshippedAsync(), Resources.Message.ConfirmToClose);
		if (answer != DialogAnswer.Yes)
		{
			return false;
		}

		// The temporary request is ignored here because the user has already confirmed the close.
		await CloseOrder(ignoreTempRequest: true);
		return true;
	}

	private async Task<string> DescribeUnshippedAsync()
	{
		var unshipped = await LoadOpenShipOrdersAsync();
		// The ship-check service is called only when open ship orders exist, so an order with none
		// yields no reasons without a remote round trip.
		var reasons = unshipped.Count == 0
			? new List<string>()
			: (from x in await _shipOrderService.CanShip(unshipped.Select(y => y.Id!.Value).ToList())
			   where IsShippingRestricted(x) || x.CanNotShipOnHold
			   select DescribeRefusal(x)).ToList();

		// With no reasons the dialog shows the bare headline. Otherwise a blank line follows it,
		// then one "Name: reason" line per blocked ship order.
		return reasons.Count == 0
			? Resources.Dictionary.m_notEveryShipmentShipped
			: $"{Resources.Dictionary.m_notEveryShipmentShipped}{Environment.NewLine}{Environment.NewLine}{string.Join(Environment.NewLine, reasons)}";
	}

	private bool IsShippingRestricted(OMS.Models.Shared.ShipOrder.CanShipShipOrderResult canShip)
	{
		// A null result counts as not restricted, so a missing entry never adds a reason by
		// itself.
		return canShip != null && (canShip.CanNotShipShippingLocked || canShip.ShippingPaymentRequired);
	}

	private string DescribeRefusal(OMS.Models.Shared.ShipOrder.CanShipShipOrderResult canShip)
	{
		// A non-blank lock message wins over the general formatted error, so the user sees the
		// specific reason a shipment is locked.
		return $"{canShip.Name}: {(string.IsNullOrWhiteSpace(canShip.ShippingLockMessage) ? canShip.FormattedErrorMessage : canShip.ShippingLockMessage)}";
	}

	private void RaiseRelatedOrderStateChanged()
	{
		// These three properties come from the same related-order state, so they are raised
		// together to keep the bindings consistent.
		RaisePropertyChanged(() => HasRelatedOrder);
		RaisePropertyChanged(() => RelatedOrderBlocksProcessing);
		RaisePropertyChanged(() => RelatedOrderStatusText);
	}

	private async Task<bool> RunProcessWithRelatedOrderCheck(Func<BaseChildControl, Task<bool>> process, BaseChildControl window)
	{
		// Cancel stops processing. Choosing to reopen as a backorder closes the order and reports
		// success without running the requested process. Every other choice runs the process.
		switch (await ConfirmRelatedOrderBeforeProcessing())
		{
			case RelatedOrderWarningChoice.Cancel:
				return false;
			case RelatedOrderWarningChoice.ReopenAsBackorder:
				await CloseOrder(ignoreTempRequest: true);
				return true;
			default:
				return await process(window);
		}
	}

	private async Task<bool> SearchTagsByName(SearchFilterModel filter)
	{
		// Only active tags that belong to sales orders are offered.
		var tagSuggestions = await _documentTagService.Search(new DocumentTagFilter()
		{
			Name = filter.Search, Skip = filter.Skip, Take = filter.Take, ActiveState = ActiveState.Active,
			BusinessObjectType = BusinessObjectType.SalesOrder
		});

		// A zero skip means a fresh search, so the list is replaced. Later pages are appended to
		// the existing suggestions.
		if (filter.Skip == 0)
		{
			// A new collection is assigned, not cleared in place, so bindings see the property
			// change.
			TagSuggestions = new ObservableRangeCollection<DocumentTagDto>(tagSuggestions);
		}
		else
		{
			TagSuggestions.AddRange(tagSuggestions);
		}

		// Returns whether this page held any tags, which tells the caller whether more paging is
		// worthwhile.
		return tagSuggestions.Any();
	}
	
	private void AddNewTag(string name)
	{
		// These view parameters must be set before the dialog opens, because it reads the typed
		// search text and the owning document type from them.
		ViewParams["AddNewSearch"] = name;
		ViewParams["InputParameter"] = BusinessObjectType.SalesOrder;
		var newTag = _navigationExplorer.ShowDocumentTagEditDialog().GetOutputResult<DocumentTagDto>();

		// A null result means the dialog was cancelled, so the suggestions and the selection stay
		// as they were.
		if (newTag == null)
		{
			return;
		}

		// Suggestions may not exist yet if no search has run since the screen opened.
		if (TagSuggestions == null)
		{
			TagSuggestions = new ObservableRangeCollection<DocumentTagDto>();
		}

		// put new tag to the first place
		TagSuggestions.Insert(0, newTag);
		SelectedTag = newTag;
	}
}
