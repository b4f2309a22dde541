/*
 * Holds an editable copy of one box-label line's per-box allocation, seeded from a
 * BoxLabelItemSession, and keeps the totals and validity in step by calling Refresh after every
 * change. Edits work only on the copied items: SetQty changes one box, AssignRange pushes a
 * validated From/To/Qty range through the calculator, and DeleteBox removes a box and renumbers
 * the rest. The parent is never written here. Save revalidates and returns detached copies for the
 * caller to apply, while Cancel returns a result with IsApplied false.
 */
using OMS.Shared.Common.Managers.ContainerAllocation.Interfaces;
using OMS.Shared.Common.Managers.ContainerAllocation.Models;
using OMS.ViewModels.BoxLabel.Models;

namespace OMS.ViewModels.BoxLabel
{
    public class BoxLabelAllocationEditorSession
    {
        private readonly IContainerAllocationCalculator _calculator;
        private readonly IContainerAllocationValidator _validator;
        private readonly List<ContainerAllocationItemModel> _items;

        public BoxLabelAllocationEditorSession(
            BoxLabelItemSession parent,
            IContainerAllocationCalculator calculator,
            IContainerAllocationValidator validator)
        {
            _calculator = calculator;
            _validator = validator;
            TotalQty = parent.TotalQty;
            DefaultQtyPerBox = parent.DefaultQtyPerBox;
            // A parent with no box count yields 0 as the expected count.
            ExpectedNumberOfBoxes = parent.NumberOfBoxes ?? 0;
            // GetAllocation hands back copies, so edits made in this session do not touch the
            // parent's list until a Save result is applied.
            _items = parent.GetAllocation().ToList();
            // Totals and validity are computed up front so they are correct before the first edit.
            Refresh();
        }
        public decimal? TotalQty { get; }
        public decimal? DefaultQtyPerBox { get; }
        public int ExpectedNumberOfBoxes { get; private set; }
        public IReadOnlyList<ContainerAllocationItemModel> Items => _items;
        public decimal AllocatedQty { get; private set; }
        public decimal RemainingQty { get; private set; }
        public decimal OverallocatedQty { get; private set; }
        public bool IsValid { get; private set; }
        public Shared.Common.Enums.ContainerAllocation.ContainerAllocationValidationFailureReason FailureReason { get; private set; }
        /// <summary>
        /// Reflects the last Refresh; Save still revalidates on its own.
        /// </summary>
        public bool CanSave => IsValid;
        /// <summary>
        /// Staging inputs for AssignRange. They are cleared only after a successful assignment and
        /// left in place on failure.
        /// </summary>
        public int? RangeFrom { get; set; }
        public int? RangeTo { get; set; }
        public decimal? RangeQty { get; set; }
        public Shared.Common.Enums.ContainerAllocation.ContainerAllocationRangeFailureReason RangeFailureReason { get; private set; }

        /// <summary>
        /// Returns false when no box has the identifier. Otherwise it stores the quantity, null
        /// included, and flags the box as manually edited, which ApplyAllocation later reads to
        /// choose Manual mode.
        /// </summary>
        public bool SetQty(Guid uniqueIdentifier, decimal? qty)
        {
            var item = _items.FirstOrDefault(x => x.UniqueIdentifier == uniqueIdentifier);
            if (item == null)
                return false;

            item.Qty = qty;
            item.IsManuallyEdited = true;
            Refresh();
            return true;
        }

        public bool AssignRange()
        {
            var range = new ContainerAllocationRangeModel { From = RangeFrom, To = RangeTo, Qty = RangeQty };
            // The range is checked against the current box count, and the validator also returns
            // the NormalizedFrom/NormalizedTo bounds used below for flagging.
            var validation = _validator.ValidateRange(range, _items.Count);
            RangeFailureReason = validation.FailureReason;
            if (!validation.IsValid)
                return false;

            // The result is read by position alongside _items, so the loop relies on one returned
            // item per box in the same order.
            var assigned = _calculator.AssignRange(_items, range);
            for (int i = 0; i < _items.Count; i++)
            {
                // Quantities are copied onto the existing item objects, so each box keeps its
                // UniqueIdentifier.
                if (_items[i].Qty != assigned[i].Qty)
                    _items[i].Qty = assigned[i].Qty;
                // Only boxes whose Index lies inside the normalized bounds are flagged as manual.
                // For example, a range of 2..4 over 5 boxes flags boxes 2, 3 and 4.
                if (_items[i].Index >= validation.NormalizedFrom && _items[i].Index <= validation.NormalizedTo)
                    _items[i].IsManuallyEdited = true;
            }

            RangeFrom = null;
            RangeTo = null;
            RangeQty = null;
            Refresh();
            return true;
        }

        public BoxLabelAllocationEditorResult Save()
        {
            // Validation runs again here instead of trusting the cached IsValid.
            var validation = _validator.Validate(_items, TotalQty, ExpectedNumberOfBoxes);
            if (!validation.IsValid)
                return new BoxLabelAllocationEditorResult { IsApplied = false, FailureReason = validation.FailureReason };

            return new BoxLabelAllocationEditorResult
            {
                IsApplied = true,
                Items = _items.Select(x => x.Copy()).ToList()
            };
        }

        public BoxAllocationDeleteResult DeleteBox(Guid uniqueIdentifier, bool confirmDiscardPositiveQty = false)
        {
            var item = _items.FirstOrDefault(x => x.UniqueIdentifier == uniqueIdentifier);
            if (item == null)
                return new BoxAllocationDeleteResult { Outcome = Enums.BoxAllocationDeleteOutcome.Rejected };

            // Deleting the only box is refused while the line has a positive total. When TotalQty
            // is null or 0, the comparison is false and the last box can be removed.
            if (_items.Count <= 1 && TotalQty > 0)
                return new BoxAllocationDeleteResult
                {
                    Outcome = Enums.BoxAllocationDeleteOutcome.Rejected,
                    IsLastBoxRefusal = true
                };
            // A box holding a positive quantity is not removed at first: the caller gets
            // DiscardedQty and must call again with confirmDiscardPositiveQty true. Boxes with a
            // null or zero quantity are removed at once.
            if (item.Qty.HasValue && item.Qty.Value > 0 && !confirmDiscardPositiveQty)
                return new BoxAllocationDeleteResult
                {
                    Outcome = Enums.BoxAllocationDeleteOutcome.ConfirmationRequired,
                    DiscardedQty = item.Qty.Value
                };

            _items.Remove(item);
            // Renumbers from 1 so indexes stay contiguous. For example, deleting box 2 of 4 leaves
            // indexes 1, 2 and 3.
            for (int i = 0; i < _items.Count; i++)
                _items[i].Index = i + 1;

            // The expected count follows the real count; otherwise validation would keep comparing
            // against the old number of boxes.
            ExpectedNumberOfBoxes = _items.Count;
            Refresh();
            return new BoxAllocationDeleteResult { Outcome = Enums.BoxAllocationDeleteOutcome.Applied };
        }

        public BoxLabelAllocationEditorResult Cancel() => new() { IsApplied = false };

        /// <summary>
        /// Copies the validator's totals and verdict into the bindable properties. It runs after
        /// every change.
        /// </summary>
        private void Refresh()
        {
            var validation = _validator.Validate(_items, TotalQty, ExpectedNumberOfBoxes);
            AllocatedQty = validation.AllocatedQty;
            RemainingQty = validation.RemainingQty;
            OverallocatedQty = validation.OverallocatedQty;
            IsValid = validation.IsValid;
            FailureReason = validation.FailureReason;
        }
    }
}
