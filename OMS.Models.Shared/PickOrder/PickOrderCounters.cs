/*
 * Holds integer tallies per status, type and verification stage, plus two name/count lists for
 * breakdowns; it is a plain container that is filled elsewhere. Every integer counter starts at
 * zero, and both lists start empty, so a new instance already reads as all-zero totals.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.PickOrder
{
    public class PickOrderCounters
    {
        /// <summary>
        /// The two lists are created here so that callers can add entries right away, and so that a
        /// serialized fresh instance shows empty arrays rather than nulls.
        /// </summary>
        public PickOrderCounters()
        {
            ShippingZoneCounters = new List<NameCountDto>();
            AwaitingPOVendorCounters = new List<NameCountDto>();
        }

        public int ReadyToPickCount { get; set; }
        public int PickedCount { get; set; }
        public int InProcessCount { get; set; }
        public int AwaitingVerificationCount { get; set; }
        public int ClosedCount { get; set; }
        public int CasesCount { get; set; }
        public int LooseCount { get; set; }
        public int AttentionNeededCount { get; set; }

        public IList<NameCountDto> ShippingZoneCounters { get; set; }
        public IList<NameCountDto> AwaitingPOVendorCounters { get; set; }

        public int NewPickOrdersCount { get; set; }
        public int SplitPickOrdersCount { get; set; }
        public int BackorderedShipOrdersCount { get; set; }

        public int PendingVerificationCount { get; set; }
        public int InCheckingCount { get; set; }
        public int CheckerVerifiedCount { get; set; }
        public int PickedVerifiedCount { get; set; }
        public int PickedNotVerifiedCount { get; set; }
    }
}
