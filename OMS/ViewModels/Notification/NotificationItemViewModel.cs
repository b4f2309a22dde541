using OMS.Models.Shared.Notification;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notification;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.View.Core.Controls.Notification;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Notification;

/// <summary>
/// ViewModel for notification item — wraps UserNotificationDto for UI binding.
/// For structured notifications: delegates workflow property access to Model.WorkflowData.
/// For legacy notifications: uses flat Model properties directly.
/// </summary>
public partial class NotificationItemViewModel : NotificationObject<UserNotificationDto>, INotificationViewModel
{
    #region Shared Properties (delegate to Model)
    
    /// <summary>
    /// Each setter writes straight through to the wrapped model via SetProperty, so the view model
    /// holds no copy of its own. The model is therefore assumed non-null here, unlike the
    /// null-conditional access in the call view model.
    /// </summary>
    public long? Id
    {
        get => Model.Id;
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }
    
    public string? Message
    {
        get => Model.Message;
        set => SetProperty(() => Message, () => Model.Message, Model, value);
    }
    
    public UserNotificationType Type
    {
        get => Model.Type;
        set => SetProperty(() => Type, () => Model.Type, Model, value);
    }
    
    public UserNotificationCategory Category
    {
        get => Model.Category;
        set => SetProperty(() => Category, () => Model.Category, Model, value);
    }
    
    public BusinessObjectType? ReferenceType
    {
        get => Model.ReferenceType;
        set => SetProperty(() => ReferenceType, () => Model.ReferenceType, Model, value);
    }
    
    public long? ReferenceId
    {
        get => Model.ReferenceId;
        set => SetProperty(() => ReferenceId, () => Model.ReferenceId, Model, value);
    }
    
    public string? ReferenceName
    {
        get => Model.ReferenceName;
        set => SetProperty(() => ReferenceName, () => Model.ReferenceName, Model, value);
    }
    
    public bool IsRead
    {
        get => Model.IsRead;
        set => SetProperty(() => IsRead, () => Model.IsRead, Model, value);
    }
    
    public DateTime CreateDate
    {
        get => Model.CreateDate;
        set => SetProperty(() => CreateDate, () => Model.CreateDate, Model, value);
    }
    
    #endregion
    
    #region Structured Notification Properties (via Model.WorkflowData)
    
    /// <summary>
    /// Whether this is a structured notification with individual fields
    /// </summary>
    public bool IsStructuredNotification => Model.WorkflowData != null;
    
    /// <summary>
    /// Notification title (e.g., "Pick Order") — null for legacy notifications
    /// </summary>
    public string? Title => Model.WorkflowData?.Title;
    
    /// <summary>
    /// Notification subtitle (e.g., "assigned to") — null for legacy notifications
    /// </summary>
    public string? Subtitle => Model.WorkflowData?.Subtitle;
    
    /// <summary>
    /// Person name shown after subtitle — null for legacy notifications
    /// </summary>
    public string? SubtitleUserName => Model.WorkflowData?.SubtitleUserName;
    
    /// <summary>
    /// Action text after user name (e.g., " to you") — computed from Subtitle by removing SubtitleUserName prefix
    /// </summary>
    public string? SubtitleAction => GetSubtitleAction();
    
    /// <summary>
    /// Pick Order ID — null for legacy notifications
    /// </summary>
    public long? PickOrderId => Model.WorkflowData?.PickOrderId;
    
    /// <summary>
    /// Pick order number (e.g., "PO-0042") — null for legacy notifications
    /// </summary>
    public string? PickOrderNumber => Model.WorkflowData?.PickOrderNumber;
    
    /// <summary>
    /// Customer name for the pick order — null for legacy notifications
    /// </summary>
    public string? CustomerName => Model.WorkflowData?.CustomerName;
    
    /// <summary>
    /// First ship order number from pick order items — null for legacy notifications
    /// </summary>
    public string? ShipOrderNumber => Model.WorkflowData?.ShipOrderNumber;
    
    /// <summary>
    /// First ship order ID from pick order items — null for legacy notifications
    /// </summary>
    public long? FirstShipOrderId => Model.WorkflowData?.FirstShipOrderId;
    
    /// <summary>
    /// Zone name for the pick order — null for legacy notifications
    /// </summary>
    public string? ZoneName => Model.WorkflowData?.ZoneName;
    
    /// <summary>
    /// Pallet count (distinct order handling units) — null for legacy notifications
    /// </summary>
    public decimal? Pallets => Model.WorkflowData?.Pallets;
    
    /// <summary>
    /// Total line count — null for legacy notifications
    /// </summary>
    public int? TotalLines => Model.WorkflowData?.TotalLines;
    
    /// <summary>
    /// Picked line count — null for legacy notifications
    /// </summary>
    public int? PickedLines => Model.WorkflowData?.PickedLines;
    
    /// <summary>
    /// Checked line count — null for legacy notifications
    /// </summary>
    public int? CheckedLines => Model.WorkflowData?.CheckedLines;
    
    /// <summary>
    /// Total quantity across all lines — null for legacy notifications
    /// </summary>
    public decimal? TotalQty => Model.WorkflowData?.TotalQty;
    
    /// <summary>
    /// Picked quantity across all lines — null for legacy notifications
    /// </summary>
    public decimal? PickedQty => Model.WorkflowData?.PickedQty;
    
    /// <summary>
    /// Timestamp of the notification event — null for legacy notifications
    /// </summary>
    public DateTime? Timestamp => Model.WorkflowData?.Timestamp;
    
    /// <summary>
    /// Follow-up pick order number (e.g., "PO-0089") — null if no follow-up exists
    /// </summary>
    public string? FollowUpPickOrderNumber => Model.WorkflowData?.FollowUpPickOrderNumber;
    
    /// <summary>
    /// Whether this notification has a follow-up pick order
    /// </summary>
    public bool HasFollowUp => !string.IsNullOrEmpty(Model.WorkflowData?.FollowUpPickOrderNumber);
    
    /// <summary>
    /// Whether this notification has a zone
    /// </summary>
    public bool HasZone => !string.IsNullOrEmpty(Model.WorkflowData?.ZoneName);

    public bool HasPallets => Pallets > 0;
    
    /// <summary>
    /// Whether this notification has a popup color set
    /// </summary>
    public bool HasPopupColor => !string.IsNullOrEmpty(Model.WorkflowData?.PopupColor);

    /// <summary>
    /// Popup color for structured notifications — null for legacy notifications
    /// </summary>
    public string? PopupColor => Model.WorkflowData?.PopupColor;
    
    #endregion
    
    #region Call Notification Properties
    
    /// <summary>
    /// Whether this is a call-related notification
    /// </summary>
    public bool IsCallNotification => Model.CallData != null;
    
    /// <summary>
    /// Whether this notification has workflow data (alias for IsStructuredNotification)
    /// </summary>
    public bool IsWorkflowNotification => Model.WorkflowData != null;

    /// <summary>
    /// Whether this is a user task notification (any task category)
    /// </summary>
    public bool IsUserTask => Category is UserNotificationCategory.UserNote
                                        or UserNotificationCategory.UserEmail
                                        or UserNotificationCategory.UserCall
                                        or UserNotificationCategory.UserSms
                                        or UserNotificationCategory.UserVoicemail
                                        or UserNotificationCategory.UserPhysicalMail
                                        or UserNotificationCategory.UserExpectedCall;

    /// <summary>
    /// Whether this is a tag assignment notification
    /// </summary>
    public bool IsTagNotification => Model.TagData != null;

    /// <summary>
    /// Tag title — null for non-tag notifications
    /// </summary>
    public string? TagTitle => Model.TagData?.Title;

    /// <summary>Tag name — null for non-tag notifications</summary>
    public string? TagName => Model.TagData?.TagName;

    /// <summary>Tag color hex (e.g., "#dc3545") — null for non-tag notifications</summary>
    public string? TagColor => Model.TagData?.TagColor;

    /// <summary>Whether tag has a valid color</summary>
    public bool HasTagColor => !string.IsNullOrWhiteSpace(TagColor);

    /// <summary>Document type name derived from ReferenceType enum (e.g., "CustomerReturn", "PickOrder") — null for non-tag</summary>
    public string? TagDocumentTypeName => Model.ReferenceType?.GetEnumName();

    /// <summary>Document number — null for non-tag</summary>
    public string? TagDocumentNumber => Model.TagData?.DocumentNumber;

    /// <summary>Whether a document number is available</summary>
    public bool HasTagDocumentNumber => !string.IsNullOrWhiteSpace(TagDocumentNumber);

    /// <summary>Party name (customer/supplier/vendor) — null for non-tag</summary>
    public string? TagPartyName => Model.TagData?.PartyName;

    /// <summary>Party label (e.g., "Customer", "Supplier", "Vendor") — null for non-tag</summary>
    public string? TagPartyLabel => Model.TagData?.PartyLabel;

    /// <summary>Whether a party name is available</summary>
    public bool HasTagPartyName => !string.IsNullOrWhiteSpace(TagPartyName);

    /// <summary>Whether the tag is tied to an opening document (ReferenceType + ReferenceId set)</summary>
    public bool CanOpenTagDocument => Model.ReferenceType != null && Model.ReferenceId != null;

    /// <summary>Type of the tagged document — the notification's reference type</summary>
    public BusinessObjectType? TagDocumentType => Model.ReferenceType;

    /// <summary>Id of the tagged document — the notification's reference id</summary>
    public long? TagReferenceId => Model.ReferenceId;

    /// <summary>Name of the user who created the tag — null for non-tag</summary>
    public string? TagAssignedByName => Model.TagData?.AssignedByName;
    /// <summary>
    /// Whitespace-only names count as absent, so the "assigned by" line is hidden rather than
    /// rendered blank.
    /// </summary>
    public bool HasTagAssignedByName => !string.IsNullOrWhiteSpace(TagAssignedByName);

    /// <summary>Route ID the document is on — null if not routed</summary>
    public long? TagRouteId => Model.TagData?.RouteId;

    /// <summary>Route number for display suffix — null if not routed</summary>
    public string? TagRouteNumber => Model.TagData?.RouteNumber;

    /// <summary>Whether the document has an active route (RouteId and route number set)</summary>
    public bool HasTagRoute => TagRouteId != null && !string.IsNullOrWhiteSpace(TagRouteNumber);

    /// <summary>Task ID linked to this tag — null if not a task</summary>
    public long? TagTaskId => Model.TagData?.TaskId;

    /// <summary>Task title — null if not a task</summary>
    public string? TagTaskTitle => Model.TagData?.TaskTitle;

    /// <summary>Task assigned user name — null if not a task</summary>
    public string? TagTaskAssigneeName => Model.TagData?.TaskAssigneeName;
    /// <summary>
    /// Whitespace-only assignee names count as missing, so the assignee line hides just as it does
    /// for a null name.
    /// </summary>
    public bool HasTagTaskAssignee => !string.IsNullOrWhiteSpace(TagTaskAssigneeName);

    /// <summary>Task due date (UTC) — null if not a task</summary>
    public DateTime? TagTaskDueDate => Model.TagData?.TaskDueDate;
    /// <summary>
    /// Only presence is checked. A past due date still shows, and the value stays in UTC as
    /// received.
    /// </summary>
    public bool HasTagTaskDueDate => TagTaskDueDate != null;

    /// <summary>Whether this tag notification has a linked task</summary>
    public bool HasTagTask => TagTaskId != null;

    /// <summary>
    /// True when this notification has NO structured sub-object — shown as legacy card
    /// </summary>
    public bool IsLegacy => Model.WorkflowData == null
                         && Model.UserTaskData == null
                         && Model.CallData == null
                         && Model.TagData == null
                         && !IsUserTask;
    
    #region UserTask Properties (delegate to Model.UserTaskData)

    /// <summary>
    /// The properties below all read null when UserTaskData is absent, which includes user-task
    /// categories that arrive without task data.
    /// </summary>
    public string? UserTaskTitle => Model.UserTaskData?.Title;

    public string? UserTaskNoteText => Model.UserTaskData?.NoteText;

    /// <summary>
    /// Whitespace-only note text is treated as missing, so no empty note block is shown.
    /// </summary>
    public bool HasUserTaskNoteText => !string.IsNullOrWhiteSpace(UserTaskNoteText);

    public string? UserTaskPopupColor => Model.UserTaskData?.PopupColor;

    public string? UserTaskIconKey => Model.UserTaskData?.IconKey;
    
    /// <summary>
    /// The row list is rebuilt on every read, so each binding or Count check gets a fresh list.
    /// Reading HasUserTaskCardFields therefore builds it a second time.
    /// </summary>
    public IList<UserTaskCardFieldRow> UserTaskCardFieldRows => BuildUserTaskCardFieldRows();

    /// <summary>
    /// This is false when UserTaskData is null or when every field is switched off or blank.
    /// </summary>
    public bool HasUserTaskCardFields => UserTaskCardFieldRows.Count > 0;

    /// <summary>
    /// ReferenceName doubles as the task name here. A whitespace-only name is treated as absent.
    /// </summary>
    public bool HasTaskName => !string.IsNullOrWhiteSpace(ReferenceName);

    /// <summary>
    /// The field is created fresh on every read. It is null exactly when HasTaskName is false.
    /// </summary>
    public UserTaskCardField? TaskNameField => HasTaskName
        ? new UserTaskCardField("Task Name", ReferenceName)
        : null;

    #endregion
    
    #region CallData Properties

    /// <summary>Title — CustomerName / VendorName / UserName / Unknown</summary>
    public string? CallTitle => Model.CallData?.Title;

    /// <summary>Matched display name (customer/vendor/user), null if unknown</summary>
    public string? CallMatchedDisplayName => Model.CallData?.MatchedDisplayName;

    /// <summary>Caller phone number</summary>
    public string? CallNumber => Model.CallData?.CallerNumber;

    /// <summary>Whether the caller was matched to a known entity</summary>
    public bool HasMatch => !string.IsNullOrWhiteSpace(CallMatchedDisplayName);

    /// <summary>Whether the caller is unknown</summary>
    public bool IsUnknownCaller => !HasMatch;

    /// <summary>Subtitle — phone number or Unknown</summary>
    public string CallSubtitle => !string.IsNullOrWhiteSpace(CallNumber) ? CallNumber : "Unknown number";

    /// <summary>Call duration</summary>
    public string? CallDuration => Model.CallData?.Duration;

    /// <summary>Whether a duration is available</summary>
    public bool HasDuration => !string.IsNullOrWhiteSpace(CallDuration);

    /// <summary>Customer open balance (customers only)</summary>
    public decimal? OpenBalance => Model.CallData?.OpenBalance;

    /// <summary>Number of open tasks (users only)</summary>
    public int? OpenTasksCount => Model.CallData?.OpenTasksCount;

    /// <summary>Number of orders in last 90 days (customers only)</summary>
    public int? OrdersCount90d => Model.CallData?.OrdersCount90d;

    /// <summary>Summary of last order (e.g. "SO-00042 · $123.45")</summary>
    public string? LastOrderSummary => Model.CallData?.LastOrderSummary;

    /// <summary>Contact email (customers only)</summary>
    public string? ContactEmail => Model.CallData?.ContactEmail;

    /// <summary>Whether open balance is available (customers only)</summary>
    public bool HasOpenBalance => OpenBalance != null;

    /// <summary>Whether open task count is available (users only)</summary>
    public bool HasOpenTasks => OpenTasksCount != null;

    /// <summary>Whether order count is available (customers only)</summary>
    public bool HasOrders90d => OrdersCount90d != null;

    /// <summary>Whether last order summary is available (customers only)</summary>
    public bool HasLastOrder => !string.IsNullOrWhiteSpace(LastOrderSummary);

    /// <summary>Whether contact email is available (customers only)</summary>
    public bool HasContactEmail => !string.IsNullOrWhiteSpace(ContactEmail);

    /// <summary>Whether any quick stat is available (balance, tasks, orders, or last order)</summary>
    public bool HasAnyCallStats => HasOpenBalance || HasOpenTasks || HasOrders90d || HasLastOrder;
    
    /// <summary>Timestamp</summary>
    public DateTime? CallTimestamp => Model.CallData?.Timestamp;
    
    #endregion

    #region Visibility Helpers
    
    /// <summary>Whether PC number block should be visible</summary>
    public bool IsPcNumberVisible => (Model.WorkflowData?.ShowPcNumber ?? true) 
                                     && !string.IsNullOrEmpty(PickOrderNumber);
    
    /// <summary>Whether customer name block should be visible</summary>
    public bool IsCustomerNameVisible => (Model.WorkflowData?.ShowCustomerName ?? true) 
                                         && !string.IsNullOrEmpty(CustomerName);
    
    /// <summary>Whether ship order number block should be visible</summary>
    public bool IsShipOrderNumberVisible => (Model.WorkflowData?.ShowShipOrderNumber ?? true) 
                                            && !string.IsNullOrEmpty(ShipOrderNumber);
    
    /// <summary>Whether zone block should be visible</summary>
    public bool IsZoneVisible => (Model.WorkflowData?.ShowZone ?? true) && HasZone;
    
    /// <summary>Whether pallets block should be visible</summary>
    public bool IsPalletsVisible => (Model.WorkflowData?.ShowPallets ?? true) && HasPallets;
    
    /// <summary>Whether lines block should be visible</summary>
    public bool IsLinesVisible => (Model.WorkflowData?.ShowLines ?? true) && TotalLines != null;
    
    /// <summary>Whether qty block should be visible</summary>
    public bool IsQtyVisible => (Model.WorkflowData?.ShowQty ?? true) && TotalQty != null;
    
    /// <summary>Whether follow-up block should be visible</summary>
    public bool IsFollowUpVisible => (Model.WorkflowData?.ShowFollowUp ?? true) && HasFollowUp;
    
    /// <summary>
    /// Number of lines where item was not found in warehouse.
    /// </summary>
    public int? NotFoundLineCount => Model.WorkflowData?.NotFoundLineCount;

    /// <summary>
    /// Number of lines where item was found but picked qty &lt; required qty.
    /// </summary>
    public int? ShortPickedLineCount => Model.WorkflowData?.ShortPickedLineCount;

    /// <summary>
    /// Whether a purchase order request was auto-created for missing or short-picked items.
    /// </summary>
    public bool PoRequestCreated => Model.WorkflowData?.PoRequestCreated ?? false;

    /// <summary>
    /// Number of lines that were fully picked (total - not found - short picked).
    /// </summary>
    public int FullyPickedLineCount => (TotalLines ?? 0) - (NotFoundLineCount ?? 0) - (ShortPickedLineCount ?? 0);

    /// <summary>
    /// Whether there are lines with items not found in warehouse.
    /// </summary>
    public bool HasNotFoundLines => NotFoundLineCount > 0;

    /// <summary>
    /// Whether there are lines with short picked quantities.
    /// </summary>
    public bool HasShortPickedLines => ShortPickedLineCount > 0;

    /// <summary>
    /// Whether fulfillment summary (live progress) should be visible.
    /// Only for user notifications that originated from pick order events.
    /// Visible when workflow data exists, flag allows it, and fulfillment &lt; 100%.
    /// </summary>
    public bool IsFulfillmentSummaryVisible => 
        PickOrderWorkflowSettingsHelper.SupportsFulfillmentSummary(this.Category) &&
        (Model.WorkflowData?.ShowFulfillmentSummary ?? true) && 
        PickedQty != null && TotalQty != null && PickedQty.Value < TotalQty.Value;
    #endregion
    #endregion
    
    /// <summary>
    /// The order of the Add calls sets the card layout, because the row builder pairs fields two
    /// per row in this order. Each field appears only when its Show flag is set and its value is
    /// not blank.
    /// </summary>
    private IList<UserTaskCardField> BuildUserTaskCardFields()
    {
        // An empty list, not null, lets callers use Count and pair rows without checks.
        var fields = new List<UserTaskCardField>();
        var data = Model.UserTaskData;
        if (data == null) return fields; // legacy — no rows

        // Both the show flag and a non-blank value are required, so switching the flag on alone
        // never produces an empty "Document" cell.
        if (data.ShowDocumentNumber && !string.IsNullOrWhiteSpace(data.DocumentNumber))
            fields.Add(new UserTaskCardField("Document", data.DocumentNumber));

        // Fallback order is CustomerOrVendorName, then CustomerName, then VendorName. Each step
        // skips blank values, but VendorName is taken as is, even if it is blank or null.
        var customerOrVendor = !string.IsNullOrWhiteSpace(data.CustomerOrVendorName)
            ? data.CustomerOrVendorName
            : (!string.IsNullOrWhiteSpace(data.CustomerName)
                ? data.CustomerName
                : data.VendorName);

        // The blank check here also catches the case where all three name sources were empty.
        if (data.ShowCustomerOrVendor && !string.IsNullOrWhiteSpace(customerOrVendor))
            fields.Add(new UserTaskCardField("Customer/Vendor", customerOrVendor));

        // The assignee is omitted when the name is blank, even if ShowAssignee is set.
        if (data.ShowAssignee && !string.IsNullOrWhiteSpace(data.AssigneeName))
            fields.Add(new UserTaskCardField("Assigned to", data.AssigneeName));
        
        // Due Date — format: "MMM dd, yyyy, h:mm tt"
        if (data.ShowDueDate && data.DueDate.HasValue)
            fields.Add(new UserTaskCardField("Due",
                data.DueDate.Value.ToString("MMM dd, yyyy, h:mm tt")));

        // StatusDisplay is shown as given, with no mapping from a status code.
        if (data.ShowStatus && !string.IsNullOrWhiteSpace(data.StatusDisplay))
            fields.Add(new UserTaskCardField("Status", data.StatusDisplay));

        return fields;
    }

    /// <summary>
    /// Fields are paired left and right in order. For example, 5 fields give 3 rows: (0,1), (2,3)
    /// and (4, null). So only the last row can have a null Right.
    /// </summary>
    private IList<UserTaskCardFieldRow> BuildUserTaskCardFieldRows()
    {
        // Field visibility is decided once per call, so every row reflects the same snapshot of
        // UserTaskData.
        var all = BuildUserTaskCardFields();
        var rows = new List<UserTaskCardFieldRow>();
        // Stepping by 2 with a bounds check on i + 1 handles odd counts. Zero fields give zero
        // rows.
        for (var i = 0; i < all.Count; i += 2)
        {
            // Left is never null. Right is null only for the trailing odd field.
            rows.Add(new UserTaskCardFieldRow
            {
                Left  = all[i],
                Right = i + 1 < all.Count ? all[i + 1] : null
            });
        }
        // A new list is returned each time, so nothing is shared between calls.
        return rows;
    }
    
    /// <summary>
    /// Extracts the action part of the subtitle after the user name.
    /// When the subtitle starts with the user name, returns the remainder; otherwise returns the subtitle unchanged.
    /// </summary>
    private string? GetSubtitleAction()
    {
        // Both values are read from one WorkflowData access path, so legacy notifications yield a
        // null subtitle.
        var subtitle = Model.WorkflowData?.Subtitle;
        var subtitleUserName = Model.WorkflowData?.SubtitleUserName;
        
        // With no user name to strip, the whole subtitle (possibly null or empty) is returned
        // unchanged.
        if (string.IsNullOrEmpty(subtitle) || string.IsNullOrEmpty(subtitleUserName))
            return subtitle;
        
        // The Subtitle starts with SubtitleUserName
        // We need to return the part AFTER the user name
        if (subtitle.StartsWith(subtitleUserName))
            return subtitle.Substring(subtitleUserName.Length);
        
        // If the subtitle does not start with the user name, the full text is kept, so no text is
        // ever lost. The prefix check uses the current culture, so a case or culture mismatch
        // falls through to this branch.
        return subtitle;
    }
}
