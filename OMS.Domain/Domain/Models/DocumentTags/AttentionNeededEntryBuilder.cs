using System;
using System.Collections.Generic;
using System.Linq;

using OMS.Shared.Common.Enums;


namespace OMS.Domain.Models.DocumentTags
{
    /// <summary>
    /// Builds the flat "attention needed" list for the Attention Needed popup from server-side
    /// data. Combines the doc-level reason (Bill has a ReasonForAttention dictionary entry) with
    /// every line that's tagged with a reason. Used by ItemReceiptsContainer's
    /// BulkOpenAttentionNeededDialog so the popup shows reasons on every bill in the selection at
    /// once, not just the one the user clicked on.
    /// </summary>
    public static class AttentionNeededEntryBuilder
    {
        /// <summary>
        /// Flatten the doc-level + line-level reason data into a list of popup-ready entries.
        /// Doc-level entry first (so it appears at the top of the list), then per-line entries in
        /// the caller-supplied order — caller is responsible for any sorting they want.
        /// </summary>
        public static List<AttentionNeededEntryModel> Build(
            bool hasWholeDocumentAttention,
            long? documentId,
            string reasonName,
            string reasonDescription,
            DateTime? createdDate,
            string userName,
            IEnumerable<IAttentionLineItemSource> lineItems,
            BusinessObjectType documentType,
            BusinessObjectType lineType)
        {
            // Line inputs collected before passing to the explicit-input overload.
            var inputs = new List<AttentionNeededLineInput>();
            // Counts every source line, skipped ones included, so numbers match the document.
            // Example: lines 1 and 3 flagged give entries numbered 1 and 3, not 1 and 2.
            int lineNumber = 0;
            // A null line list behaves as an empty one and yields only the document entry, if any.
            foreach (var source in lineItems ?? Enumerable.Empty<IAttentionLineItemSource>())
            {
                lineNumber++;
                // Only lines with attention produce entries.
                if (!source.HasAttention)
                {
                    continue;
                }
                // A line without an entity id is dropped, since the entry needs an id for its
                // actions.
                if (!source.LineEntityId.HasValue)
                {
                    continue;
                }
                inputs.Add(new AttentionNeededLineInput
                {
                    BillItemId = source.LineEntityId.Value,
                    ReasonName = source.AttentionReasonName,
                    ReasonDescription = source.AttentionReasonDescription,
                    LineNumber = lineNumber,
                    ItemName = source.AttentionItemName
                });
            }

            // Line items never carry origin user or route data, so those parameters keep their
            // null defaults.
            return Build(
                hasWholeDocumentAttention,
                documentId,
                reasonName,
                reasonDescription,
                createdDate,
                userName,
                inputs,
                documentType,
                lineType);
        }

        /// <summary>
        /// Convenience overload for sources that aggregate lines from heterogeneous source entities
        /// (e.g. the Receipt list page's doc list endpoint, which pulls reasons from both the
        /// Receipt's own line items and any linked SaleOrder Shipment lines). Caller pre-builds the
        /// line inputs and passes the lineType that should be reported on the resulting entries
        /// — no IAttentionLineItemSource dependency.
        /// </summary>
        public static List<AttentionNeededEntryModel> Build(
            bool hasWholeDocumentAttention,
            long? documentId,
            string reasonName,
            string reasonDescription,
            DateTime? createdDate,
            string userName,
            IEnumerable<AttentionNeededLineInput> lineInputs,
            BusinessObjectType documentType,
            BusinessObjectType lineType,
            string originUserName = null,
            string shippingRouteNumber = null,
            long? shippingRouteId = null)
        {
            // Document entry goes first so it heads the list; lines follow in input order.
            var result = new List<AttentionNeededEntryModel>();

            // Whole-document entry needs both the flag and a document id; either missing drops it.
            if (hasWholeDocumentAttention && documentId.HasValue)
            {
                // Falls back to originUserName only when userName is null or empty.
                result.Add(new AttentionNeededEntryModel
                {
                    IsWholeBill = true,
                    ReasonText = reasonName,
                    Description = reasonDescription,
                    Date = createdDate,
                    UserName = string.IsNullOrEmpty(userName) ? originUserName : userName,
                    RouteSourceLabel = shippingRouteNumber != null ? $"Source: Routes app (Route {shippingRouteNumber})" : null,
                    RouteId = shippingRouteId,
                    RouteNumber = shippingRouteNumber,
                    EntityId = documentId.Value,
                    EntityType = documentType,
                });
            }

            // Unlike the other overload, a null lineInputs here throws instead of being treated as
            // empty.
            foreach (var input in lineInputs)
            {
                // Line entries carry no date, user or route data; those stay null.
                result.Add(new AttentionNeededEntryModel
                {
                    IsWholeBill = false,
                    ReasonText = input.ReasonName,
                    Description = input.ReasonDescription,
                    LineNumber = input.LineNumber,
                    ItemName = input.ItemName,
                    EntityId = input.BillItemId,
                    EntityType = lineType
                });
            }

            // The list may be empty when nothing needs attention.
            return result;
        }
    }

    /// <summary>
    /// Single row of the Attention Needed popup. Both whole-bill and per-line entries share this
    /// shape; <see cref="IsWholeBill"/> flips the renderer between "WholeBillTile" and
    /// "Ln {n} — {itemName}". For whole-bill entries the optional <see cref="RouteId"/> /
    /// <see cref="RouteNumber"/> / <see cref="RouteSourceLabel"/> fields identify routes whose
    /// shipping imports agree with each other but disagree with this bill (empty when no routes
    /// conflict).
    /// </summary>
    public class AttentionNeededEntryModel
    {
        /// <summary>
        /// Tells whole-document rows from per-line rows when rendering.
        /// </summary>
        public bool IsWholeBill { get; set; }

        public string ReasonText { get; set; }

        public string Description { get; set; }

        /// <summary>Line number for per-line entries; null/0 for whole-bill entries.</summary>
        public int? LineNumber { get; set; }

        public string ItemName { get; set; }

        public DateTime? Date { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Set only when a route number was given, with that number embedded.
        /// </summary>
        public string RouteSourceLabel { get; set; }
        public long? RouteId { get; set; }
        public string RouteNumber { get; set; }

        /// <summary>
        /// Generic id of the entity (Bill, or BillItem for line rows) — lets the renderer wire
        /// per-row actions like the Clear button. Caller can leave 0 if no actions are needed.
        /// </summary>
        public long EntityId { get; set; }

        /// <summary>Distinguishes Bill vs BillItem so action handlers know which endpoint to call.</summary>
        public BusinessObjectType EntityType { get; set; }

        /// <summary>
        /// Whether the entry was raised for the whole document or for one of its lines.
        /// </summary>
        public UpsertSource UpsertSource { get; set; }

        /// <summary>
        /// Notes of the line the entry belongs to; null for whole-document entries.
        /// </summary>
        public string MaterialIssueAttentionNeededItemNotes { get; set; }
    }

    /// <summary>
    /// Flat input row for the explicit-input overload of
    /// <see cref="AttentionNeededEntryBuilder.Build(bool, long?, string, string, System.DateTime?, string, System.Collections.Generic.IEnumerable{AttentionNeededLineInput}, OMS.Shared.Common.Enums.BusinessObjectType, OMS.Shared.Common.Enums.BusinessObjectType, string, string, long?)"/>.
    /// Used by container list endpoints that have already collected per-line attention info from
    /// one or more source entities and just need the builder to flatten them.
    /// </summary>
    public readonly struct AttentionNeededLineInput
    {
        /// <summary>
        /// Entity id of the line; reported with lineType, which need not be a bill item.
        /// </summary>
        public long BillItemId { get; init; }
        public string ReasonName { get; init; }
        public string ReasonDescription { get; init; }
        /// <summary>
        /// Nullable: pre-built inputs may leave the line number unset.
        /// </summary>
        public int? LineNumber { get; init; }
        public string ItemName { get; init; }

        // The first three are other names of the members above.
        public long? ItemLineId { get => BillItemId; init => BillItemId = value ?? 0; }
        public string AttentionNeededReasonName { get => ReasonName; init => ReasonName = value; }
        public string AttentionNeededReasonDescription { get => ReasonDescription; init => ReasonDescription = value; }
        /// <summary>
        /// Ids of the items on the line.
        /// </summary>
        public List<long> Items { get; init; }
        public long? AttentionNeededReasonId { get; init; }
        public DateTime? AttentionNeededCreatedDate { get; init; }
        public string AttentionNeededUserName { get; init; }

        // Other names of the members above.
        public long? Id { get => BillItemId; init => BillItemId = value ?? 0; }
        public string Name { get => ItemName; init => ItemName = value; }
        public DateTime? CreatedDate { get => AttentionNeededCreatedDate; init => AttentionNeededCreatedDate = value; }
        public string UserName { get => AttentionNeededUserName; init => AttentionNeededUserName = value; }

        // The first four are other names of the members above.
        public long? LineId { get => BillItemId; init => BillItemId = value ?? 0; }
        public string ItemLabel { get => ItemName; init => ItemName = value; }
        public string Reason { get => ReasonName; init => ReasonName = value; }
        public string Description { get => ReasonDescription; init => ReasonDescription = value; }
        /// <summary>
        /// Business object type of the line, as its int value.
        /// </summary>
        public int? LineBusinessObjectType { get; init; }
    }
}
