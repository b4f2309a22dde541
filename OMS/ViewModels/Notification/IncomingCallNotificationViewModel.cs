using OMS.Models.Shared.Hubs;
using OMS.View.Core.Controls.Notification;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Notification;

/// <summary>
/// ViewModel for incoming call notification
/// Wraps CallHubModel for toast display
/// </summary>
public class IncomingCallNotificationViewModel : NotificationObject<CallHubModel>, INotificationViewModel
{
    /// <summary>
    /// Notification title/header
    /// </summary>
    public string Title => "Incoming Call";
    
    /// <summary>
    /// Matched display name (customer/vendor/user) — null if unknown caller
    /// </summary>
    public string? CallerDisplayName => Model?.Call?.MatchedDisplayName is { } name && !string.IsNullOrWhiteSpace(name) ? name : null;
    
    /// <summary>
    /// Caller's phone number
    /// </summary>
    public string? CallerNumber => Model?.Call?.CallerNumber;
    
    /// <summary>
    /// Whether the caller was resolved to a known entity
    /// </summary>
    public bool HasMatch => !string.IsNullOrWhiteSpace(CallerDisplayName);
    
    /// <summary>
    /// Whether the caller is unknown
    /// </summary>
    public bool IsUnknown => !HasMatch;
    
    /// <summary>
    /// Subtitle: phone number or "Unknown"
    /// </summary>
    public string CallerSubtitle => !string.IsNullOrWhiteSpace(CallerNumber) ? CallerNumber! : "Unknown number";
    
    /// <summary>
    /// Customer open balance (customers only)
    /// </summary>
    public decimal? OpenBalance => Model?.Call?.OpenBalance;
    
    /// <summary>
    /// Number of open tasks (users only)
    /// </summary>
    public int? OpenTasksCount => Model?.Call?.OpenTasksCount;
    
    /// <summary>
    /// Orders in last 90 days (customers only)
    /// </summary>
    public int? OrdersCount90d => Model?.Call?.OrdersCount90d;
    
    /// <summary>
    /// Summary of last order
    /// </summary>
    public string? LastOrderSummary => Model?.Call?.LastOrderSummary;
    
    /// <summary>
    /// Contact email (customers only)
    /// </summary>
    public string? ContactEmail => Model?.Call?.ContactEmail;
    /// <summary>
    /// Each flag depends only on presence, so a zero balance or a count of 0 still shows its stat.
    /// A null value hides it.
    /// </summary>
    public bool HasOpenBalance => OpenBalance.HasValue;
    public bool HasOpenTasks => OpenTasksCount.HasValue;
    public bool HasOrders90d => OrdersCount90d.HasValue;
    public bool HasLastOrder => !string.IsNullOrWhiteSpace(LastOrderSummary);
    public bool HasContactEmail => !string.IsNullOrWhiteSpace(ContactEmail);
    /// <summary>
    /// Contact email is left out of this check, so a card with only an email reports no stats.
    /// </summary>
    public bool HasAnyStats => HasOpenBalance || HasOpenTasks || HasOrders90d || HasLastOrder;
    
    /// <summary>
    /// Timestamp of the call
    /// </summary>
    public DateTime Timestamp => Model?.Call?.StartDate ?? DateTime.Now;
}
