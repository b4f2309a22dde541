/*
 * Holds the editable state of one box-label run: the constructor wraps every source line of the
 * input in a BoxLabelItemSession that shares the same allocation calculator and validator. Print
 * readiness comes from the items' print selection and printability. Bulk edits go through Resolve,
 * so they only touch items owned by this session. Default quantity changes use two steps: a call
 * with no decision either applies the change or reports the manual items, and the caller then
 * repeats the call with the user's decision.
 */
using OMS.Shared.Common.Enums.ContainerAllocation;
using OMS.Shared.Common.Managers.ContainerAllocation.Interfaces;
using OMS.ViewModels.BoxLabel.Enums;
using OMS.ViewModels.BoxLabel.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.ViewModels.BoxLabel
{
    public class BoxLabelSession
    {
        private readonly IContainerAllocationCalculator _calculator;
        private readonly IContainerAllocationValidator _validator;
        /// <summary>
        /// Filled once in the constructor and never added to or removed from afterwards, so it is
        /// the set of items that Resolve accepts.
        /// </summary>
        private readonly List<BoxLabelItemSession> _items = new List<BoxLabelItemSession>();
        #region --------------------------------------------- Ctor ---------------------------------------------
        public BoxLabelSession(BoxLabelInputModel input,
            IContainerAllocationCalculator calculator,
            IContainerAllocationValidator validator)
        {
            _calculator = calculator;
            _validator = validator;
            // A null input or a null SourceLines list yields a session with zero items rather than
            // an exception.
            foreach (var sourceLine in input?.SourceLines ?? new List<BoxLabelSourceLineInput>())
            {
                _items.Add(new BoxLabelItemSession(sourceLine, calculator, validator));
            }
        }
        #endregion

        #region --------------------------------------------- Properties ---------------------------------------------
        /// <summary>
        /// Exposes the internal list itself through a read-only interface, so it reflects the items
        /// in their constructor order.
        /// </summary>
        public IReadOnlyList<BoxLabelItemSession> Items => _items;

        /// <summary>
        /// Builds a new list on each read, so callers get a snapshot of the current print
        /// selection.
        /// </summary>
        public IReadOnlyList<BoxLabelItemSession> SelectedItems => _items.Where(x => x.IsPrintSelected).ToList();

        public bool CanGenerateLabels
        {
            get
            {
                var selected = SelectedItems;
                // With nothing selected this is false even though no item is blocking; with three
                // selected items it is true only if all three are printable.
                return selected.Count > 0 && selected.All(x => x.IsPrintable);
            }
        }

        /// <summary>
        /// Lists selected items that stop printing; empty whenever CanGenerateLabels is true or
        /// nothing is selected.
        /// </summary>
        public IReadOnlyList<BoxLabelItemSession> BlockingItems => SelectedItems.Where(x => !x.IsPrintable).ToList();
        #endregion

        #region --------------------------------------------- Public Methods ---------------------------------------------
        /// <summary>
        /// Writes the same reference, null included, onto each resolved target; items not owned by
        /// this session are skipped silently.
        /// </summary>
        public void ApplyReference(IEnumerable<BoxLabelItemSession> targets, string reference)
        {
            foreach (var item in Resolve(targets))
            {
                item.Reference = reference;
            }
        }

        public BoxLabelBulkDefaultQtyResult ApplyDefaultQtyPerBox(IEnumerable<BoxLabelItemSession> targets,
            decimal? defaultQtyPerBox,
            BoxLabelDefaultQtyChangeDecision decision = BoxLabelDefaultQtyChangeDecision.None)
        {
            var result = new BoxLabelBulkDefaultQtyResult();
            var resolved = Resolve(targets);
            // With no decision yet, any item in Manual allocation mode stops the whole call before
            // any item changes. For example, with three targets of which one is manual, the result
            // lists that one item, AppliedItems stays empty, and the caller must call again with a
            // decision.
            if (decision == BoxLabelDefaultQtyChangeDecision.None)
            {
                var manual = resolved.Where(x => x.AllocationMode == BoxLabelAllocationMode.Manual).ToList();
                if (manual.Count > 0)
                {
                    result.ItemsRequiringDecision = manual;
                    return result;
                }
            }

            // Once a decision is given, or when no target is manual, every resolved item gets the
            // new value and the same decision, whatever its mode.
            foreach (var item in resolved)
            {
                item.ChangeDefaultQtyPerBox(defaultQtyPerBox, decision);
                result.AppliedItems.Add(item);
            }
            return result;
        }

        /// <summary>
        /// The editor gets the same calculator and validator as the items; the item is not checked
        /// against this session's list.
        /// </summary>
        public BoxLabelAllocationEditorSession OpenAllocationEditor(BoxLabelItemSession item)
        {
            return new BoxLabelAllocationEditorSession(item, _calculator, _validator);
        }
        #endregion

        #region --------------------------------------------- Private Methods ---------------------------------------------
        /// <summary>
        /// Null targets give an empty list; null entries, items from other sessions and repeated
        /// items are dropped, and first-seen order is kept.
        /// </summary>
        private List<BoxLabelItemSession> Resolve(IEnumerable<BoxLabelItemSession> targets)
        {
            return (targets ?? Enumerable.Empty<BoxLabelItemSession>())
                .Where(x => x != null && _items.Contains(x))
                .Distinct()
                .ToList();
        }
        #endregion
    }
}
