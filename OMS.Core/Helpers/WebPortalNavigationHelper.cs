/*
 * Each method adds fixed path segments and query strings to the configured base URL and then
 * either returns the string or passes it to the shell to open. The base URL is read from appConfig
 * on every call, so a changed setting takes effect at once. Nothing is cached between calls, and
 * the methods can be called in any order. NavigateToSaleOrderPublicPage builds its URL through
 * GetSaleOrderPublicPage.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.Workspaces;
using OMS.Utils;

namespace OMS.Core.Helpers;

/// <summary>
/// Opens pages of the web portal in the default browser; most URLs assume BaseWebPortalUrl ends
/// with a slash.
/// </summary>
public class WebPortalNavigationHelper(IAppConfig appConfig)
{
    /// <summary>
    /// These segments are joined with slashes, so an item page becomes base + "items/" + segment +
    /// "/" + id.
    /// </summary>
    private const string ItemsPart = "items";
    private const string InventoryPart = "inventory";
    private const string NonInventoryPart = "non-inventory";
    private const string ServicePart = "service";
    private const string AssemblyPart = "assembly";

    public string GetBaseWebPortalUrl()
    {
        return appConfig.BaseWebPortalUrl;
    }

    public void NavigateToItemPage(ItemType itemType, long? id)
    {
        // For example, a Service with id 42 gives the base followed by "items/service/42".
        var url = appConfig.BaseWebPortalUrl + ItemsPart;

        // Unlisted item types open nothing.
        switch (itemType)
        {
            case ItemType.InventoryItem:
                url += $"/{InventoryPart}/";
                break;
            case ItemType.NonInventoryItem:
                url += $"/{NonInventoryPart}/";
                break;
            case ItemType.Service:
                url += $"/{ServicePart}/";
                break;
            case ItemType.AssemblyItem:
                url += $"/{AssemblyPart}/";
                break;
            default:
                return;
        }

        // Without an id the URL ends at the item type list, e.g. "items/service/".
        if (id.HasValue)
        {
            url += id.Value;
        }

        // UseShellExecute must be true here, because in .NET Core a false value makes
        // Process.Start treat the URL as an executable path, which fails.
        Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
    }

    public void NavigateToWebPortal()
    {
        // Unlike OpenUserTaskInWeb, nothing checks for an empty base URL before starting the
        // process.
        Process.Start(new ProcessStartInfo { FileName = appConfig.BaseWebPortalUrl, UseShellExecute = true });
    }

    public void NavigateToUserTask(long taskId)
    {
        Process.Start(new ProcessStartInfo
            { FileName = $"{appConfig.BaseWebPortalUrl}user-tasks?taskId={taskId}", UseShellExecute = true });
    }

    public void OpenUrl(string url)
    {
        // The URL is used exactly as given, so callers must pass an absolute URL.
        Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
    }

    public void OpenUserTaskInWeb(long taskId)
    {
        var baseUrl = appConfig.BaseWebPortalUrl;

        // Unlike NavigateToUserTask, this does nothing when no base URL is configured.
        if (string.IsNullOrWhiteSpace(baseUrl)) return;

        OpenUrl($"{baseUrl}user-tasks?taskId={taskId}");
    }

    public void OpenConnectRoute(IList<long> shipOrderIds)
    {
        // The ids are joined with commas and not escaped; an empty list leaves the parameter with
        // an empty value.
        var url = appConfig.BaseWebPortalUrl + "customer/shipping-routes/-1?presetShipOrderIds=";
        var shipOrders = string.Join(",", shipOrderIds.Select(x => x.ToString()));
        Process.Start(new ProcessStartInfo { FileName = url + shipOrders, UseShellExecute = true });
    }

    public void OpenConnectRoute(IList<IdTypeModel> documents)
    {
        // Format: "Document1Type:Document1Id,Document2Type:Document2Id"
        var docs = string.Join(",", documents.Select(x => $"{(int)x.BusinessObjectType}:{x.Id}"));
        // Each document's type is written as its integer value, so type 3 with id 10 becomes
        // "3:10".
        Process.Start(new ProcessStartInfo { FileName = appConfig.BaseWebPortalUrl + "customer/shipping-routes/-1?presetDocuments=" + docs, UseShellExecute = true });
    }

    public void OpenBulkPurchasing(IList<long> shipOrderIds)
    {
        // The ship order ids use the same comma-joined form as OpenConnectRoute.
        var url = appConfig.BaseWebPortalUrl + "vendor/bulk-so-purchasing?presetShipOrderIds=";
        var shipOrders = string.Join(",", shipOrderIds.Select(x => x.ToString()));
        Process.Start(new ProcessStartInfo { FileName = url + shipOrders, UseShellExecute = true });
    }

    public void OpenRoute(long routeId)
    {
        Process.Start(new ProcessStartInfo
        {
            FileName = appConfig.BaseWebPortalUrl + $"customer/shipping-routes/{routeId}", UseShellExecute = true
        });
    }

    public void NavigateToListingPage(long? channelId, string sku)
    {
        // A null channelId gives an empty listingId value. The sku is escaped, so characters such
        // as & or spaces cannot break the query.
        Process.Start(new ProcessStartInfo
        {
            FileName = appConfig.BaseWebPortalUrl + $"commerce/listings?listingId={channelId}&sku={Uri.EscapeDataString(sku ?? string.Empty)}",
            UseShellExecute = true
        });
    }

    /// <summary>
    /// Returns true only when a browser was started, which needs both a project id and a workspace
    /// id.
    /// </summary>
    public bool NavigateToProject(long? workspaceId, long? projectId, string projectName = null)
    {
        // Without a project id, no browser is started and the method returns false.
        if (!projectId.HasValue) return false;

        if (workspaceId.HasValue)
        {
            var url = appConfig.BaseWebPortalUrl;
            url += $"workspace/{workspaceId.Value}/project/{projectId.Value}";

            if (!string.IsNullOrEmpty(projectName))
            {
                // The name is escaped so spaces or reserved characters stay within the query
                // value.
                url += "?name=" + Uri.EscapeDataString(projectName);
            }

            Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
            return true;
        }

        return false;
    }

    public string GetSaleOrderPublicPage(Guid uniqueId)
    {
        // Guid.ToString() uses the default hyphenated, lowercase 36-character form.
        return appConfig.BaseWebPortalUrl + "customer-sale-order/" + uniqueId.ToString();
    }

    public void NavigateToSaleOrderPublicPage(Guid uniqueId)
    {
        // Building the URL through GetSaleOrderPublicPage keeps the returned link and the opened
        // link identical.
        Process.Start(new ProcessStartInfo { FileName = GetSaleOrderPublicPage(uniqueId), UseShellExecute = true });
    }
}
