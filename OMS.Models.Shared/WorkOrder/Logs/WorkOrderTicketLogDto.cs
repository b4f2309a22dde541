/*
 * Describes one log entry of a work order ticket: quantity, start and end time, user, type, case,
 * lot and pallet details, and nested child logs. Pallet ids arrive as a comma-separated string
 * that is hidden from JSON. SlicePalletIds turns that string into the serialized PalletIds array.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.WorkOrder;

namespace OMS.Models.Shared.WorkOrder.Logs
{
    public class WorkOrderTicketLogDto : NameDto
    {
        public long? WorkOrderTicketId { get; set; }

        public decimal? Qty { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public string UserName { get; set; }

        public WorkOrderTicketLogType Type { get; set; }

        public decimal? PrintQty { get; set; }

        public string CaseNumber { get; set; }

        public string Case { get; set; }

        public string LotNumber { get; set; }

        public string PalletNumber { get; set; }

        public bool PalletManuallyClosed { get; set; }

        [JsonIgnore]
        public string PalletIdsStr { get; set; }

        public long[] PalletIds { get; set; }

        /// <summary>
        /// The logs recorded under this one (for example the quantity logs of a completion).
        /// </summary>
        public IList<WorkOrderTicketLogDto> Logs { get; set; }

        /// <summary>
        /// Call this after PalletIdsStr is filled. A null or empty string returns early and leaves
        /// PalletIds unchanged.
        /// </summary>
        public void SlicePalletIds()
        {
            if (string.IsNullOrEmpty(PalletIdsStr))
            {
                return;
            }

            var parts = PalletIdsStr.Split(',', StringSplitOptions.RemoveEmptyEntries);
            var ids = new List<long>();

            foreach (var part in parts)
            {
                // Parts that do not parse as a long are dropped, and the split has already removed
                // empty parts. For example, "12,,x,7" gives [12, 7].
                if (long.TryParse(part, out var outInt))
                {
                    ids.Add(outInt);
                }
            }

            // Replaces any earlier PalletIds. If no part parses, the result is an empty array, not
            // null.
            PalletIds = ids.ToArray();
        }
    }
}
