/*
 * Result of a bulk default-quantity change. IsApplied is simply the negation of RequiresDecision,
 * so a call with no resolved targets still counts as applied, and a null ItemsRequiringDecision
 * counts as needing no decision.
 */
using System.Collections.Generic;

namespace OMS.ViewModels.BoxLabel.Models
{
    public class BoxLabelBulkDefaultQtyResult
    {
        public BoxLabelBulkDefaultQtyResult()
        {
            AppliedItems = new List<BoxLabelItemSession>();
            ItemsRequiringDecision = new List<BoxLabelItemSession>();
        }

        public IList<BoxLabelItemSession> AppliedItems { get; set; }

        public IList<BoxLabelItemSession> ItemsRequiringDecision { get; set; }

        public bool RequiresDecision => ItemsRequiringDecision?.Count > 0;

        public bool IsApplied => !RequiresDecision;
    }
}
