/*
 * Each method copies the dashboard's current filter selections (warehouse, customer, customer
 * types, sales reps, alternate sales reps, date range) into the shared ViewParams dictionary and
 * then asks _navigationExplorer to show the target screen. All entries are written before that
 * navigation call. OpenSalesByCustomerReport also works out a date window from the attribute on
 * the block's range type and packs it into a CustomerSalesRepSummaryFilter. The sale order methods
 * differ only in how they set the tab, status and hold entries.
 */
using OMS.Models.Shared.Dashboard;
using OMS.Models.Shared.Dashboard.BlockModels;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Navigation;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.Dashboard;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Reports;
using SimpleInjector;
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.ViewModels.Dashboard;

public partial class DashboardViewModel : BaseViewModel, ICustomerReportViewModel
{
    /// <summary>
    /// Returns without navigating when the range type has no
    /// DashboardDateRangeDependenceValueAttribute. When previousDate is true, the margin-shifted
    /// window is used instead of the current one.
    /// </summary>
    public void OpenSalesByCustomerReport(DashboardBlockParamsModel model, bool previousDate)
    {
        var attribute = AttributeHelper.GetAttributes<DashboardDateRangeDependenceValueAttribute>(model.DateRangeType);
        if (attribute == null) return;
        
        
        // Dates start from today at midnight. For example, 10 Mar gives dateTo = 11 Mar 00:00 and
        // realToDate = 10 Mar 23:59:59. Weekly ranges skip the end-of-month check on dateTo.
        var now = DateTime.Now.Date;
        var dateTo = now.AddDays(1);
        var realToDate = dateTo.AddSeconds(-1);
        dateTo = model.DateRangeType != DashboardDateRangeType.Weekly ?
            ReportDateHelper.CheckLastDayOfTheMonth(dateTo, realToDate) : dateTo;
        var dateFrom = ReportDateHelper.GetDateFrom(attribute.MainType, dateTo);
        
        // For to-date ranges this counts whole days from dateFrom to realToDate; otherwise it is
        // 0. For example, dateFrom 1 Mar and realToDate 10 Mar 23:59:59 gives 9, because the
        // leftover 23:59:59 is dropped by Days.
        var filterNumber = attribute.ToDate ? (realToDate - dateFrom).Days : 0;
        
        var dateFromWithMargin = ReportDateHelper.GetDateWithMargin(attribute.MarginType, dateFrom, true);
        // In the to-date case, the end is today's last second shifted by the same margin.
        // Otherwise the end is one second before the period AddPeriod computes from the shifted
        // start, with filterNumber 0 on that branch.
        DateTime dateToWithMargin;
        if (attribute.ToDate)
            dateToWithMargin = ReportDateHelper.GetDateWithMargin(attribute.MarginType, realToDate, true);
        else
        {
            var nextPeriodStart = ReportDateHelper.AddPeriod(dateFromWithMargin, attribute.MainType, filterNumber);
            dateToWithMargin = nextPeriodStart.AddSeconds(-1);
        }

        // Selections whose Id is null are dropped, and a null selection list stays null through
        // the ?. operator. ExcludeProforma is the inverse of the block's IncludeProformaInvoices
        // flag.
        var filter = new CustomerSalesRepSummaryFilter
        {
            DateFrom = !previousDate ? dateFrom : dateFromWithMargin,
            DateTo = !previousDate ? realToDate : dateToWithMargin,
            ExcludeInReview = model.ExcludeInReviewInvoices,
            ExcludeProforma = !model.IncludeProformaInvoices,
            SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
            AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
            CustomerIds = CustomerIds,
            CustomerTypesIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
            HideExcludeItems = HideExcludeItems,
            ShowCost = ShowCost,
        };
    
        filter.SetWarehouse(SelectedFilterWarehouse?.Id);
        // Here CustomerId holds the customer's Id, while the sale order methods below store the
        // SelectedCustomer object under the same key.
        ViewParams["CustomerId"] = SelectedCustomer?.Id;
        ViewParams["InputFilterParams"] = filter;
        _navigationExplorer.ShowSalesByCustomerSummary();
    }
    
    /// <summary>
    /// The statuses list is passed through unchanged. Inventory statuses are stored under the
    /// plural key only when a list is supplied.
    /// </summary>
    public void OpenSaleOrderList(SaleOrderListTab tab, IList<SaleOrderStatus> statuses, IList<SaleOrderInventoryStatus> inventoryStatuses = null)
    {
        ViewParams["SelectedTab"] = tab;
        var selStatuses = statuses;
        ViewParams["SelectedStatuses"] = selStatuses;
        if (inventoryStatuses != null)
            ViewParams["SelectedInventoryStatuses"] = inventoryStatuses;
        
        ViewParams["OrderDateRange"] = DateRange;
        
        if (SelectedFilterWarehouse != null)
            ViewParams["Warehouse"] = SelectedFilterWarehouse;
        if (SelectedCustomer != null)
            ViewParams["CustomerId"] = SelectedCustomer;
        // Customer type and sales rep id lists are written only when at least one item is
        // selected. Items with a null Id are skipped.
        if (SelectedCustomerTypes?.Count > 0)
            ViewParams["CustomerTypeIds"] = SelectedCustomerTypes
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value).ToList();
        if (SelectedSalesReps?.Count > 0)
            ViewParams["SalesRepIds"] = SelectedSalesReps
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value).ToList();
        if (SelectedAltSalesReps?.Count > 0)
            ViewParams["AltSalesRepIds"] = SelectedAltSalesReps
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value).ToList();
        ViewParams["OpenedFromDashboard"] = true;
        _navigationExplorer.ShowSaleOrders();
    }
    
    /// <summary>
    /// Pairs from the filter are copied first, so the dashboard selections written afterwards
    /// replace any of the same keys. OrderDateRange and OpenedFromDashboard are always overwritten.
    /// </summary>
    public void OpenSaleOrderListBase(DashboardSalesOrderParamsInfo filter)
    {
        foreach (var (key, value) in filter.ViewParams())
        {
            ViewParams[key] = value;
        }
        if (SelectedFilterWarehouse != null)
            ViewParams["Warehouse"] = SelectedFilterWarehouse;
        if (SelectedCustomerTypes?.Count > 0)
            ViewParams["CustomerTypeIds"] = SelectedCustomerTypes
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value).ToList();
        if (SelectedSalesReps?.Count > 0)
            ViewParams["SalesRepIds"] = SelectedSalesReps
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value).ToList();
        if (SelectedAltSalesReps?.Count > 0)
            ViewParams["AltSalesRepIds"] = SelectedAltSalesReps
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value).ToList();
        if (SelectedCustomer != null)
            ViewParams["CustomerId"] = SelectedCustomer;
        ViewParams["OrderDateRange"] = DateRange;
        ViewParams["OpenedFromDashboard"] = true;
        _navigationExplorer.ShowSaleOrders();
    }
    
    /// <summary>
    /// For BackOrder the status list becomes [BackOrder, Confirmed]; any other status gives a
    /// one-item list. The inventory status goes under the singular key SelectedInventoryStatus,
    /// unlike the plural key used by the list overload.
    /// </summary>
    public void OpenSaleOrderList(SaleOrderListTab tab, SaleOrderStatus status, SaleOrderInventoryStatus? inventoryStatus = null)
    {
        ViewParams["SelectedTab"] = tab;
        var statuses = new List<SaleOrderStatus>
        {
            status
        };
        if (status == SaleOrderStatus.BackOrder)
            statuses.Add(SaleOrderStatus.Confirmed);
        ViewParams["SelectedStatuses"] = statuses;
        if (inventoryStatus.HasValue)
            ViewParams["SelectedInventoryStatus"] = inventoryStatus;

        if (SelectedFilterWarehouse != null)
            ViewParams["Warehouse"] = SelectedFilterWarehouse;
        if (SelectedCustomerTypes?.Count > 0)
            ViewParams["CustomerTypeIds"] = SelectedCustomerTypes
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value).ToList();
        if (SelectedSalesReps?.Count > 0)
            ViewParams["SalesRepIds"] = SelectedSalesReps
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value).ToList();
        if (SelectedAltSalesReps?.Count > 0)
            ViewParams["AltSalesRepIds"] = SelectedAltSalesReps
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value).ToList();
        if (SelectedCustomer != null)
            ViewParams["CustomerId"] = SelectedCustomer;
        ViewParams["OrderDateRange"] = DateRange;
        ViewParams["OpenedFromDashboard"] = true;
        _navigationExplorer.ShowSaleOrders();
    }

    /// <summary>
    /// Sets ShowHoldOnly instead of a tab or status list, then applies the same dashboard
    /// selections as the other sale order methods.
    /// </summary>
    public void OpenHolToShipSaleOrderList()
    {
        ViewParams["ShowHoldOnly"] = true;
        if (SelectedFilterWarehouse != null)
            ViewParams["Warehouse"] = SelectedFilterWarehouse;
        if (SelectedCustomerTypes?.Count > 0)
            ViewParams["CustomerTypeIds"] = SelectedCustomerTypes
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value).ToList();
        if (SelectedSalesReps?.Count > 0)
            ViewParams["SalesRepIds"] = SelectedSalesReps
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value).ToList();
        if (SelectedAltSalesReps?.Count > 0)
            ViewParams["AltSalesRepIds"] = SelectedAltSalesReps
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value).ToList();
        if (SelectedCustomer != null)
            ViewParams["CustomerId"] = SelectedCustomer;
        ViewParams["OrderDateRange"] = DateRange;
        ViewParams["OpenedFromDashboard"] = true;
        _navigationExplorer.ShowSaleOrders();
    }
}
