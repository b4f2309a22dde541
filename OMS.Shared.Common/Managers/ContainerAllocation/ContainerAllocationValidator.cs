/*
 * Checks container lists and range input and reports each problem as a failure reason plus
 * quantity figures rather than by throwing, rounding the same way as the calculator. Validate runs
 * its own total and null-list checks, then ValidateTotal for the allocated, remaining and
 * overallocated amounts, then the row-count and per-row checks. A later failure overwrites the
 * earlier reason, while the amounts stay. ValidateRange checks the range input that AssignRange
 * applies.
 */
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.ContainerAllocation.Interfaces;
using OMS.Shared.Common.Managers.ContainerAllocation.Models;
using OMS.Shared.Common.Enums.ContainerAllocation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Shared.Common.Managers.ContainerAllocation;

public class ContainerAllocationValidator : IContainerAllocationValidator
{
    /// <summary>
    /// Example: total 10, expected count 3, and rows of 4, 0 and 3 give AllocatedQty 7 and
    /// RemainingQty 3 from ValidateTotal, but the reason ends as NonPositiveContainerQty. A null
    /// list returns MissingRows with the whole total as RemainingQty.
    /// </summary>
    public ContainerAllocationValidationResult Validate(
        IList<ContainerAllocationItemModel> items,
        decimal? totalQty,
        int expectedContainerCount)
    {
        var result = new ContainerAllocationValidationResult();

        var normalizedTotalQty = Normalize(totalQty);

        if (!normalizedTotalQty.HasValue ||
            normalizedTotalQty.Value <= 0)
        {
            result.FailureReason =
                ContainerAllocationValidationFailureReason.InvalidTotalQty;

            return result;
        }

        if (items == null)
        {
            result.FailureReason =
                ContainerAllocationValidationFailureReason.MissingRows;

            result.RemainingQty =
                normalizedTotalQty.Value;

            return result;
        }

        result = ValidateTotal(
            items,
            totalQty
        );

        if (items.Count != expectedContainerCount)
        {
            result.FailureReason =
                ContainerAllocationValidationFailureReason.ContainerCountMismatch;

            return result;
        }

        // A null row or null Qty counts as non-positive, and the rounded value is tested rather
        // than the raw one.
        if (items.Any(x =>
                !(x?.Qty).HasValue ||
                Normalize(x.Qty)!.Value <= 0))
        {
            result.FailureReason =
                ContainerAllocationValidationFailureReason.NonPositiveContainerQty;
        }

        return result;
    }

    /// <summary>
    /// Null items act as empty, and null rows or quantities add nothing, so AllocatedQty is set
    /// even when the total is missing. The sign of allocated minus total picks the case: 12 against
    /// 10 gives Overallocated with OverallocatedQty 2, 7 against 10 gives Underallocated with
    /// RemainingQty 3, and an exact match leaves no failure. Only a null total fails here; Validate
    /// catches zero or negative totals.
    /// </summary>
    public ContainerAllocationValidationResult ValidateTotal(
        IList<ContainerAllocationItemModel> items,
        decimal? totalQty)
    {
        var result = new ContainerAllocationValidationResult();

        var normalizedItems =
            items ?? new List<ContainerAllocationItemModel>();

        result.AllocatedQty =
            Normalize(normalizedItems.Sum(x => x?.Qty ?? 0m))!.Value;

        var normalizedTotalQty = Normalize(totalQty);

        if (!normalizedTotalQty.HasValue)
        {
            result.FailureReason =
                ContainerAllocationValidationFailureReason.InvalidTotalQty;

            return result;
        }

        var difference = Normalize(result.AllocatedQty - normalizedTotalQty.Value)!.Value;

        if (difference < 0)
        {
            result.RemainingQty = Math.Abs(difference);
            result.FailureReason =
                ContainerAllocationValidationFailureReason.Underallocated;
        }
        else if (difference > 0)
        {
            result.OverallocatedQty = difference;
            result.FailureReason =
                ContainerAllocationValidationFailureReason.Overallocated;
        }

        return result;
    }

    /// <summary>
    /// Checks run in this order: container count, both bounds present, bounds within 1 to
    /// containerCount, then a positive rounded Qty. The bounds are stored in ascending order before
    /// the bounds test, so a failing result still carries them; From 8 and To 3 with six containers
    /// becomes 3 to 8 and fails as RangeOutOfBounds.
    /// </summary>
    public ContainerAllocationRangeValidationResult ValidateRange(
        ContainerAllocationRangeModel range,
        int containerCount)
    {
        var result = new ContainerAllocationRangeValidationResult();

        if (containerCount <= 0)
        {
            result.FailureReason =
                ContainerAllocationRangeFailureReason.InvalidContainerCount;

            return result;
        }

        if (range?.From == null ||
            range.To == null)
        {
            result.FailureReason =
                ContainerAllocationRangeFailureReason.MissingRange;

            return result;
        }

        result.NormalizedFrom = Math.Min(
            range.From.Value,
            range.To.Value
        );

        result.NormalizedTo = Math.Max(
            range.From.Value,
            range.To.Value
        );

        if (result.NormalizedFrom < 1 ||
            result.NormalizedTo > containerCount)
        {
            result.FailureReason =
                ContainerAllocationRangeFailureReason.RangeOutOfBounds;

            return result;
        }

        var qty = Normalize(range.Qty);

        if (!qty.HasValue ||
            qty.Value <= 0)
        {
            result.FailureReason =
                ContainerAllocationRangeFailureReason.InvalidQty;
        }

        return result;
    }

    private decimal? Normalize(decimal? value)
    {
        if (!value.HasValue)
        {
            return null;
        }

        return RoundHelper.RoundQty(
            value.Value,
            MidpointRounding.AwayFromZero
        );
    }
}
