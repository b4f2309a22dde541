/*
 * Describes the sales order list filter behind a dashboard entry: a tab, status and inventory
 * status lists, and a hold-only flag. Every constructor funnels into the four-argument one.
 * ViewParams turns the filter into a name-to-value dictionary of view parameters.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.Dashboard.BlockModels;

public class DashboardSalesOrderParamsInfo
{
    /// <summary>
    /// The single-argument call binds to the params overload with no statuses, so the defaults are
    /// the Open tab, empty status and inventory status lists, and HoldOnly set to false.
    /// </summary>
    public DashboardSalesOrderParamsInfo() : this(SaleOrderListTab.Open)
    {
    }

    /// <summary>
    /// Starts with empty status and inventory status lists, so only the tab and the hold flag shape
    /// ViewParams.
    /// </summary>
    public DashboardSalesOrderParamsInfo(SaleOrderListTab tab, bool holdOnly) : this(tab, new List<SaleOrderStatus>(), new List<SaleOrderInventoryStatus>(), holdOnly)
    {
    }

    /// <summary>
    /// Wraps the one status in a new list; the inventory status list is stored as given.
    /// </summary>
    public DashboardSalesOrderParamsInfo(SaleOrderListTab type, SaleOrderStatus status, IList<SaleOrderInventoryStatus> inventoryStatuses, bool holdOnly = false)
        :this(type, new List<SaleOrderStatus> { status }, inventoryStatuses, holdOnly)
    {
    }

    /// <summary>
    /// Copies the params array into a new list, so later changes to the array do not affect
    /// Statuses.
    /// </summary>
    public DashboardSalesOrderParamsInfo(SaleOrderListTab type, params SaleOrderStatus[] statuses)
        : this(type, new List<SaleOrderStatus>(statuses), new List<SaleOrderInventoryStatus>(), false)
    {
    }

    /// <summary>
    /// Stores both lists by reference without copying, so later changes a caller makes to them show
    /// up in ViewParams.
    /// </summary>
    public DashboardSalesOrderParamsInfo(SaleOrderListTab type, IList<SaleOrderStatus> statuses, IList<SaleOrderInventoryStatus> inventoryStatuses, bool holdOnly = false)
    {
        Type = type;
        Statuses = statuses;
        InventoryStatuses = inventoryStatuses;
        HoldOnly = holdOnly;
    }

    public SaleOrderListTab Type { get; set; }
    public IList<SaleOrderStatus> Statuses { get; set; }
    public IList<SaleOrderInventoryStatus> InventoryStatuses { get; set; }
    public bool HoldOnly { get; set; }

    /// <summary>
    /// Builds a new dictionary on each call. The status lists are inserted as the same list
    /// objects, not copies.
    /// </summary>
    public IDictionary<string, object> ViewParams()
    {
        var paramsDict = new Dictionary<string, object>();
        // Hold-only wins: the result is just SelectedTab and ShowHoldOnly set to true, and any
        // statuses are ignored.
        if (HoldOnly)
        {
            paramsDict.Add("SelectedTab", Type);
            paramsDict.Add("ShowHoldOnly", true);
            return paramsDict;
        }
        paramsDict.Add("SelectedTab", Type);
        // Statuses and InventoryStatuses must be non-null here, because Any throws on null. Empty
        // lists are simply left out. For example, the Open tab with one status gives SelectedTab
        // and SelectedStatuses only.
        if (Statuses.Any())
        {
            paramsDict.Add("SelectedStatuses", Statuses);
        }

        if (InventoryStatuses.Any())
        {
            paramsDict.Add("SelectedInventoryStatuses", InventoryStatuses);
        }

        return paramsDict;
    }
}
