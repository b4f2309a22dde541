using System;
using System.Collections.Generic;

using OMS.Domain.Models.Bill;
using OMS.Shared.Common.Enums;


namespace OMS.Domain.Models.DocumentTags
{
    /// <summary>
    /// Input for the assign document tag dialog: entity type, ids and preselected tag and route
    /// values.
    /// </summary>
    public class AssignDocumentTagDialogInputModel
    {
        public BusinessObjectType EntityType { get; set; }

        /// <summary>
        /// Ids of every entity the tag applies to; single-order details are given separately.
        /// </summary>
        public IList<long> EntityIds { get; set; }

        /// <summary>
        /// Set only when assigning for a single order; used so the dialog can
        /// label the order on an envelope scan instead of generating a number.
        /// </summary>
        public string SingleEntityNumber { get; set; }

        /// <summary>
        /// When set, the dialog opens with this tag already selected — used by
        /// barcode-scan flows (bill "Assign Tag" from a Track Tag-eligible tag)
        /// so the user confirms rather than re-picks the tag they just scanned.
        /// </summary>
        public long? PreselectedTagId { get; set; }

        /// <summary>
        /// Route Pickup stage preselected whenever <see cref="PreselectedTagId"/> is the
        /// Schedule Route System Tag (280) — drives whether the assignment also raises the
        /// order's <c>RequestedPickupDate</c>: <see cref="RoutePickupStage.ForScheduling"/>
        /// = the "Schedule Route" (Driver) button → <c>WithDriver</c>, so the dispatching
        /// filter picks it up; anything else leaves the date untouched (e.g. the ShipOrder
        /// container's "Route" predispatch button). Ignored for every other tag.
        /// </summary>
        public RoutePickupStage PreselectedRoutePickupStage { get; set; }

        /// <summary>
        /// The order's existing <c>RequestedPickupDate</c>, if any — lets the ShipOrder
        /// container "Route" predispatch flow ask "this order is already scheduled for
        /// &lt;date&gt;, sure you want to overwrite it?" and pre-fill the picker with it for
        /// editing. Leave null for orders that aren't scheduled yet.
        /// </summary>
        public DateTime? ExistingRequestedPickupDate { get; set; }
    }

    /// <summary>
    /// What the dialog returns: assign or remove, the chosen tag and label, task options and pickup
    /// date change.
    /// </summary>
    public class AssignDocumentTagDialogResult
    {
        /// <summary>
        /// Tells whether to assign or remove; the other fields are read according to this value.
        /// </summary>
        public AssignTagKind Kind { get; set; }

        /// <summary>
        /// Set when <see cref="Kind"/> is <see cref="AssignTagKind.AssignTag"/>; the chosen tag (may be a newly-created one).
        /// Null when Kind is <see cref="AssignTagKind.RemoveTag"/>.
        /// </summary>
        public OMS.Models.Shared.Dictionaries.DocumentTag.DocumentTagDto Tag { get; set; }

        /// <summary>
        /// Id of the chosen envelope Label (provisional Bill number) — write to the Bill's <c>Label</c> field;
        /// null when none was chosen/typed. Managed inline from the dialog; the textbox only carries
        /// <see cref="LabelName"/>/<see cref="LabelColor"/> for the confirm prompt + chip rendering.
        /// </summary>
        public long? LabelId { get; set; }

        /// <summary>
        /// Typed Label name captured in the textbox (resolved/created server-side on confirm). For the
        /// remove-tag flow it's still sent back so the caller's confirm prompt can show "this will also
        /// remove the label X" when the bill has one.
        /// </summary>
        public string LabelName { get; set; }

        /// <summary>
        /// Indexed-position color hex for <see cref="LabelName"/> when carried back for the confirm prompt
        /// (the chosen-position dots). Null when no label was chosen.
        /// </summary>
        public string LabelColor { get; set; }

        /// <summary>
        /// True when the dialog's Task toggle is on — caller should pass <see cref="Task"/>'s values
        /// through to the existing task service after a successful tag-assign.
        /// </summary>
        public bool CreateTask { get; set; }

        /// <summary>
        /// Task values, used only when CreateTask is true.
        /// </summary>
        public OMS.Models.Shared.DocumentTag.AssignDocumentTagTaskModel Task { get; set; }

        /// <summary>
        /// For the remove-tag flow: when true, the caller should also mark any existing tasks linked to
        /// this bill (<c>BillId</c> or <c>ReceiptId</c>) on this same entity as Completed. The dialog
        /// flips it from the remove-confirm prompt's "Mark tasks complete" toggle. Ignored for the assign
        /// flow (that one creates a task carried via <see cref="Task"/>).
        /// </summary>
        public bool CompleteLinkedTasks { get; set; }

        /// <summary>
        /// True when the assigned tag has <c>TrackTag</c> on and the user changed the pickup date in
        /// the inline picker. Caller should send this together with EntityIds to the backfill endpoint
        /// so they stay in sync. Always false when the tag doesn't track tags.
        /// </summary>
        public bool RequestedPickupDateChanged { get; set; }

        /// <summary>
        /// The new pickup date to backfill onto the entity. Null when the picker was intentionally
        /// cleared — also distinct from "not changed" together with <see cref="RequestedPickupDateChanged"/>.
        /// </summary>
        public System.DateTime? RequestedPickupDate { get; set; }

        /// <summary>
        /// The colour of what was applied, the chosen tag's colour, or the label's when the
        /// dialog chose a label only.
        /// </summary>
        public string TagColor => Tag?.Color ?? LabelColor;

        /// <summary>
        /// The dialog was confirmed with a tag.
        /// </summary>
        public bool Succeeded => Tag != null;
    }
}
