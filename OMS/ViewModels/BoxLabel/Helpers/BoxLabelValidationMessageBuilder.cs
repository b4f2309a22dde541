/*
 * Turns box label item state and allocation or range failure reasons into localized status text
 * for the grid and the print action. Each builder returns an empty string when there is nothing to
 * report. The row and compact builders check total quantity and box count before they look at the
 * allocation outcome.
 */
using OMS.Resources;
using OMS.Shared.Common.Enums.ContainerAllocation;
using OMS.ViewModels.BoxLabel.Models;

namespace OMS.ViewModels.BoxLabel.Helpers
{
    using Dictionary = OMS.Resources.Dictionary;
    public static class BoxLabelValidationMessageBuilder
    {
        /// <summary>
        /// Checks run in order: null item, then total quantity, then box count, then the allocation
        /// reason. A row with both values at zero shows only the total quantity message.
        /// </summary>
        public static string BuildRowStatus(BoxLabelItemSession item)
        {
            if (item == null)
                return string.Empty;

            // Using GetValueOrDefault inside a negated comparison treats null, zero and negative
            // values alike.
            if (!(item.TotalQty.GetValueOrDefault() > 0))
                return Dictionary.v_boxLabelTotalQtyMustBePositive;

            if (!(item.NumberOfBoxes.GetValueOrDefault() > 0))
                return Dictionary.v_boxLabelNumberOfBoxesMustBePositive;

            return BuildAllocationStatus(item.AllocationFailureReason, item.RemainingQty, item.OverallocatedQty);
        }

        /// <summary>
        /// This short form has no empty case. A null or incomplete item reads as not allocated, and
        /// so does any reason without its own short text.
        /// </summary>
        public static string BuildCompactStatus(BoxLabelItemSession item)
        {
            if (item == null || item.TotalQty.GetValueOrDefault() <= 0 || item.NumberOfBoxes.GetValueOrDefault() <= 0)
                return Dictionary.v_boxLabelCompactNotAllocated;

            // For a valid allocation, the text shows the allocated quantity against the total, for
            // example 10 of 12 through the format string.
            return item.AllocationFailureReason switch
            {
                ContainerAllocationValidationFailureReason.None =>
                    string.Format(Dictionary.v_boxLabelCompactAllocatedOfTotal, item.AllocatedQty, item.TotalQty),
                ContainerAllocationValidationFailureReason.Underallocated =>
                    string.Format(Dictionary.v_boxLabelCompactRemaining, item.RemainingQty),
                ContainerAllocationValidationFailureReason.Overallocated =>
                    string.Format(Dictionary.v_boxLabelCompactOverBy, item.OverallocatedQty),
                _ => Dictionary.v_boxLabelCompactNotAllocated
            };
        }

        /// <summary>
        /// The remaining and overallocated quantities are used only by their own reasons. Unknown
        /// reasons produce no message.
        /// </summary>
        public static string BuildAllocationStatus(
            ContainerAllocationValidationFailureReason reason,
            decimal remainingQty,
            decimal overallocatedQty)
        {
            return reason switch
            {
                ContainerAllocationValidationFailureReason.None => string.Empty,
                ContainerAllocationValidationFailureReason.InvalidTotalQty => Dictionary.v_boxLabelTotalQtyMustBePositive,
                ContainerAllocationValidationFailureReason.MissingRows => Dictionary.v_boxLabelNumberOfBoxesMustBePositive,
                ContainerAllocationValidationFailureReason.ContainerCountMismatch => Dictionary.v_boxLabelAllocationRowCountMismatch,
                ContainerAllocationValidationFailureReason.NonPositiveContainerQty => Dictionary.v_boxLabelBoxQtyMustBePositive,
                ContainerAllocationValidationFailureReason.Underallocated => string.Format(Dictionary.v_boxLabelUnderallocated, remainingQty),
                ContainerAllocationValidationFailureReason.Overallocated => string.Format(Dictionary.v_boxLabelOverallocated, overallocatedQty),
                _ => string.Empty
            };
        }

        /// <summary>
        /// An out-of-bounds range and an unavailable end box show the same message.
        /// </summary>
        public static string BuildRangeStatus(ContainerAllocationRangeFailureReason reason)
        {
            return reason switch
            {
                ContainerAllocationRangeFailureReason.None => string.Empty,
                ContainerAllocationRangeFailureReason.MissingRange => Dictionary.v_boxLabelRangeIncomplete,
                ContainerAllocationRangeFailureReason.RangeOutOfBounds => Dictionary.v_boxLabelRangeOutsideAvailableBoxes,
                ContainerAllocationRangeFailureReason.InvalidQty => Dictionary.v_boxLabelRangeQtyMustBePositive,
                ContainerAllocationRangeFailureReason.EndNotAvailable => Dictionary.v_boxLabelRangeOutsideAvailableBoxes,
                _ => string.Empty
            };
        }

        /// <summary>
        /// The selection check comes first, so with nothing selected a failed or null result is
        /// never reported as invalid allocations.
        /// </summary>
        public static string BuildPrintStatus(BoxLabelDataSourceMapResult result, bool hasSelectedRows)
        {
            if (!hasSelectedRows)
                return Dictionary.v_boxLabelNoRowsSelectedForPrinting;

            if (result == null || !result.IsSuccessful)
                return Dictionary.v_boxLabelSelectedRowsHaveInvalidAllocations;

            return string.Empty;
        }
    }
}
