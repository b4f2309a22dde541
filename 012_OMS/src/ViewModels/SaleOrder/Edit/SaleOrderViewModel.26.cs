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

	private bool IsShippingRestricted(OMS.Models.Shared.ShipOrder.CanShipShipOrderResult canShip)
	{
		// A null result counts as not restricted, so a missing entry never adds a reason by
		// itself.
		return canShip != null && (canShip.CanNotShipShippingLocked || canShip.ShippingPaymentRequired);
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
