using System;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Messaging
{
    /// <summary>
    /// State of the matching order in a linked system, as last reported.
    /// </summary>
    public class RelatedOrderStateDto
    {
        public MultiStructureRelatedOrderState State { get; set; }
        public DateTime? StateChangedAt { get; set; }
        
        /// <summary>
        /// Core state reason. RelatedSystem may visually decorate or unlock
        /// a blocked document, but this field remains the lifecycle truth.
        /// </summary>
        public string Reason { get; set; }
        public string RelatedSystemName { get; set; }
        public long? RelatedOrderId { get; set; }
        public BusinessObjectType RelatedOrderType { get; set; }
        
        /// <summary>
        /// Blocked and InProgress prevent dependent automation.
        /// Success and Failure list handlers use this to release the dependent flow.
        /// </summary>
        public bool BlocksProcessing => State == MultiStructureRelatedOrderState.InProgress ||
                                        State == MultiStructureRelatedOrderState.Blocked;
    }
}
