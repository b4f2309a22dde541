/*
 * Splits a total quantity into numbered containers and edits such lists. Generate fills containers
 * of DefaultQtyPerContainer each, GenerateForContainerCount spreads the total over a fixed count,
 * Resize trims or pads a list, and AssignRange sets one quantity over an index range. Quantities
 * go through Normalize, which rounds with midpoint away from zero, before they are compared or
 * stored. Failures are reported through FailureReason with an empty Items list instead of
 * exceptions, and Resize and AssignRange work on copies of the caller's items.
 */
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.ContainerAllocation.Interfaces;
using OMS.Shared.Common.Managers.ContainerAllocation.Models;
using OMS.Shared.Common.Enums.ContainerAllocation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Shared.Common.Managers.ContainerAllocation;

public class ContainerAllocationCalculator : IContainerAllocationCalculator
{
    /// <summary>
    /// Maximum number of containers that may be generated for a single allocation.
    /// Inputs that would exceed it are rejected with
    /// FailureReason = ContainerCountExceedsMaximum.
    /// </summary>
    public const int MaxContainerCount = 100000;

    /// <summary>
    /// Only the last container can hold less than the default: a total of 25 with a default of 10
    /// gives 10, 10 and 5. A null model or null input counts as invalid, and the total is checked
    /// before the default.
    /// </summary>
    public ContainerAllocationResult Generate(
        ContainerAllocationInputModel input)
    {
        var result = new ContainerAllocationResult();

        var totalQty = Normalize(input?.TotalQty);
        var defaultQty = Normalize(input?.DefaultQtyPerContainer);

        if (!totalQty.HasValue || totalQty.Value <= 0)
        {
            result.FailureReason =
                ContainerAllocationFailureReason.InvalidTotalQty;

            return result;
        }

        if (!defaultQty.HasValue || defaultQty.Value <= 0)
        {
            result.FailureReason =
                ContainerAllocationFailureReason.InvalidDefaultQty;

            return result;
        }

        // Rejects before the ceiling is taken when the default is too small for MaxContainerCount
        // containers: a total of 1,000,001 with a default of 10 fails because 10 is below
        // 10.00001, while a total of 1,000,000 passes with exactly 100,000 containers.
        if (defaultQty.Value < totalQty.Value / MaxContainerCount)
        {
            result.FailureReason =
                ContainerAllocationFailureReason.ContainerCountExceedsMaximum;

            return result;
        }

        var calculatedContainerCount =
            Math.Ceiling(totalQty.Value / defaultQty.Value);

        if (calculatedContainerCount > MaxContainerCount)
        {
            result.FailureReason =
                ContainerAllocationFailureReason.ContainerCountExceedsMaximum;

            return result;
        }

        var containerCount = (int)calculatedContainerCount;

        var remainingQty = totalQty.Value;

        for (var index = 1; index <= containerCount; index++)
        {
            var containerQty =
                remainingQty > defaultQty.Value
                    ? defaultQty.Value
                    : remainingQty;

            result.Items.Add(
                new ContainerAllocationItemModel
                {
                    UniqueIdentifier = Guid.NewGuid(),
                    Index = index,
                    Qty = containerQty
                }
            );

            // The null-forgiving operator holds because Normalize returns null only for a null
            // argument.
            remainingQty =
                Normalize(remainingQty - containerQty)!.Value;
        }

        return result;
    }
    
    /// <summary>
    /// Fills each container up to DefaultQtyPerContainer while reserving the minimum for every
    /// later one; with a minimum of 1, a total of 10 over three containers with a default of 4
    /// gives 4, 4 and 2. The total need not be used up: a total of 20 gives 4, 4 and 4 and leaves 8
    /// unassigned, which ValidateTotal reports as underallocated.
    /// </summary>
    public ContainerAllocationResult GenerateForContainerCount(
        ContainerAllocationInputModel input,
        int containerCount,
        decimal minimumIncrement = 1m)
    {
        var result = new ContainerAllocationResult();

        var totalQty = Normalize(input?.TotalQty);

        if (!totalQty.HasValue || totalQty.Value <= 0)
        {
            result.FailureReason =
                ContainerAllocationFailureReason.InvalidTotalQty;

            return result;
        }

        if (containerCount <= 0)
        {
            result.FailureReason =
                ContainerAllocationFailureReason.InvalidContainerCount;

            return result;
        }

        if (containerCount > MaxContainerCount)
        {
            result.FailureReason =
                ContainerAllocationFailureReason.ContainerCountExceedsMaximum;

            return result;
        }

        // Mindestmenge, die jeder Behälter erhalten muss (ohne positives
        // Inkrement mindestens 1 Einheit).
        var minimumQtyPerContainer = minimumIncrement > 0
            ? minimumIncrement
            : 1m;

        // Mindestmenge zwingend, damit kein Behälter leer bleiben oder negative
        // Mengen entstehen.
        if (totalQty.Value <
            containerCount * minimumQtyPerContainer)
        {
            // For example three containers with a minimum of 1 need a total of at least 3, so a
            // total of 2.5 fails here.
            result.FailureReason =
                ContainerAllocationFailureReason
                    .InsufficientQtyForContainerCount;

            return result;
        }

        // Obergrenze je Behälter aus DefaultQtyPerContainer.
        var defaultQty = Normalize(input?.DefaultQtyPerContainer);

        // A default below the per-container minimum fails like a null or non-positive one, so
        // every container can take at least the minimum.
        if (!defaultQty.HasValue || defaultQty.Value <= 0 ||
            defaultQty.Value < minimumQtyPerContainer)
        {
            result.FailureReason =
                ContainerAllocationFailureReason.InvalidDefaultQty;

            return result;
        }

        var remainingQty = totalQty.Value;

        for (var index = 1; index <= containerCount; index++)
        {
            // Reserviert Mindestmengen für alle noch ausstehenden Behälter, damit
            // keiner von ihnen am Ende leer bleibt.
            var reservedForFollowing =
                (containerCount - index) * minimumQtyPerContainer;

            // Each earlier container took at most its own maxAllowedQty, so remainingQty still
            // covers the minimum for this container and all later ones, and qty does not fall
            // below the minimum before rounding.
            var maxAllowedQty =
                remainingQty - reservedForFollowing;

            // Kappt die zugewiesene Menge zusätzlich auf DefaultQtyPerContainer.
            var qty = Math.Min(defaultQty.Value, maxAllowedQty);

            qty = Normalize(qty) ?? qty;

            result.Items.Add(
                new ContainerAllocationItemModel
                {
                    UniqueIdentifier = Guid.NewGuid(),
                    Index = index,
                    Qty = qty
                }
            );

            remainingQty = Normalize(remainingQty - qty).GetValueOrDefault();
        }

        return result;
    }

    /// <summary>
    /// Keeps copies of the first containerCount items, pads a shorter list with new items carrying
    /// only a fresh UniqueIdentifier, then renumbers all of them from 1. Five items resized to
    /// three drop the last two and report those flagged IsManuallyEdited; resized to seven, two
    /// empty items get Index 6 and 7. A null list acts as empty.
    /// </summary>
    public ContainerAllocationResult Resize(
        IList<ContainerAllocationItemModel> items,
        int containerCount)
    {
        var result = new ContainerAllocationResult();

        if (containerCount <= 0)
        {
            result.FailureReason =
                ContainerAllocationFailureReason.InvalidContainerCount;

            return result;
        }

        if (containerCount > MaxContainerCount)
        {
            result.FailureReason =
                ContainerAllocationFailureReason.ContainerCountExceedsMaximum;

            return result;
        }

        var sourceItems =
            items ?? new List<ContainerAllocationItemModel>();

        var normalizedItems = sourceItems
            .Take(containerCount)
            .Select(x => x.Copy())
            .ToList();

        // Items beyond containerCount are dropped regardless of the manually
        // edited flag; the manually edited ones among them are reported.
        foreach (var discarded in sourceItems
                     .Skip(containerCount)
                     .Where(x => x.IsManuallyEdited))
        {
            result.DiscardedManuallyEditedItems.Add(discarded.Copy());
        }

        while (normalizedItems.Count < containerCount)
        {
            normalizedItems.Add(new ContainerAllocationItemModel
            {
                UniqueIdentifier = Guid.NewGuid()
            });
        }

        for (var i = 0; i < normalizedItems.Count; i++)
        {
            normalizedItems[i].Index = i + 1;
        }

        result.Items = normalizedItems;

        return result;
    }

    /// <summary>
    /// Sets the rounded range.Qty on every copied item whose Index lies in the inclusive range,
    /// with bounds in either order: From 5 and To 2 covers indices 2 to 5. A missing bound returns
    /// the copies unchanged, and a null Qty clears the matched quantities. The bounds are not
    /// checked against the list; ValidateRange does that.
    /// </summary>
    public IList<ContainerAllocationItemModel> AssignRange(
        IList<ContainerAllocationItemModel> items,
        ContainerAllocationRangeModel range)
    {
        var normalizedItems = (items ?? new List<ContainerAllocationItemModel>())
            .Select(x => x.Copy())
            .ToList();

        if (range?.From == null ||
            range.To == null)
        {
            return normalizedItems;
        }

        var from = Math.Min(
            range.From.Value,
            range.To.Value
        );

        var to = Math.Max(
            range.From.Value,
            range.To.Value
        );

        foreach (var item in normalizedItems.Where(x =>
                     x.Index >= from &&
                     x.Index <= to))
        {
            item.Qty = Normalize(range.Qty);
        }

        return normalizedItems;
    }

    /// <summary>
    /// A null stays null so callers can tell missing input from zero.
    /// </summary>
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
