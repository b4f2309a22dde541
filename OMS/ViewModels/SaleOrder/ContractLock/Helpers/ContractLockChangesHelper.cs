/*
 * Compares a baseline list of line snapshots with a current list and returns one change record per
 * added, modified or deleted line, sorted by line number. Lines are matched by a positive Id;
 * current lines without one, or whose Id is absent from the baseline, count as added, with their
 * full rounded amount as impact. Matched lines are compared field by field (item code, ordered
 * quantity, rate, discount) after total rounding, and reported as modified when any field differs
 * or the rounded amount moved. Persisted baseline lines whose Id never shows up in the current
 * list are reported as deleted with the negated amount. Null lists are treated as empty.
 */
namespace OMS.ViewModels.SaleOrder.ContractLock.Helpers
{
    using System.Globalization;
    using OMS.Shared.Common;
    using OMS.Shared.Common.Enums;
    using OMS.Shared.Common.Helpers;
    using Models;

    /// <summary>
    /// Builds line-level changes by comparing a locked baseline snapshot with the current snapshot.
    /// </summary>
    public class ContractLockChangesHelper : IContractLockChangesHelper
    {
        /// <summary>
        /// Detects added, updated and removed lines (removed = a persisted baseline line missing from the current set).
        /// </summary>
        public System.Collections.Generic.IList<OMS.ViewModels.SaleOrder.ContractLock.Models.ContractLockLineChange> BuildChanges(
            System.Collections.Generic.IList<ContractLockLineSnapshot> baseline,
            System.Collections.Generic.IList<ContractLockLineSnapshot> current)
        {
            var changes = new System.Collections.Generic.List<ContractLockLineChange>();
            // Only persisted baseline lines are indexed; if two share an Id, the first one is kept
            // and later duplicates are never compared.
            var baselineById = (baseline ?? new System.Collections.Generic.List<ContractLockLineSnapshot>())
                .Where(this.IsPersisted)
                .GroupBy(x => x.Id.Value)
                .ToDictionary(g => g.Key, g => g.First());
            // Records every persisted current Id, including ones not found in the baseline, so the
            // deletion pass can tell which baseline lines survived.
            var matched = new System.Collections.Generic.HashSet<long>();

            foreach (var line in current ?? new System.Collections.Generic.List<ContractLockLineSnapshot>())
            {
                // Unsaved lines have no positive Id and cannot be matched, so they are added
                // outright.
                if (!this.IsPersisted(line))
                {
                    changes.Add(this.Added(line));
                    continue;
                }

                matched.Add(line.Id.Value);

                // A persisted Id that the baseline does not contain is also reported as added.
                if (!baselineById.TryGetValue(line.Id.Value, out var before))
                {
                    changes.Add(this.Added(line));
                    continue;
                }

                var fields = this.DiffFields(before, line);
                // Each amount is rounded before subtracting and the result is rounded again: a
                // baseline of 100.00 and a current 112.50 give an impact of 12.50.
                var impact = RoundHelper.RoundTotal(RoundHelper.RoundTotal(line.Amount) - RoundHelper.RoundTotal(before.Amount));

                // The amount check runs on its own, so a line whose amount moved without any
                // tracked field changing is still reported, with an empty Fields list.
                if (fields.Count > 0 || impact != 0m)
                {
                    changes.Add(new ContractLockLineChange
                    {
                        Key = line.Key,
                        LineNumber = line.LineNumber,
                        ItemCode = line.ItemCode,
                        Kind = ContractLockChangeKind.Modified,
                        Fields = fields,
                        Impact = impact
                    });
                }
            }

            // Second pass over the whole baseline: any persisted line whose Id never appeared in
            // the current list was removed; unsaved baseline lines are skipped.
            foreach (var line in baseline ?? new System.Collections.Generic.List<ContractLockLineSnapshot>())
            {
                if (this.IsPersisted(line) && !matched.Contains(line.Id.Value))
                {
                    changes.Add(new ContractLockLineChange
                    {
                        Key = line.Key,
                        LineNumber = line.LineNumber,
                        ItemCode = line.ItemCode,
                        Kind = ContractLockChangeKind.Deleted,
                        Fields = new System.Collections.Generic.List<ContractLockFieldChange>(),
                        Impact = RoundHelper.RoundTotal(-RoundHelper.RoundTotal(line.Amount))
                    });
                }
            }

            // OrderBy is stable, so changes that share a line number keep their discovery order,
            // with current-side changes ahead of deletions.
            return changes.OrderBy(x => x.LineNumber).ToList();
        }

        /// <summary>
        /// Builds an "added" change for a line that exists only in the current snapshot.
        /// </summary>
        private ContractLockLineChange Added(ContractLockLineSnapshot line)
        {
            // The impact is the line's whole rounded amount, since the baseline counted nothing
            // for it.
            return new ContractLockLineChange
            {
                Key = line.Key,
                LineNumber = line.LineNumber,
                ItemCode = line.ItemCode,
                Kind = ContractLockChangeKind.Added,
                Fields = new System.Collections.Generic.List<ContractLockFieldChange>(),
                Impact = RoundHelper.RoundTotal(line.Amount)
            };
        }

        /// <summary>
        /// Compares the user-reviewable fields between two snapshots of the same line.
        /// </summary>
        private System.Collections.Generic.IList<ContractLockFieldChange> DiffFields(ContractLockLineSnapshot before, ContractLockLineSnapshot after)
        {
            var fields = new System.Collections.Generic.List<ContractLockFieldChange>();

            // Null and empty item codes compare equal, so a change from null to empty is not
            // reported.
            if ((before.ItemCode ?? string.Empty) != (after.ItemCode ?? string.Empty))
            {
                fields.Add(new ContractLockFieldChange { Field = ContractLockChangedField.Item, Previous = before.ItemCode ?? string.Empty, Current = after.ItemCode ?? string.Empty });
            }

            // Numbers are compared after RoundTotal, so differences below the rounding step are
            // not reported; quantity is shown with Number, while rate and discount are shown with
            // Money.
            if (!this.SameNumber(before.Ordered, after.Ordered))
            {
                fields.Add(new ContractLockFieldChange { Field = ContractLockChangedField.Quantity, Previous = this.Number(before.Ordered), Current = this.Number(after.Ordered) });
            }

            if (!this.SameNumber(before.Rate, after.Rate))
            {
                fields.Add(new ContractLockFieldChange { Field = ContractLockChangedField.Rate, Previous = this.Money(before.Rate), Current = this.Money(after.Rate) });
            }

            if (!this.SameNumber(before.DiscountAmount, after.DiscountAmount))
            {
                fields.Add(new ContractLockFieldChange { Field = ContractLockChangedField.Discount, Previous = this.Money(before.DiscountAmount), Current = this.Money(after.DiscountAmount) });
            }

            return fields;
        }

        /// <summary>
        /// Returns true when two values are equal after total rounding.
        /// </summary>
        private bool SameNumber(decimal a, decimal b)
        {
            return RoundHelper.RoundTotal(a) == RoundHelper.RoundTotal(b);
        }

        /// <summary>
        /// Returns true when the snapshot was loaded from a persisted sale order line.
        /// </summary>
        private bool IsPersisted(ContractLockLineSnapshot line)
        {
            // Null and non-positive Ids both count as unsaved, and a null line returns false
            // instead of throwing.
            return line?.Id != null && line.Id > 0;
        }

        /// <summary>
        /// Formats a numeric value for display in the diff preview.
        /// </summary>
        private string Number(decimal value)
        {
            // Up to five decimals with trailing zeros dropped, in invariant culture: 2.50 shows as
            // "2.5" and 3 as "3".
            return value.ToString("0.#####", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Formats a currency value for display in the diff preview.
        /// </summary>
        private string Money(decimal value)
        {
            return string.Format(RoundConstants.TotalWithCurrencySymbolStringFormat, value);
        }
    }
}
