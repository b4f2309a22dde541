/*
 * An item list for transfers between warehouses, built on ItemListViewModel. The user picks a
 * destination warehouse, and on every search its id is written into the filter as
 * SecondaryWarehouseId after the base fills the filter. The column picker gets a fixed set of 15
 * columns, stored under a transfer-specific key, including stock columns for both the to store and
 * the from store. Before the base initializes, the view switches to extended mode and sets a
 * default date range that starts 30 days back and has no end.
 */
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Helpers.Report;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Quoting.Navigation;
using OMS.Reports.Client.Services;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Schedule.Navigation;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionRequestPanel;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.Item.BrandAndCategories;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.Ecommerce;
using OMS.ViewModels.Item.ExcelUpload;
using OMS.ViewModels.Item.ItemCustomer;
using OMS.ViewModels.Item.ItemCustomer.AssignCustomer;
using OMS.ViewModels.Item.ItemQtyPerDimensional;
using OMS.ViewModels.Item.ItemVendor;
using OMS.ViewModels.Item.RelatedItem;
using OMS.ViewModels.Item.SubstitutedItem;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.DateRange;

namespace OMS.ViewModels.Item.List
{
	public class TransferItemListViewModel : ItemListViewModel
	{
		/// <summary>
		/// Used only by InitColumnPicker to read company settings; the same provider is also passed
		/// to the base constructor.
		/// </summary>
		private readonly CompanySettingsProvider _companySettingsProvider;
		/// <summary>
		/// Backing field for SelectedToWarehouse; null means no destination is chosen.
		/// </summary>
		private WarehouseDto _selectedToWarehouse;
		
		#region Constructor

		public TransferItemListViewModel(ViewParams viewParams, ItemService itemService, ColumnSelectorViewModel columnSelector, NavigationExplorer navigationExplorer, NavigationManager navigationManager, CreateProductionRequestPanelViewModel createProductionRequestPanelViewModel, LinkedItemsVendorsViewModel linkedItemsVendorsViewModel, ItemPrintService itemPrintService, ReportDataSourceService reportService, DepartmentService departmentService, MessageDialog messageDialog, DialogHelper dialogHelper, Messenger messenger, CompanySettingsProvider companySettingsProvider, DimensionsEditViewModel dimensionsEditViewModel, RelatedItemsEditViewModel relatedItemsPanel, SubstitutedItemsEditViewModel substitutedItemsPanel, QuotingNavigationExplorer quotingNavigationExplorer, WebPortalNavigationHelper webPortalNavigationHelper, PurchaseOrderRequestService purchaseOrderRequestService, BulkAssignBrandAndCategoriesEditViewModel bulkAssignBrandAndCategoriesPanel, BrandService brandService, CategoryService categoryService, LinkedItemsCustomersViewModel linkedItemsCustomersViewModel, CustomerTypeService customerTypeService, ItemStockPackingPanelViewModel itemStockPackingPanelViewModel, WarehouseService warehouseService, ModulesViewModel modulesViewModel, ECommerceChannelService eCommerceChannelService, IExcelHelper excelHelper, ItemsUploadPanelViewModel itemsUploadPanelViewModel, ItemsUploadQbPanelViewModel itemsUploadQbPanelViewModel, ItemClassService itemClassService, BulkItemsUpdateDetailedPanelViewModel bulkItemsUpdatePanelViewModel, ItemChannelInfoDetailedPanelViewModel itemChannelInfoDetailedPanelViewModel, ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel, MoveQtyBetweenLocationsDetailedPanelViewModel moveQtyBetweenLocationsDetailedPanelViewModel, SecurityManager securityManager, SyncEntityManager syncEntityManager, ItemQtyPerDimensionalViewModel itemQtyPerDimensionalViewModel, ICheckAdminVerificationManager checkAdminVerificationManager, VendorService vendorService, ItemMapper itemMapper, DynamicDictionaryService dynamicDictionaryService, IFormBuilderSettingsManager formBuilderSettingsManager, CustomFieldService customFieldService, CustomDictionaryService customDictionaryService, ItemVendorPriceHistoryDetailedViewModel itemVendorPriceHistoryDetailedViewModel, InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel, CreateListingsByItemsDetailedViewModel createListingsByItemsDetailedViewModel, ScheduleNavigationExplorer scheduleNavigationExplorer, OMS.ViewModels.Item.Warehouses.DetailedPanel.ItemStockStatisticDetailedPanelViewModel itemStockStatisticDetailedPanel, OMS.ViewModels.Item.Warehouses.DetailedPanel.ItemByWarehouseStockStatisticDetailedPanelViewModel itemByWarehouseStockStatisticDetailedPanel) : base(viewParams, itemService, columnSelector, navigationExplorer, navigationManager, createProductionRequestPanelViewModel, linkedItemsVendorsViewModel, itemPrintService, reportService, departmentService, messageDialog, dialogHelper, messenger, companySettingsProvider, dimensionsEditViewModel, relatedItemsPanel, substitutedItemsPanel, quotingNavigationExplorer, webPortalNavigationHelper, purchaseOrderRequestService, bulkAssignBrandAndCategoriesPanel, brandService, categoryService, linkedItemsCustomersViewModel, customerTypeService, itemStockPackingPanelViewModel, warehouseService, modulesViewModel, eCommerceChannelService, excelHelper, itemsUploadPanelViewModel, itemsUploadQbPanelViewModel, itemClassService, bulkItemsUpdatePanelViewModel, itemChannelInfoDetailedPanelViewModel, itemQuickViewDetailedPanelViewModel, moveQtyBetweenLocationsDetailedPanelViewModel, securityManager, syncEntityManager, itemQtyPerDimensionalViewModel, checkAdminVerificationManager, vendorService, itemMapper, dynamicDictionaryService, formBuilderSettingsManager, customFieldService, customDictionaryService, itemVendorPriceHistoryDetailedViewModel, invoiceQuickViewPanelViewModel, createListingsByItemsDetailedViewModel, scheduleNavigationExplorer, itemStockStatisticDetailedPanel, itemByWarehouseStockStatisticDetailedPanel)
		{
			_companySettingsProvider = companySettingsProvider;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Setting this does not start a search on its own; it takes effect the next time
		/// ApplySearchParams runs.
		/// </summary>
		public WarehouseDto SelectedToWarehouse { get => _selectedToWarehouse; set => SetProperty(() => SelectedToWarehouse, ref _selectedToWarehouse, value); }

		#endregion

		/// <summary>
		/// Adds the destination warehouse to the search filter on top of the parameters the base
		/// class applies.
		/// </summary>
		protected override void ApplySearchParams()
		{
			// The base runs first, so the secondary warehouse id below is the last value written
			// to the filter.
			base.ApplySearchParams();
			// With no destination selected this writes null, which clears any id left in the
			// filter by an earlier search.
			Filter.SecondaryWarehouseId = SelectedToWarehouse?.Id;
		}

		protected override async Task<bool> InitColumnPicker()
		{
			// Company settings are awaited before any column is built, so UseSKUForItems is
			// already set when the SKU column is mapped.
			CompanySettingsDto cs = await _companySettingsProvider.Get();
			UseSKUForItems = cs.UseSKUForItems;

			// The order in which items are added here is the order in which the columns are handed
			// to ColumnSelector.Init.
			List<ColumnSelectorItemViewModel> items = new();
			ColumnSelectorItemViewModel item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			// The SKU column is the only one mapped with a third argument, ShowSkuField; every
			// other column passes just its header and true.
			item.Map("SKU", true, ShowSkuField);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("Name", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("Description", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("MP#", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("Department", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("Brand", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("Category", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("Item Class", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			// Stock for the to store, which is the warehouse in SelectedToWarehouse that is passed
			// to the filter as SecondaryWarehouseId.
			item.Map("In Stock (To Store)", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("Safety Stock", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("In Transit", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("Sold Qty", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			// Stock for the from store, listed after the sales column and apart from the to store
			// stock column.
			item.Map("In Stock (From Store)", true);
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("Incoming PO", true);
			items.Add(item);
			
			item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
			item.Map("SLT", true);
			items.Add(item);

			// The "TransferBulkAddItemListPanel" key keeps this column layout apart from the other
			// item lists; the boolean that Init returns is passed back as the result.
			return await ColumnSelector.Init(items, "TransferBulkAddItemListPanel", true);
		}

		protected override Task<bool> InitializeInternal()
		{
			// Set before base.InitializeInternal runs, so base initialization already sees the
			// extended view.
			_extendedView = true;
			DateTime now = DateTime.UtcNow;
			// The range starts exactly 30 days before the current UTC time, keeping the time of
			// day, so a run at 14:00 UTC starts the range at 14:00 UTC thirty days earlier; the
			// end is left null.
			_defaultDateRange = new DateRange(now.AddDays(-30), null);
			// The current range begins equal to the default, so the list first loads with the
			// 30-day window.
			_dateRange = _defaultDateRange;
			// The field is set directly, skipping any DateRange setter, so the change is raised
			// here by hand.
			RaisePropertyChanged(() => DateRange, false);
			// The base initialization runs last, after the view mode and date range are in place.
			return base.InitializeInternal();
		}
	}
}
