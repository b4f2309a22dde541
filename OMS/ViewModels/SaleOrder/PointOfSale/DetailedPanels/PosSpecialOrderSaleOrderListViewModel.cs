/*
 * Backs a point-of-sale panel that lists one customer's open, processing, ready and shipped sale
 * order lines, grouped by order number, and lets the user fill ship quantities, ship, pack,
 * reallocate, unreserve and notify customers in bulk. RefreshDataInternal loads and sorts the
 * lines, wraps each in a row view model that points back here, and publishes them through a
 * grouped, filtered collection view. Row selection and the filter fields drive the CanExecute
 * checks of the commands. After a ship or pack action, bill of lading reports are printed for the
 * lines the server reports as shipped, and outside scan mode the list is reloaded.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Data;
using DevExpress.XtraPrinting;
using OMS.Helpers.CartonLabelPrint;
using OMS.Models.Shared.Filter.SaleOrder;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Reports.DataSources.Label;
using OMS.Reports.DataSources.Label.ShipOrder.Carton;
using OMS.Reports.ReportDesigner;
using OMS.Resources;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Dictionary.Pallet.Interfaces;
using OMS.ViewModels.Email.Dialogs.Models;
using OMS.ViewModels.ShipOrders;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.Remote.Services.Reports;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Models.Shared;
using OMS.Models.Shared.Tags;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Warehouse;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Client.Data;
using OMS.Models.Shared.Base;
using OMS.Remote;
using OMS.Reports;
using OMS.Navigation;
using OMS.Reports.DataSources;
using OMS.Shared;
using OMS.Shared.Common.Enums.Pallet;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.ViewModels.Core;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Models.Shared.Item.Dimensions;
using OMS.Models.Shared.Pallet;
using OMS.Models.Shared.Dictionaries.Pallet.BulkAssign;
using OMS.Models.Shared.Dictionaries.Pallet;
using MireDex.Client.Extensions;
using OMS.Reports.Client;
using OMS.UserControls.Orders.SaleOrder.PointOfSale;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.ViewModels.Email.Dialogs;
using OMS.ViewModels.SaleOrder.PointOfSale;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.Domain.Models.Pallet;
using OMS.Models.Shared.Settings;
using OMS.Reports.Base;
using OMS.ViewModels.Email;
using OMS.ViewModels.Item;
using OMS.ViewModels.SaleOrder;
using System.Drawing.Imaging;
using System.Resources;
using OMS.Controls;
using Nest;
using OMS.Shared;
using OMS.Models.Shared.Enums.SaleOrder;
using OMS.Resources;
using OMS.View.Core;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.Reports;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using ViewParams = MireDex.Client.Utils.ViewParams;

namespace OMS.ViewModels.SaleOrder.PointOfSale.DetailedPanels
{
	public class PosSpecialOrderSaleOrderListViewModel : EditViewModel
	{
		private readonly ItemService _itemService;
		private readonly NavigationExplorer _navigationExplorer;
		private readonly MessageDialog _messageDialog;
		private readonly ShipOrderService _shipOrderService;
		private readonly PrinterSettingManager _printerSettingManager;
		private readonly PalletService _palletService;
		private readonly InventoryLocationService _inventoryLocationService;
		private readonly WarehouseService _warehouseService;
		private readonly ShipOrderItemService _shipOrderItemService;
		private readonly ShipOrderReportService _shipOrderReportService;
		private readonly ShipOrderLabelPrintHelper _shipOrderLabelPrintHelper;
		private readonly CompanySettingsProvider _companySettingsProvider;
		private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
		private readonly SaleOrderItemService _saleOrderItemService;
		private readonly ISendNotificationManager _sendNotificationManager;
		private readonly ShipOrderPrintManager _shipOrderPrintManager;
		private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
		private readonly CustomReportService _customReportService;
		private readonly ReportTypeInitializer _reportTypeInitializer;

		/// <summary>
		/// Replaced as a whole on each reload, never edited in place, so a new default collection
		/// view is built for each new instance.
		/// </summary>
		private ObservableCollection<PosSpecialOrderSaleOrderListItemViewModel> _items;
		private ObservableRangeCollection<SellingItemModel> _scanItems;
		private PosSpecialOrderSaleOrderListItemViewModel _selectedModel;
		private PointOfSaleProcessingActionType? _selectedProcessingActionType;
		private ICollectionView _orderItemsView;
		/// <summary>
		/// Parent panel held through a WeakReferenceEx; it supplies the cancel command and the sale
		/// order counter that RefreshView updates.
		/// </summary>
		private WeakReferenceEx<PosSpecialOrdersPanelViewModel> _parentViewModel;

		private CustomerShortDto _selectedCustomer;

		private ColumnSelectorViewModel _columnSelector;
		private bool _selectAll;
		private string _scanItemQuery;
		private string _searchQuery;
		private bool _notShipped;
		private bool _isReadyToShip;

		public PosSpecialOrderSaleOrderListViewModel(
			IValidationManager validationManager,
			ViewParams viewParams,
			OMS.ViewModels.Core.Navigation.NavigationManager navigationManager,
			Messenger messenger,
			ItemService itemService,
			NavigationExplorer navigationExplorer,
			MessageDialog messageDialog,
			ShipOrderService shipOrderService,
			PrinterSettingManager printerSettingManager,
			PalletService palletService,
			InventoryLocationService inventoryLocationService,
			WarehouseService warehouseService,
			ShipOrderItemService shipOrderItemService,
			ShipOrderReportService shipOrderReportService,
			ShipOrderLabelPrintHelper shipOrderLabelPrintHelper,
			CompanySettingsProvider companySettingsProvider,
			IFormBuilderSettingsManager formBuilderSettingsManager,
			SaleOrderItemService saleOrderItemService,
			ColumnSelectorViewModel columnSelector,
			ISendNotificationManager sendNotificationManager,
			ShipOrderPrintManager shipOrderPrintManager,
			IReportSettingsCacheManager reportSettingsCacheManager,
			CustomReportService customReportService,
			ReportTypeInitializer reportTypeInitializer)
			: base(validationManager, viewParams, navigationManager, messenger)
		{
			_itemService = itemService;
			_navigationExplorer = navigationExplorer;
			_messageDialog = messageDialog;
			_shipOrderService = shipOrderService;
			_printerSettingManager = printerSettingManager;
			_palletService = palletService;
			_inventoryLocationService = inventoryLocationService;
			_warehouseService = warehouseService;
			_shipOrderItemService = shipOrderItemService;
			_shipOrderReportService = shipOrderReportService;
			_shipOrderLabelPrintHelper = shipOrderLabelPrintHelper;
			_companySettingsProvider = companySettingsProvider;
			_formBuilderSettingsManager = formBuilderSettingsManager;
			_saleOrderItemService = saleOrderItemService;
			_columnSelector = columnSelector;
			_sendNotificationManager = sendNotificationManager;
			_shipOrderPrintManager = shipOrderPrintManager;
			_reportSettingsCacheManager = reportSettingsCacheManager;
			_customReportService = customReportService;
			_reportTypeInitializer = reportTypeInitializer;
		}

		#region Commands
		

		/// <summary>
		/// Fills ship quantities on the chosen rows; it has no CanExecute condition.
		/// </summary>
		public DelegateCommand LoadShipQtyCommand
			=> GetCommand(() => LoadShipQtyCommand, LoadShipQty);

		public SimpleAsyncDelegateCommand PackAndPrintCommand
			=> GetAsyncCommand(() => PackAndPrintCommand, PackAndPrint, CanPackAndPrint);

		/// <summary>
		/// Ship and PickUpAndShip share the CanSave check and differ only in the second flag passed
		/// to ShipOrderItems.
		/// </summary>
		public SimpleAsyncDelegateCommand ShipCommand
			=> GetAsyncCommand(() => ShipCommand, Ship, CanSave);

		public SimpleAsyncDelegateCommand PickUpAndShipCommand
			=> GetAsyncCommand(() => PickUpAndShipCommand, PickUpAndShip, CanSave);

		/// <summary>
		/// Enabled as soon as at least one row is selected; an empty or null list disables it.
		/// </summary>
		public SimpleAsyncDelegateCommand BulkSendCommand
			=> GetAsyncCommand(() => BulkSendCommand, BulkSend, () => Items != null && Items.Any(x => x.Selected));

		public SimpleAsyncDelegateCommand ReallocateCommand
			=> GetAsyncCommand(() => ReallocateCommand, Reallocate, CanReallocate);

		public SimpleAsyncDelegateCommand UnReserveCommand
			=> GetAsyncCommand(() => UnReserveCommand, UnReserve, CanUnReserve);
		#endregion
		
		public PosSpecialOrdersPanelViewModel ParentViewModel
		{
			// Yields null until a parent has been assigned.
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<PosSpecialOrdersPanelViewModel>(value);
		}

		/// <summary>
		/// Read-only; it is recomputed by SelectionChanged and reset by Clear.
		/// </summary>
		public bool SelectAll
		{
			get => _selectAll;
		}

		public bool UseLabels { get; set; }

		public CustomerShortDto SelectedCustomer
		{
			get => _selectedCustomer;
			set => SetProperty(() => SelectedCustomer, ref _selectedCustomer, value);
		}

		public ColumnSelectorViewModel ColumnSelector
		{
			get { return _columnSelector; }
		}
		
		public ObservableRangeCollection<SellingItemModel> ScanItems
		{
			get => _scanItems;
		}

		public PosSpecialOrderSaleOrderListItemViewModel SelectedModel
		{
			get => _selectedModel;
			set => SetProperty(() => SelectedModel, ref _selectedModel, value);
		}

		public ObservableCollection<PosSpecialOrderSaleOrderListItemViewModel> Items
		{
			get => _items;
		}
		
		public string ScanItemQuery
		{
			get => _scanItemQuery;
			set => SetProperty(() => ScanItemQuery, ref _scanItemQuery, value);
		}

		/// <summary>
		/// Looks up the barcode scanned in the box when Enter is pressed, and clears the box.
		/// </summary>
		public AsyncDelegateCommand<string> SearchItemCommand => GetAsyncCommand(() => SearchItemCommand, SearchItem);

		public bool NotShipped
		{
			get => _notShipped;
		}

		public bool IsReadyToShip
		{
			get => _isReadyToShip;
		}

		public PointOfSaleProcessingActionType? SelectedProcessingActionType
		{
			get => _selectedProcessingActionType;
		}

		public string SearchQuery
		{
			get => _searchQuery;
		}

		public ICollectionView OrderItemsView
		{
			get => _orderItemsView;
			private set { _orderItemsView = value; RaisePropertyChanged(() => OrderItemsView); }
		}

		
		public bool UseCases { get; set; }

		public bool ShowNumOfCases{ get; set; }

		public bool ShowUnitPerCase{ get; set; }

		public bool IsSupportNegativeInventory { get; set; }
		

		public CompanySettingsDto CompanySettings { get; set; }

		
		/// <summary>
		/// Resets the filters to the company defaults, or to false when no settings have been
		/// loaded yet, and drops all rows, with a single change notification that names no
		/// property.
		/// </summary>
		public void Clear()
		{
			_isReadyToShip = CompanySettings?.ShowReadySpecialOrdersOnPosByDefault ?? false;
			_notShipped = CompanySettings?.ShowNotShippedSpecialOrdersOnPosByDefault ?? false;
			_searchQuery = null;
			_selectedProcessingActionType = null;
			_scanItemQuery = null;
			_selectAll = false;
			_items = new ObservableCollection<PosSpecialOrderSaleOrderListItemViewModel>();
			RaisePropertyChanged();
		}

		public void SelectionChanged()
		{
			// All on an empty list returns true, so SelectAll becomes true when there are no rows.
			_selectAll = Items.All(x => x.Selected);
			RaisePropertyChanged(() => SelectAll);
			// Rows call this when their selection changes, so the command buttons recheck whether
			// they can run.
			RaiseCanExecuteChanged();
		}

		/// <summary>
		/// The column picker is set up before the first load because RefreshDataInternal ends by
		/// refreshing ColumnSelector.
		/// </summary>
		protected override async Task<bool> InitializeInternal()
		{
			await base.InitializeInternal();
			await InitColumnPicker();
			await RefreshDataInternal(false);
			return true;
		}

		protected override async Task RefreshDataInternal(bool externalRefresh = false)
		{
			// With no customer chosen, the else branch leaves an empty list and no server call is
			// made.
			if(SelectedCustomer?.Id != null)
			{
				Wait(true);
				var companySettings = await _companySettingsProvider.Get();
				
				// CompanySettings is null only before the first load, so the default filter
				// toggles are applied once, and later reloads keep whatever the user set.
				if (CompanySettings == null)
				{
					_isReadyToShip = companySettings.ShowReadySpecialOrdersOnPosByDefault;
					RaisePropertyChanged(() => IsReadyToShip);
					_notShipped = companySettings.ShowNotShippedSpecialOrdersOnPosByDefault;
					RaisePropertyChanged(() => NotShipped);
				}

				CompanySettings = companySettings;
				IsSupportNegativeInventory = companySettings.SupportNegativeInventory;

				UseCases = companySettings.CustomerUseCases;
				// Both column flags depend on UseCases, so they are recomputed only after UseCases
				// is assigned.
				ShowUnitPerCase = ShowUnitPerCaseColumn();
				RaisePropertyChanged("ShowUnitPerCase");
				ShowNumOfCases = ShowNumOfCasesColumn();
				RaisePropertyChanged("ShowNumOfCases");
				
				
				// Take is int.MaxValue and ViewAll is true so every matching line of the customer
				// comes back in one call across the four listed buckets.
				var items = await _saleOrderItemService.Search(new SaleOrderItemFilter()
				{
					CustomerId = SelectedCustomer.Id,
					ViewAll = true,
					Take = int.MaxValue,
					LoadAdditionalInfo = true,
					Buckets = new List<SaleOrderBucket>() { SaleOrderBucket.Ready, SaleOrderBucket.Shipped, SaleOrderBucket.Processing, SaleOrderBucket.Open }
				});
				
				// Drops canceled, closed and drop-ship lines. A missing Index sorts as 0: lines
				// (order 7, index 2), (order 5, index 1) and (order 5, no index) come out as order
				// 5 with no index, then order 5 index 1, then order 7.
				var sortedItems = items.Where(x => x.SaleOrderItemStatus != SaleOrderItemStatus.Canceled && x.SaleOrderItemStatus != SaleOrderItemStatus.Closed && x.IsDropShip == false)
					.OrderBy(x => x.SaleOrderId)
					.ThenBy(x => x.Index.GetValueOrDefault())
					.ThenBy(x => x.Id).ToList();

				Wait(false);

				var models = new List<PosSpecialOrderSaleOrderListItemViewModel>();
				foreach (var item in sortedItems)
				{
					var model = DependencyLocatorBase.Resolve<PosSpecialOrderSaleOrderListItemViewModel>();
					model.ParentViewModel = this;
					model.Model = item;
					// Row initialization is started and not awaited, so rows can appear before
					// their own data has finished loading.
					_ = model.Initialize();
					models.Add(model);
				}

				_items = new ObservableCollection<PosSpecialOrderSaleOrderListItemViewModel>(models);
				RaisePropertyChanged(() => Items);

				// A new collection gets a new default view, so the grouping and filter are
				// attached on every reload; the count check only keeps them from being added twice
				// to the same view.
				OrderItemsView = CollectionViewSource.GetDefaultView(Items);
				if (OrderItemsView.GroupDescriptions.Count == 0)
				{
					OrderItemsView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(PosSpecialOrderSaleOrderListItemViewModel.SaleOrderNumber)));
					OrderItemsView.Filter += FilterItems;
				}
				// Not awaited; the refresh and the parent counter update run after a short delay
				// on the UI context.
				_ = RefreshView();
			}
			else
			{
				_items = new ObservableCollection<PosSpecialOrderSaleOrderListItemViewModel>();
				RaisePropertyChanged(() => Items);
			}
			ColumnSelector?.Refresh();
		}

		protected override void Cancel(BaseChildControl window)
		{
			// Cancelling this panel is passed on to the parent panel's cancel command, when a
			// parent is set.
			ParentViewModel?.CancelCommand?.Execute(null);
		}

		/// <summary>
		/// Registers the 15 grid columns under the key PosSpecialOrderPanel. The two case columns
		/// also get ShowUnitPerCaseColumn or ShowNumOfCasesColumn and a form builder display name
		/// for their header.
		/// </summary>
		private async Task<bool> InitColumnPicker()
		{
			var columns = new List<ColumnSelectorItemViewModel>();
			var col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			col.Map("Item", true, null);
			columns.Add(col);

			col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			col.Map("Description", true, null);
			columns.Add(col);

			col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			col.Map("Location", true, null);
			columns.Add(col);

			col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			col.Map("Status", true, null);
			columns.Add(col);
			
			col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			col.Map("Qty", true, null);
			columns.Add(col);
			
			col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			col.Map("Unit Per Case", true, ShowUnitPerCaseColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayName);
			columns.Add(col);
			
			col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			col.Map("Num. of Cases", true, ShowNumOfCasesColumn, () => _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayName);
			columns.Add(col);
			
			col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			col.Map("Allocated Qty", true, null);
			columns.Add(col);
			
			col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			col.Map("Avail. In Stock", true, null);
			columns.Add(col);
			
			col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			col.Map("Remaining / Shipped", true,null);
			columns.Add(col);
			
			col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			col.Map("Qty to Allocate", true, null);
			columns.Add(col);
			
			col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			col.Map("Rate", true, null);
			columns.Add(col);
			
			col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			col.Map("Amount", true, null);
			columns.Add(col);
			
			col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			col.Map("Pallets", true, null);
			columns.Add(col);
			
			col = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			col.Map("Action", true, null);
			columns.Add(col);

			return await _columnSelector.Init(columns.ToList(), "PosSpecialOrderPanel");
		}
		
		/// <summary>
		/// Each scan adds one to ShipQty on every row for the found item, capped at the row Qty.
		/// With ShipQty empty and Qty 2, scans give 1, then 2, and a third scan is ignored.
		/// </summary>
		private async Task SearchItem(string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				var items = await _itemService.SearchItemByBarcodeWithMinimalActionLevel(SelectedCustomer?.Id, "productLines.items.brand", value, SellingSellerType.SaleOrder, null, ItemActionType.View, true);
				// Keeps only items with a seller entry for the selected customer.
				var foundItems = items?.Where(x => x.Sellers != null && x.Sellers.Any(i => i.CustomerId == SelectedCustomer.Id)).ToList();
				if (Items != null)
				{
					foreach (var item in foundItems)
					{
						foreach (var orderItem in Items.ToList())
						{
							if (orderItem.Model.ItemId == item.Id)
							{
								var qty = orderItem.ShipQty ??  0;
								qty += 1;

								if (qty <= orderItem.Qty)
								{
									orderItem.ShipQty = qty;
									OrderItemsView.Refresh();
								}
							}
						}
					}
				}
			}

			// The box is cleared on every call, including an empty scan, so the next barcode
			// starts fresh.
			ScanItemQuery = null;
		}

		/// <summary>
		/// Works on the selected rows, or on all shippable rows when none is selected. Each
		/// shippable row in that set is selected. A processed row gets its ship order item's
		/// available quantity. Other rows get the full Qty only when negative inventory is allowed;
		/// otherwise their ShipQty is left as it is.
		/// </summary>
		private void LoadShipQty()
		{
			var list = Items.Where(x => x.Selected).ToList();
			if (!list.Any())
			{
				list = Items.Where(x => x.CanShip).ToList();
			}
			
			foreach (var item in list.Where(x => x.CanShip).ToList())
			{
				item.Selected = true;
				if (item.IsProcessed)
				{
					item.ShipQty = item.ShipOrderItemAvailableQty;
				}
				else if(IsSupportNegativeInventory)
				{
					item.ShipQty = item.Qty;
				}
			}
		}

		/// <summary>
		/// Enumerates the filtered view, so hidden rows are not checked. Any selected visible row
		/// that cannot ship blocks Ship and PickUpAndShip, and an empty view allows them.
		/// </summary>
		private bool CanSave()
		{
			if(OrderItemsView == null)
				return false;
			
			foreach (var item in OrderItemsView)
			{
				if (item is PosSpecialOrderSaleOrderListItemViewModel itemModel)
				{
					if(itemModel.Selected && !itemModel.CanShip)
						return false;
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		private bool CanPackAndPrint()
		{
			return Items?.Any(x => x.Selected && x.CanShip) ?? false;
		}

		/// <summary>
		/// Selected processed rows are shipped through their existing ship order items, while
		/// selected rows with a positive ShipQty go through ShipSaleOrderItemsEx. Both sets of
		/// returned ids are merged before printing.
		/// </summary>
		private async Task<bool> Ship()
		{
			var idsModel = new IdsModel();
			
			if (Items != null)
			{
				idsModel = await _shipOrderService.ShipOrderItems(Items.Where(x => x.Selected && x.IsProcessed).Select(x => x.Model.Id).ToList(), false, true);
			}

			var itemsWithQty = GetSelectedItemsWithShipQty();

			// The scan flag sent to the server is only whether the ScanMode key exists, not its
			// value.
			var shippedIds = await _shipOrderService.ShipSaleOrderItemsEx(itemsWithQty, ViewParams.ContainsKey("ScanMode"));

			shippedIds.AddRange(idsModel.Ids);

			if (Items != null)
			{
				SaleOrderPrintManager printManager = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderPrintManager>();

				var printerSetting = _printerSettingManager.Settings;

				var reportName = "SaleOrderBillOfLading";
				// Prints only for selected rows whose ShipOrderItemId is among the returned ids. A
				// sale order id repeats in the list once for each of its shipped rows.
				var shippedItems = Items.Where(x => x.Selected && x.SaleOrderId.HasValue && shippedIds.Any(id => id == x.Model.ShipOrderItemId)).ToList();

				if (shippedItems.Any())
				{
					var ids = shippedItems.Select(x => x.SaleOrderId.Value).ToList();
					printManager.ShouldPrintLabels = UseLabels;
					// UseLabels is copied onto the print manager before each print, so the
					// caller's current setting applies.
					printManager.Print("", ids, reportName, printerSetting.PrintSaleOrderReports, printerSetting.ReportPrinter, duplexReport: printerSetting.DuplexReportPrinting, colorReport: printerSetting.ColorReportPrinting);
				}
			}

			// In scan mode the command returns false and skips the reload, so the list and scan
			// items stay as they are.
			if (ViewParams.ContainsKey("ScanMode") && ViewParams.Get<bool>("ScanMode") == true)
			{
				return false;
			}
			else
			{
				ScanItems?.Clear();

				await RefreshDataInternal();
				return true;
			}
		}

		/// <summary>
		/// Same flow as Ship, except that the first flag to ShipOrderItems is true.
		/// </summary>
		private async Task<bool> PickUpAndShip()
		{
			var idsModel = new IdsModel();
			if (Items != null)
			{
				idsModel = await _shipOrderService.ShipOrderItems(Items.Where(x => x.Selected && x.IsProcessed).Select(x => x.Model.Id).ToList(), true,true);
			}

			var itemsWithQty = GetSelectedItemsWithShipQty();

			var shippedIds = await _shipOrderService.ShipSaleOrderItemsEx(itemsWithQty, ViewParams.ContainsKey("ScanMode"));

			shippedIds.AddRange(idsModel.Ids);

			if (Items != null)
			{
				SaleOrderPrintManager printManager = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderPrintManager>();

				var printerSetting = _printerSettingManager.Settings;

				var reportName = "SaleOrderBillOfLading";

				var shippedItems = Items.Where(x => x.Selected && x.SaleOrderId.HasValue && shippedIds.Any(id => id == x.Model.ShipOrderItemId)).ToList();

				if (shippedItems.Any())
				{
					var ids = shippedItems.Select(x => x.SaleOrderId.Value).ToList();
					printManager.ShouldPrintLabels = UseLabels;
					printManager.Print("", ids, reportName, printerSetting.PrintSaleOrderReports, printerSetting.ReportPrinter, duplexReport: printerSetting.DuplexReportPrinting, colorReport: printerSetting.ColorReportPrinting);
				}
			}

			if (ViewParams.ContainsKey("ScanMode") && ViewParams.Get<bool>("ScanMode") == true)
			{
				return false;
			}
			else
			{
				ScanItems?.Clear();

				await RefreshDataInternal();
				return true;
			}
		}

		/// <summary>
		/// The comparison with 0 is false for a null ShipQty, so rows without a quantity are left
		/// out. A row with no sale order is sent with OrderId 0.
		/// </summary>
		private IList<IdQtyDto> GetSelectedItemsWithShipQty()
		{
			if (Items == null)
			{
				return new List<IdQtyDto>();
			}

			return Items.Where(x => x.Selected && x.ShipQty > 0).Select(item => new IdQtyDto
			{
				Id = item.Model.Id,
				OrderId = item.SaleOrderId ?? 0,
				Qty = item.ShipQty ?? 0
			}).ToList();
		}
		
		/// <summary>
		/// Every selected row is sent. Qty falls back from QtyToAllocate to Qty to 0: with
		/// QtyToAllocate empty and Qty 5, 5 is sent.
		/// </summary>
		private IList<IdUomQtyDto> GetSelectedItemsWithAllocatedQty()
		{
			if (Items == null)
			{
				return new List<IdUomQtyDto>();
			}

			return Items.Where(x => x.Selected).Select(item => new IdUomQtyDto
			{
				Id = item.Model.Id,
				OrderId = item.SaleOrderId ?? 0,
				Qty = item.QtyToAllocate ?? item.Qty ?? 0,
				UnitOfMeasureId = item.UnitOfMeasure?.Id
			}).ToList();
		}
		
		/// <summary>
		/// Unlike Ship, it sends every selected row to ShipOrderItems with the default flags,
		/// processed or not. It prints only when the server returns ids.
		/// </summary>
		private async Task<bool> PackAndPrint()
		{
			if (Items != null)
			{
				var ids = Items.Where(x => x.Selected).Select(x => x.Model.Id).ToList();
				if (ids.Any())
				{
					var idsModel = await _shipOrderService.ShipOrderItems(ids);
					if (idsModel.Ids.Any())
					{
						var printManager = DependencyLocatorBase.DependencyContainer.Resolve<SaleOrderPrintManager>();

						var printerSetting = _printerSettingManager.Settings;

						var reportName = "SaleOrderBillOfLading";

						var shippedItems = Items.Where(x => x.Selected && x.SaleOrderId.HasValue && idsModel.Ids.Any(id => id == x.Model.ShipOrderItemId)).ToList();

						if (shippedItems.Any())
						{
							var saleOrderIds = shippedItems.Select(x => x.SaleOrderId.Value).ToList();
							printManager.ShouldPrintLabels = UseLabels;
							printManager.Print("", saleOrderIds, reportName, printerSetting.PrintSaleOrderReports, printerSetting.ReportPrinter,
								duplexReport: printerSetting.DuplexReportPrinting, colorReport: printerSetting.ColorReportPrinting);
						}
					}
				}
			}

			if (ViewParams.ContainsKey("ScanMode") && ViewParams.Get<bool>("ScanMode") == true)
			{
				return false;
			}
			else
			{
				ScanItems?.Clear();
				await RefreshDataInternal();
				return true;
			}
		}

		/// <summary>
		/// The 50 ms delay defers the view refresh and the parent counter update, and the
		/// continuation runs on the context captured at the call, which is the UI thread when
		/// called from the view.
		/// </summary>
		private async Task RefreshView()
		{
			await Task.Delay(50)
				.ContinueWith(e =>
					{
						OrderItemsView.Refresh();
						ParentViewModel?.UpdateSaleOrdersCounter();
					},
					TaskScheduler.FromCurrentSynchronizationContext());
		}

		/// <summary>
		/// Both toggles on or both off means no status filtering. With only NotShipped on, a row
		/// passes when it cannot ship or is not processed. With only IsReadyToShip on, it must be
		/// able to ship. The search matches name, description or barcode, ignoring case.
		/// </summary>
		private bool FilterItems(object obj)
		{
			var both = (NotShipped && IsReadyToShip) || (!NotShipped && !IsReadyToShip);
			
			// Shortcut when no search, no status filter and no action type (None counts as no
			// action type) are active: every row passes.
			if (string.IsNullOrEmpty(SearchQuery) && both && (SelectedProcessingActionType == null || SelectedProcessingActionType == PointOfSaleProcessingActionType.None))
			{
				return true;
			}
			else
			{
				bool canShipState = true;
				bool notShippedState = true;
				bool nameInclude = true;
				bool descriptionInclude = true;
				bool barcodeInclude = true;
				bool selectedActionState = true;
				// An object that is not a row keeps all flags true and so passes.
				if (obj is PosSpecialOrderSaleOrderListItemViewModel model)
				{
					if (both)
					{
						canShipState = true;
						notShippedState = true;
					}
					else
					{
						if (NotShipped)
						{
							notShippedState = !model.CanShip || !model.IsProcessed;
						}

						if (IsReadyToShip)
						{
							canShipState = model.CanShip;
						}
					}

					if (!string.IsNullOrEmpty(SearchQuery))
					{
						if (string.IsNullOrEmpty(model.Name) || !model.Name.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
							nameInclude = false;


						if (string.IsNullOrEmpty(model.Description) || !model.Description.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
							descriptionInclude = false;
						
						if (string.IsNullOrEmpty(model.ItemBarcode) || !model.ItemBarcode.ToUpperInvariant().Contains(SearchQuery.ToUpperInvariant()))
							barcodeInclude = false;
					}

					if (SelectedProcessingActionType != null && SelectedProcessingActionType != PointOfSaleProcessingActionType.None)
					{
						if (model.ActionType != SelectedProcessingActionType)
							selectedActionState = false;
					}
				}

				// A row must pass every active test, but the search needs only one of the three
				// fields to match.
				return canShipState && notShippedState && (nameInclude || descriptionInclude || barcodeInclude) && selectedActionState;
			}
		}

		/// <summary>
		/// Comparing with true turns a null anywhere in the form builder chain into false.
		/// </summary>
		private bool ShowUnitPerCaseColumn()
		{
			return UseCases && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.UnitsPerCase) == true;
		}
		
		private bool ShowNumOfCasesColumn()
		{
			return UseCases && _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.UnitsPerCase) == true;
		}
		
		/// <summary>
		/// Needs at least one selected row, and every selected row must have a valid quantity to
		/// allocate.
		/// </summary>
		private bool CanReallocate()
		{
			if (Items == null || Items.Count == 0)
			{
				return false;
			}

			var itemsToEdit = Items.Where(x => x.Selected).ToList();

			if (!itemsToEdit.Any()) return false;

			return itemsToEdit.All(x => !x.IsNotValidQtyToAllocate);
		}

		private async Task Reallocate()
		{
			var items = GetSelectedItemsWithAllocatedQty();
			// Returns before Wait(true) when nothing is selected, so the busy indicator is never
			// left on.
			if(items == null || items.Count == 0) return;
			
			Wait(true);
			
			var notAllocatedItems = await _saleOrderItemService.Reallocate(items);

			// The notification and reload happen only when the returned list has entries; its
			// count is the number shown.
			if (notAllocatedItems.Count > 0)
			{
				_sendNotificationManager.Success($"{notAllocatedItems.Count} item(s) was reallocated");
				await RefreshDataInternal();
			}

			// Runs after the reload, which turns Wait on and off again itself.
			Wait(false);
		}
		
		/// <summary>
		/// Enabled only when at least one selected row is processed.
		/// </summary>
		private bool CanUnReserve()
		{
			if (Items == null || Items.Count == 0)
			{
				return false;
			}

			var itemsToEdit = Items.Where(x => x.Selected).ToList();

			return itemsToEdit.Count(x => x.IsProcessed) > 0;
		}

		private async Task UnReserve()
		{
			// Unprocessed selected rows are skipped, and no call is made when none are left.
			var itemsToEdit = Items.Where(x => x.Selected && x.IsProcessed).ToList();

			var unReserveOrderItems = new List<UnReserveOrderItemContract>();

			foreach (var item in itemsToEdit)
			{
				unReserveOrderItems.Add(new UnReserveOrderItemContract()
				{
					SaleOrderItemId = item.Model.Id
				});
			}

			if (unReserveOrderItems.Count == 0) return;

			Wait(true);
			
			var notUnReservedItems = await _saleOrderItemService.UnReserveSaleOrderItems(unReserveOrderItems);

			if (notUnReservedItems.Count > 0)
			{
				_sendNotificationManager.Success($"{notUnReservedItems.Count} item(s) was unreserved");
				await RefreshDataInternal();
			}
			
			Wait(false);
		}

		private async Task BulkSend()
		{
			var dlg = new DialogControl<object>(typeof(PosBulkSendSelectionDialog));
			var result = await dlg.ShowDialog<object>(null, OMS.Resources.Dictionary.t_Send);
			
			// Anything other than a BulkSendType result, such as a closed dialog, sends nothing.
			if (result is BulkSendType type)
			{
				if(type == BulkSendType.Sms)
				{
					await BulkSendSms();
				}

				if (type == BulkSendType.Email)
				{
					await BulkSendEmail();
				}
				
				RaiseCanExecuteChanged();
			}
		}
		
		/// <summary>
		/// Groups the selected rows by sale order so each order appears once, with number and
		/// customer taken from its first row; rows without a sale order form one group with a null
		/// key.
		/// </summary>
		private async Task BulkSendSms()
		{
			var selectedItems = Items.Where(x => x.Selected).ToList();
			var dialogModel = new BulkSendEmailOrSmsDialogModel
			{
				IsSms = true,
				Type = BusinessObjectType.SaleOrder,
				TemplateType = EmailTemplateActionType.SaleOrderStatus,
				Items = new List<BulkSendEmailOrSmsDialogItemModel>()
			};
			
			var groupedSelectedItems = selectedItems.GroupBy(x => x.SaleOrderId).ToList();

			foreach(var item in groupedSelectedItems)
			{
				var dialogItem = new BulkSendEmailOrSmsDialogItemModel
				{
					OrderId = item.Key,
					OrderNumber = item.First().SaleOrderNumber,
					OrderType = BusinessObjectType.SaleOrder,
					CustomerId = item.First().CustomerId,
					Name = item.First().CustomerName
				};
				
				dialogModel.Items.Add(dialogItem);
			}
			// The dialog is given no model argument; the input model is placed in this view
			// model's ViewParams under InputModel before the dialog is created.
			ViewParams["InputModel"] = dialogModel;

			var dlg = new DialogControl<object>(typeof(PosBulkSendEmailOrSmsDialog));
			
			await dlg.ShowDialog<object>(null, OMS.Resources.Dictionary.t_SendSms);
		}
		
		/// <summary>
		/// Builds the same per-order list as BulkSendSms, but leaves IsSms unset and sets
		/// GroupByEntityId.
		/// </summary>
		private async Task BulkSendEmail()
		{
			var selectedItems = Items.Where(x => x.Selected).ToList();
			var dialogModel = new BulkSendEmailOrSmsDialogModel
			{
				Type = BusinessObjectType.SaleOrder,
				TemplateType = EmailTemplateActionType.SaleOrderStatus,
				GroupByEntityId = true,
				Items = new List<BulkSendEmailOrSmsDialogItemModel>()
			};
			
			var groupedSelectedItems = selectedItems.GroupBy(x => x.SaleOrderId).ToList();

			foreach(var item in groupedSelectedItems)
			{
				var dialogItem = new BulkSendEmailOrSmsDialogItemModel
				{
					OrderId = item.Key,
					OrderNumber = item.First().SaleOrderNumber,
					OrderType = BusinessObjectType.SaleOrder,
					CustomerId = item.First().CustomerId,
					Name = item.First().CustomerName
				};
				
				dialogModel.Items.Add(dialogItem);
			}
			ViewParams["InputModel"] = dialogModel;

			var dlg = new DialogControl<object>(typeof(PosBulkSendEmailOrSmsDialog));
			
			await dlg.ShowDialog<object>(null, OMS.Resources.Dictionary.tSendEmail);
		}
	}
}
