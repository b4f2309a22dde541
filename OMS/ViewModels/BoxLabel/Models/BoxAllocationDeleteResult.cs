/*
 * Reports what a box delete attempt did. IsApplied and RequiresConfirmation are both derived from
 * Outcome, so at most one of them is true. IsLastBoxRefusal and DiscardedQty are set separately by
 * the producer.
 */
using OMS.ViewModels.BoxLabel.Enums;

namespace OMS.ViewModels.BoxLabel.Models
{
    public class BoxAllocationDeleteResult
    {
        public BoxAllocationDeleteOutcome Outcome { get; set; }

        public bool IsApplied => Outcome == BoxAllocationDeleteOutcome.Applied;

        public bool RequiresConfirmation => Outcome == BoxAllocationDeleteOutcome.ConfirmationRequired;

        public bool IsLastBoxRefusal { get; set; }

        public decimal DiscardedQty { get; set; }
    }
}
