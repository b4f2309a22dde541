/*
 * Fills the dashboard's daily charts and its sales-by-item-dictionary blocks from the dashboard's
 * current filters. LoadDailySalesAndPayments creates four child view models from the dependency
 * container the first time, then copies the filters into each of them on every call. It starts
 * Initialize on a child's first load and RefreshData after that, and awaits all four loads
 * together. LoadSalesByItemDictionariesInfo does the same for up to six grouping blocks, skipping
 * any whose Hide flag is set, and passes their setup to InitSalesByItemDictionariesBlock. Child
 * instances are kept between calls, so every filter is set again on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.Dashboard;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Dashboard.Sales;
using OMS.ViewModels.Reports;

namespace OMS.ViewModels.Dashboard
{
    public partial class DashboardViewModel : BaseViewModel, ICustomerReportViewModel
    {
		/// <summary>
		/// Builds the draft orders, processed orders, sales and payments charts, and starts their
		/// loads without waiting for each one. It awaits them all together at the end.
		/// </summary>
		private async Task LoadDailySalesAndPayments()
		{
			var tasks = new List<Task>();
			// The window is fixed at 30 days back from midnight today, through the last second of
			// today. At 14:20 on day D, dateFrom is D-30 00:00:00 and dateTo is D 23:59:59, which
			// covers 31 calendar dates.
			var today = DateTime.Now.Date;
			var dateFrom = today.AddDays(-30);
			var dateTo = today.AddDays(1).AddSeconds(-1);

			#region Daily Draft Sales Orders

			// The child is resolved only once and then reused. That is why each section below
			// picks Initialize or RefreshData using IsInitialized.
			if (DailyDraftSalesOrdersLast30Days == null)
			{
				DailyDraftSalesOrdersLast30Days = DependencyLocatorBase.DependencyContainer.Resolve<DashboardDailySalesOrdersViewModel>();
			}
			// The draft chart counts orders in these six statuses. The list is set again on every
			// call, so changes here take effect on the next refresh.
			DailyDraftSalesOrdersLast30Days.Statuses =
			[
				SaleOrderStatus.Draft,
				SaleOrderStatus.Quote,
				SaleOrderStatus.BackOrder,
				SaleOrderStatus.Special,
				SaleOrderStatus.Layaway,
				SaleOrderStatus.Hold
			];


			DailyDraftSalesOrdersLast30Days.IncludeProformaInvoices = IncludeProformaInvoices;
			DailyDraftSalesOrdersLast30Days.ExcludeInReviewInvoices = ExcludeInReviewInvoices;

			// Replaces a null DateRange with one built from two nulls, so IsEmpty can be read here
			// and in the later sections without another null check.
			if (DateRange == null)
			{
				DateRange = new OMS.Shared.Common.DateRange.DateRange(null, null);
			}

			// The "Last 30 Days" suffix appears only when no custom range is set. The fixed
			// dateFrom/dateTo and DateRange are both passed either way.
			if (DateRange.IsEmpty)
			{
				DailyDraftSalesOrdersLast30Days.Title = "Daily Draft Sales Orders. Last 30 Days";
			}
			else
			{
				DailyDraftSalesOrdersLast30Days.Title = "Daily Draft Sales Orders";
			}

			DailyDraftSalesOrdersLast30Days.ShowCost = ShowCost;
			// Draft = true sets this instance apart from the processed chart, which is the same
			// type and sets Open = true instead.
			DailyDraftSalesOrdersLast30Days.Draft = true;
			DailyDraftSalesOrdersLast30Days.DateFrom = dateFrom;
			DailyDraftSalesOrdersLast30Days.DateTo = dateTo;
			DailyDraftSalesOrdersLast30Days.DateRange = DateRange;
			// With no warehouse or customer selected, null is passed rather than an id.
			DailyDraftSalesOrdersLast30Days.SelectedFilterWarehousesId = SelectedFilterWarehouse?.Id;
			DailyDraftSalesOrdersLast30Days.ParentCustomerId = SelectedCustomer?.Id;
			DailyDraftSalesOrdersLast30Days.SelectedCustomerIds = CustomerIds;
			// Selected items whose Id is null are dropped. If the selection list itself is null,
			// the child gets null, not an empty list.
			DailyDraftSalesOrdersLast30Days.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
			DailyDraftSalesOrdersLast30Days.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
			DailyDraftSalesOrdersLast30Days.SelectedCustomerTypesIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
			DailyDraftSalesOrdersLast30Days.ViewAll = ViewAll;
			DailyDraftSalesOrdersLast30Days.HideExcludeItems = HideExcludeItems;

			// The task is stored, not awaited, so all four charts load at the same time.
			if (!DailyDraftSalesOrdersLast30Days.IsInitialized)
			{
				var task = DailyDraftSalesOrdersLast30Days.Initialize();
				tasks.Add(task);
			}
			else
			{
				var task = DailyDraftSalesOrdersLast30Days.RefreshData();
				tasks.Add(task);
			}

			#endregion Daily Draft Sales Orders

			#region Daily Processed Sales Orders

			if (DailyProcessedSalesOrdersLast30Days == null)
			{
				DailyProcessedSalesOrdersLast30Days = DependencyLocatorBase.DependencyContainer.Resolve<DashboardDailySalesOrdersViewModel>();
			}
			// The processed chart uses a status set that does not overlap the draft one, so an
			// order is counted by only one of the two charts.
			DailyProcessedSalesOrdersLast30Days.Statuses =
			[
				SaleOrderStatus.Open,
				SaleOrderStatus.Posted,
				SaleOrderStatus.Completed,
				SaleOrderStatus.FutureSales,
				SaleOrderStatus.Ecommerce
			];


			DailyProcessedSalesOrdersLast30Days.IncludeProformaInvoices = IncludeProformaInvoices;
			DailyProcessedSalesOrdersLast30Days.ExcludeInReviewInvoices = ExcludeInReviewInvoices;

			if (DateRange.IsEmpty)
			{
				DailyProcessedSalesOrdersLast30Days.Title = "Daily Processed Sales Orders. Last 30 Days";
			}
			else
			{
				DailyProcessedSalesOrdersLast30Days.Title = "Daily Processed Sales Orders";
			}

			DailyProcessedSalesOrdersLast30Days.ShowCost = ShowCost;
			DailyProcessedSalesOrdersLast30Days.Open = true;
			DailyProcessedSalesOrdersLast30Days.DateFrom = dateFrom;
			DailyProcessedSalesOrdersLast30Days.DateTo = dateTo;
			DailyProcessedSalesOrdersLast30Days.DateRange = DateRange;
			DailyProcessedSalesOrdersLast30Days.SelectedFilterWarehousesId = SelectedFilterWarehouse?.Id;
			DailyProcessedSalesOrdersLast30Days.ParentCustomerId = SelectedCustomer?.Id;
			DailyProcessedSalesOrdersLast30Days.SelectedCustomerIds = CustomerIds;
			DailyProcessedSalesOrdersLast30Days.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
			DailyProcessedSalesOrdersLast30Days.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
			DailyProcessedSalesOrdersLast30Days.SelectedCustomerTypesIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
			DailyProcessedSalesOrdersLast30Days.ViewAll = ViewAll;
			DailyProcessedSalesOrdersLast30Days.HideExcludeItems = HideExcludeItems;

			if (!DailyProcessedSalesOrdersLast30Days.IsInitialized)
			{
				var task = DailyProcessedSalesOrdersLast30Days.Initialize();
				tasks.Add(task);
			}
			else
			{
				var task = DailyProcessedSalesOrdersLast30Days.RefreshData();
				tasks.Add(task);
			}

			#endregion Daily Processed Sales Orders

			#region Daily Sales

			// The daily sales chart gets no Statuses and no Draft/Open flag. Apart from that, it
			// gets the same filters as the order charts.
			if (DailySalesLast30Days == null)
			{
				DailySalesLast30Days = DependencyLocatorBase.DependencyContainer.Resolve<DashboardDailySalesViewModel>();
			}

			if (DateRange.IsEmpty)
			{
				DailySalesLast30Days.Title = "Daily Sales. Last 30 Days";
			}
			else
			{
				DailySalesLast30Days.Title = "Daily Sales";
			}

			DailySalesLast30Days.ShowCost = ShowCost;
			DailySalesLast30Days.ExcludeInReviewInvoices = ExcludeInReviewInvoices;
			DailySalesLast30Days.IncludeProformaInvoices = IncludeProformaInvoices;
			DailySalesLast30Days.DateFrom = dateFrom;
			DailySalesLast30Days.DateTo = dateTo;
			DailySalesLast30Days.DateRange = DateRange;
			DailySalesLast30Days.SelectedFilterWarehousesId = SelectedFilterWarehouse?.Id;
			DailySalesLast30Days.ParentCustomerId = SelectedCustomer?.Id;
			DailySalesLast30Days.SelectedCustomerIds = CustomerIds;
			DailySalesLast30Days.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
			DailySalesLast30Days.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
			DailySalesLast30Days.SelectedCustomerTypesIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
			DailySalesLast30Days.ViewAll = ViewAll;
			DailySalesLast30Days.HideExcludeItems = HideExcludeItems;

			if (!DailySalesLast30Days.IsInitialized)
			{
				var task = DailySalesLast30Days.Initialize();
				tasks.Add(task);
			}
			else
			{
				var task = DailySalesLast30Days.RefreshData();
				tasks.Add(task);
			}

			#endregion Daily Sales

			#region Daily Payments Last 30

			// The payments chart gets a smaller filter set. ShowCost, the invoice inclusion flags,
			// AltSalesRepIds and HideExcludeItems are not copied to it.
			if (DailyPaymentsLast30Days == null)
			{
				DailyPaymentsLast30Days = DependencyLocatorBase.DependencyContainer.Resolve<DashboardDailyPaymentsViewModel>();
			}
			if (DateRange.IsEmpty)
			{
				DailyPaymentsLast30Days.Title = "Daily Payments. Last 30 Days";
			}
			else
			{
				DailyPaymentsLast30Days.Title = "Daily Payments";
			}

			DailyPaymentsLast30Days.DateFrom = dateFrom;
			DailyPaymentsLast30Days.DateTo = dateTo;
			DailyPaymentsLast30Days.DateRange = DateRange;
			DailyPaymentsLast30Days.SelectedFilterWarehousesId = SelectedFilterWarehouse?.Id;
			DailyPaymentsLast30Days.ParentCustomerId = SelectedCustomer?.Id;
			DailyPaymentsLast30Days.SelectedCustomerIds = CustomerIds;
			DailyPaymentsLast30Days.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
			DailyPaymentsLast30Days.SelectedCustomerTypesIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
			DailyPaymentsLast30Days.ViewAll = ViewAll;
			if (!DailyPaymentsLast30Days.IsInitialized)
			{
				var task = DailyPaymentsLast30Days.Initialize();
				tasks.Add(task);
			}
			else
			{
				var task = DailyPaymentsLast30Days.RefreshData();
				tasks.Add(task);
			}

			#endregion Daily Payments Last 30

			// Waits for every started load. If any load fails, the exception is raised only after
			// all of them have finished.
			await Task.WhenAll(tasks);
		}

		/// <summary>
		/// Loads the sales breakdowns by item class, department, brand, category, color and size
		/// over a span set by ReportDateHelper. The blocks load at the same time.
		/// </summary>
		private async Task LoadSalesByItemDictionariesInfo()
		{
			var today = DateTime.Now.Date;
			var tomorrow = today.AddDays(1);
			// dateTo is the last second of today, taken as one second before tomorrow's midnight.
			var dateTo = tomorrow.AddSeconds(-1);
			// The LastYear span is measured from tomorrow's midnight, matching the exclusive end
			// that dateTo sits one second before.
			var dateFrom = ReportDateHelper.GetDateFrom(DashboardDateType.LastYear, tomorrow);
			var tasks = new List<Task>();

			// A hidden block is neither created nor reloaded. An instance that already exists
			// keeps the data from its last load.
			if (!HideItemClasses)
			{
				if (SalesByItemClassBlock == null)
				{
					SalesByItemClassBlock = DependencyLocatorBase.DependencyContainer.Resolve<DashboardSalesByItemDictionariesViewModel>();
				}
				// All six blocks share one view model type. The GroupByReports value passed here
				// picks which dictionary the sales are grouped by.
				var task = InitSalesByItemDictionariesBlock(SalesByItemClassBlock, dateFrom, dateTo, GroupByReports.ItemClass);
				tasks.Add(task);
			}

			if (!HideDepartments)
			{
				if (SalesByDepartmentsBlock == null)
				{
					SalesByDepartmentsBlock = DependencyLocatorBase.DependencyContainer.Resolve<DashboardSalesByItemDictionariesViewModel>();
				}
				var task = InitSalesByItemDictionariesBlock(SalesByDepartmentsBlock, dateFrom, dateTo, GroupByReports.Department);
				tasks.Add(task);
			}

			if (!HideBrands)
			{
				if (SalesByBrandsBlock == null)
				{
					SalesByBrandsBlock = DependencyLocatorBase.DependencyContainer.Resolve<DashboardSalesByItemDictionariesViewModel>();
				}
				var task = InitSalesByItemDictionariesBlock(SalesByBrandsBlock, dateFrom, dateTo, GroupByReports.Brand);
				tasks.Add(task);
			}

			if (!HideCategories)
			{
				if (SalesByCategoriesBlock == null)
				{
					SalesByCategoriesBlock = DependencyLocatorBase.DependencyContainer.Resolve<DashboardSalesByItemDictionariesViewModel>();
				}
				var task = InitSalesByItemDictionariesBlock(SalesByCategoriesBlock, dateFrom, dateTo, GroupByReports.Category);
				tasks.Add(task);
			}

			if (!HideColors)
			{
				if (SalesByColorBlock == null)
				{
					SalesByColorBlock = DependencyLocatorBase.DependencyContainer.Resolve<DashboardSalesByItemDictionariesViewModel>();
				}

				// Color and Size are the only blocks given a DictionaryName. It is set before
				// InitSalesByItemDictionariesBlock starts, so that load sees the current name.
				SalesByColorBlock.DictionaryName = ColorDictionaryName;

				var task = InitSalesByItemDictionariesBlock(SalesByColorBlock, dateFrom, dateTo, GroupByReports.Color);
				tasks.Add(task);
			}

			if (!HideSizes)
			{
				if (SalesBySizeBlock == null)
				{
					SalesBySizeBlock = DependencyLocatorBase.DependencyContainer.Resolve<DashboardSalesByItemDictionariesViewModel>();
				}

				SalesBySizeBlock.DictionaryName = SizeDictionaryName;

				var task = InitSalesByItemDictionariesBlock(SalesBySizeBlock, dateFrom, dateTo, GroupByReports.Size);
				tasks.Add(task);
			}

			// Waits for every block that was not hidden. If no block is enabled, the list is empty
			// and this completes at once.
			await Task.WhenAll(tasks);
		}
	}
}
