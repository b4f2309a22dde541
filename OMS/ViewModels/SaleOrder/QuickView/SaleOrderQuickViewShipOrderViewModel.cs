/*
 * Shows one ship order inside the sale order quick view panel and runs its print and email
 * actions. The display properties read the light ShipOrderDto held in Model. Most actions first
 * call GetShipOrder, which loads the full ShipOrderModel by Id and keeps it for reuse, then pass
 * that model to a print or email service. Each action turns on the parent's wait state and turns
 * it off in a finally block, so the wait state clears on early return or on error. ParentViewModel
 * must be set before any command runs or Index is read.
 */
namespace OMS.ViewModels.SaleOrder.QuickView
{
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using MireDex.Client.Commands;
	using MireDex.Client.ViewModels;
	using OMS.Core.Providers;
	using OMS.Domain.Models.Invoice;
	using OMS.Domain.Models.ShipOrders;
	using OMS.Helpers.Report;
	using OMS.Models.Shared.Dictionaries.Carrier;
	using OMS.Models.Shared.Dictionaries.DynamicDictionary;
	using OMS.Models.Shared.ShipOrder;
	using OMS.Remote.Services.Invoice;
	using OMS.Remote.Services.Orders.ShipOrder;
	using OMS.Shared.Common;
	using OMS.Shared.Common.Enums;
	using OMS.Shared.Common.Enums.ShipOrders;
	using OMS.ViewModels.Core.Report.ShipOrder;
	using OMS.ViewModels.ShipOrders;
	using OMS.Remote.Services.Orders.SaleOrder;
	using OMS.View.Core.UserControls.Base;

	public class SaleOrderQuickViewShipOrderViewModel : NotificationObject<ShipOrderDto>
	{
		private readonly ShipOrderService _shipOrderService;
		private readonly ShipOrderPrintService _shipOrderPrintService;
		private readonly SaleOrderService _saleOrderService;
		private readonly InvoiceService _invoiceService;
		private readonly InvoicePrintService _invoicePrintService;
		private readonly BillOfLadingPrintService _billOfLadingPrintService;
		private readonly CompanySettingsProvider _companySettingsProvider;
		private readonly ShipOrderPrintManager _shipOrderPrintManager;

		private WeakReferenceEx<SaleOrderQuickViewPanelViewModel> _parentViewModel;
		public SaleOrderQuickViewPanelViewModel ParentViewModel
		{
			get { return _parentViewModel?.Target; }
			set { _parentViewModel = new WeakReferenceEx<SaleOrderQuickViewPanelViewModel>(value); }
		}

		/// <summary>
		/// Stays null until an action loads it, and again whenever Id is null, which makes the
		/// actions return early.
		/// </summary>
		private ShipOrderModel _shipOrderModel;

		public ShipOrderModel ShipOrderModel
		{
			get { return _shipOrderModel; }
			private set { _shipOrderModel = value; }
		}

		public SaleOrderQuickViewShipOrderViewModel(
		ShipOrderService shipOrderService,
		ShipOrderPrintService shipOrderPrintService,
		SaleOrderService saleOrderService,
		InvoiceService invoiceService,
		InvoicePrintService invoicePrintService,
		BillOfLadingPrintService billOfLadingPrintService,
		ShipOrderPrintManager shipOrderPrintManager,
		CompanySettingsProvider companySettingsProvider)
		{
			_shipOrderService = shipOrderService;
			_shipOrderPrintService = shipOrderPrintService;
			_saleOrderService = saleOrderService;
			_invoiceService = invoiceService;
			_invoicePrintService = invoicePrintService;
			_billOfLadingPrintService = billOfLadingPrintService;
			_shipOrderPrintManager = shipOrderPrintManager;
			_companySettingsProvider = companySettingsProvider;
		}

		public long? Id
		{
			get { return Model.Id; }
		}
		/// <summary>
		/// One-based position in the parent's ShipOrders list. A row missing from that list gets 0,
		/// because IndexOf returns -1.
		/// </summary>
		public int Index
		{
			get { return ParentViewModel.ShipOrders.IndexOf(this) + 1; }
		}
		public string ShipOrderNumber
		{
			get { return Model.ShipOrderNumber; }
		}

		public DateTime? ShipmentDate
		{
			get { return Model.ShipmentDate; }
			// SetProperty writes the new date into Model itself, so it changes the DTO the panel
			// holds.
			set { SetProperty(() => ShipmentDate, () => Model.ShipmentDate, Model, value); }
		}

		public DateTime? ActualShipDate
		{
			get { return Model.ActualShipDate; }
			set { SetProperty(() => ActualShipDate, () => Model.ActualShipDate, Model, value); }
		}

		public ShipOrderStatus Status
		{
			get { return Model.Status; }
		}

		public NegativeInventorySubStatus NegativeInventorySubStatus
		{
			get { return Model.NegativeInventorySubStatus; }
		}

		public PickedStatus ShipOrderPickedStatus
		{
			get { return Model.ShipOrderPickedStatus; }
		}

		public string TrackingNumber
		{
			get { return Model.TrackingNumber; }
		}

		public CarrierDto Carrier
		{
			get { return Model.Carrier; }
		}

		public string PickupNumber
		{
			get { return Model.PickupNumber; }
		}

		public DynamicDictionaryItemDto ScacCode
		{
			get { return Model.ScacCode; }
		}

		public decimal? LtlNumOfPallets
		{
			get { return Model.LtlNumOfPallets; }
		}
		#region Report

		/// <summary>
		/// Each command property below runs the private method of the same name.
		/// </summary>
		public SimpleAsyncDelegateCommand PrintReportCommand
		{
			get { return GetAsyncCommand(() => PrintReportCommand, PrintReport); }
		}

		public SimpleAsyncDelegateCommand PrintReportByOrderQtyCommand
		{
			get { return GetAsyncCommand(() => PrintReportByOrderQtyCommand, PrintReportByOrderQty); }
		}

		public SimpleAsyncDelegateCommand QuickPrintReportCommand
		{
			get { return GetAsyncCommand(() => QuickPrintReportCommand, QuickPrintReport); }
		}

		public SimpleAsyncDelegateCommand PrintReportWithHiddenEmptyFreightCommand
		{
			get { return GetAsyncCommand(() => PrintReportWithHiddenEmptyFreightCommand, PrintReportWithHiddenEmptyFreight); }
		}

		public SimpleAsyncDelegateCommand PrintInvoiceAndPackingSlipCommand
		{
			get { return GetAsyncCommand(() => PrintInvoiceAndPackingSlipCommand, PrintInvoiceAndPackingSlip); }
		}

		public SimpleAsyncDelegateCommand PrintBillOfLadingReportCommand
		{
			get { return GetAsyncCommand(() => PrintBillOfLadingReportCommand, PrintBillOfLadingReport); }
		}

		public SimpleAsyncDelegateCommand PrintExternalReportCommand
		{
			get { return GetAsyncCommand(() => PrintExternalReportCommand, PrintExternalReport); }
		}

		public SimpleAsyncDelegateCommand PrintPelvevexPackingSlipReportCommand
		{
			get { return GetAsyncCommand(() => PrintPelvevexPackingSlipReportCommand, PrintPelvevexPackingSlipReport); }
		}

		public SimpleAsyncDelegateCommand PrintPelvevexPackingSlipReport4X6Command
		{
			get { return GetAsyncCommand(() => PrintPelvevexPackingSlipReport4X6Command, PrintPelvevexPackingSlipReport4X6); }
		}

		public SimpleAsyncDelegateCommand PrintPelvevexLabelCommand
		{
			get { return GetAsyncCommand(() => PrintPelvevexLabelCommand, PrintPelvevexLabel); }
		}

		public SimpleAsyncDelegateCommand EmailReportCommand
		{
			get { return GetAsyncCommand(() => EmailReportCommand, EmailReport); }
		}
		#endregion


		private async Task PrintReport()
		{
			// Asks for the copies check, so the company setting PrintTwoShipOrders decides the
			// final flag.
			await PrintReportInternal(false, false, false, true);
		}

		private async Task PrintReportByOrderQty()
		{
			await PrintReportInternal(false, false, true, true);
		}

		private async Task QuickPrintReport()
		{
			// The quick variant skips both the order-quantity layout and the copies check.
			await PrintReportInternal(false, true);
		}

		private async Task PrintReportWithHiddenEmptyFreight()
		{
			await PrintReportInternal(true, false);
		}

		/// <summary>
		/// The last four flags go straight to PrintReport. The final argument there is true only
		/// when checkCopiesCount and companySettings.PrintTwoShipOrders are both true. Returns
		/// false when no full model could be loaded, and true after printing.
		/// </summary>
		private async Task<bool> PrintReportInternal(bool hideEmpty, bool quickPrint, bool printByOrderQty = false, bool checkCopiesCount = false)
		{
			try
			{
				ParentViewModel.Wait(true);

				await GetShipOrder();

				if (ShipOrderModel == null)
				{
					return false;
				}

				var companySettings = await _companySettingsProvider.Get();

				await _shipOrderPrintService.PrintReport(null, ShipOrderModel, ShipOrderModel.ShipOrderItems, hideEmpty, false, null, quickPrint, printByOrderQty, checkCopiesCount && companySettings.PrintTwoShipOrders);
			}
			finally
			{
				ParentViewModel.Wait(false);
			}

			return true;
		}

		private async Task PrintInvoiceAndPackingSlip()
		{
			try
			{
				ParentViewModel.Wait(true);

				await GetShipOrder();

				// Id must be present here, because its value is the key for the invoice lookup
				// below.
				if (ShipOrderModel == null || ShipOrderModel.Id == null)
				{
					return;
				}

				var settings = await _companySettingsProvider.Get();

				var invoices = await _invoiceService.LoadInvoiceModelsByShipOrderIds(new List<long> { ShipOrderModel.Id.Value });

				// Prints the ship order by order quantity, but the copies flag comes from
				// PrintTwoInvoicesAndPackingSlips, not PrintTwoShipOrders. The nested call runs
				// GetShipOrder again, which finds the cached model and does not reload it.
				await PrintReportInternal(false, false, true, settings.PrintTwoInvoicesAndPackingSlips);

				// Prints every invoice linked to this ship order after the ship order itself,
				// using the same copies setting.
				foreach (var invoice in invoices)
				{
					await _invoicePrintService.PrintReport((BaseChildControl)null, invoice, invoice.OrderItems, invoice.Expenses, false, false, false, null, settings.PrintTwoInvoicesAndPackingSlips);
				}

			}
			finally
			{
				ParentViewModel.Wait(false);
			}
		}

		private async Task PrintBillOfLadingReport()
		{
			try
			{
				ParentViewModel.Wait(true);
				await GetShipOrder();
				if (ShipOrderModel == null)
				{
					return;
				}

				await _billOfLadingPrintService.PrintReport((BaseChildControl)null, ShipOrderModel, ShipOrderModel.ShipOrderItems);
			}
			finally
			{
				ParentViewModel.Wait(false);
			}
		}

		private async Task PrintExternalReport()
		{
			// Prints the stored label file straight from Model, without loading the full ship
			// order. When there is no label file it returns before the wait state is ever turned
			// on.
			if (Model.LabelFileId == null)
			{
				return;
			}

			try
			{
				ParentViewModel.Wait(true);

				await _shipOrderPrintManager.PrintExternalReport(null, new List<long> { Model.LabelFileId.Value });
			}
			finally
			{
				ParentViewModel.Wait(false);
			}
		}

		private async Task PrintPelvevexPackingSlipReport()
		{
			await PrintPelvevexPackingSlipReportInternal(false);
		}

		private async Task PrintPelvevexPackingSlipReport4X6()
		{
			// The true flag selects the 4X6 layout of the same packing slip.
			await PrintPelvevexPackingSlipReportInternal(true);
		}

		private async Task PrintPelvevexPackingSlipReportInternal(bool isSmall)
		{
			try
			{
				ParentViewModel.Wait(true);

				await GetShipOrder();

				if (ShipOrderModel == null)
				{
					return;
				}

				await _shipOrderPrintManager.PrintPelvevexPackingSlipReport(null, ShipOrderModel, ShipOrderModel.ShipOrderItems, isSmall);
			}
			finally
			{
				ParentViewModel.Wait(false);
			}
		}

		private async Task PrintPelvevexLabel()
		{
			try
			{
				ParentViewModel.Wait(true);

				await GetShipOrder();

				if (ShipOrderModel == null)
				{
					return;
				}

				await _shipOrderPrintManager.PrintPelvevexLabel(null, ShipOrderModel);
			}
			finally
			{
				ParentViewModel.Wait(false);
			}
		}

		private async Task EmailReport()
		{
			try
			{
				ParentViewModel.Wait(true);

				await GetShipOrder();

				if (ShipOrderModel == null)
				{
					return;
				}

				// Email uses no currency, no quick save and no order-quantity layout.
				var reportParam = await GetReportParamModel(false, false, false);

				// The balance is looked up only when the ship order has a sale order. It is
				// formatted with "$#,##0.00", so 1234.5 becomes "$1,234.50", with grouping set by
				// the current culture.
				if (reportParam.Model.SaleOrderId != null)
				{
					var amount = await _saleOrderService.LoadBalance(reportParam.Model.SaleOrderId);
					reportParam.Model.AmountDue = amount;
					reportParam.Model.AmountDueString = amount.ToString("$#,##0.00");
				}

				await _shipOrderPrintService.EmailReport(reportParam);
			}
			finally
			{
				ParentViewModel.Wait(false);
			}
		}

		/// <summary>
		/// Builds the parameters from the cached ShipOrderModel, so GetShipOrder must already have
		/// filled it. The method awaits nothing and finishes synchronously.
		/// </summary>
		private async Task<ShipOrderReportParam> GetReportParamModel(bool printCurrency, bool quickSave,
			bool saveByOrderQty)
		{
			var reportParam = new ShipOrderReportParam
			{
				Model = ShipOrderModel,
				Items = ShipOrderModel.ShipOrderItems,
				PrintCurrency = printCurrency,
				QuickSave = quickSave,
				PrintByOrderQty = saveByOrderQty,
			};

			return reportParam;
		}

		private async Task GetShipOrder()
		{
			// With no Id nothing is loaded, and the caller's null check on ShipOrderModel stops
			// the action.
			if (Id == null)
			{
				return;
			}

			// Reloads only when the cached model belongs to a different Id. With Id 5, the first
			// call loads because null differs from 5, and later calls reuse that copy rather than
			// fetching fresh data.
			if (ShipOrderModel?.Id != Id)
			{
				ShipOrderModel = await _shipOrderService.Get(Id.Value);
			}
		}
	}
}
