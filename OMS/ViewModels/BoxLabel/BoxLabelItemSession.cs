/*
 * Models one source line's box-label state: a copied source input, rounded quantities, and the
 * current per-box allocation with its mode and validation totals. The constructor and
 * default-quantity changes regenerate boxes from the total and the per-box quantity, while a
 * box-count change generates a fixed number of boxes. ApplyAllocation accepts an edited list, such
 * as an editor session's Save items. Each of these paths ends in SetAllocation, which stores
 * copies, derives NumberOfBoxes and the mode, and then calls Revalidate. Changes that would
 * overwrite manual work return DecisionRequired or ConfirmationRequired until the caller repeats
 * the call with a decision or confirmation.
 */
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.ContainerAllocation.Interfaces;
using OMS.Shared.Common.Managers.ContainerAllocation.Models;
using OMS.ViewModels.BoxLabel.Enums;
using OMS.ViewModels.BoxLabel.Models;

namespace OMS.ViewModels.BoxLabel
{
    public class BoxLabelItemSession
    {
        private readonly IContainerAllocationCalculator _calculator;
        private readonly IContainerAllocationValidator _validator;
        private readonly List<ContainerAllocationItemModel> _allocation = new();

        public BoxLabelItemSession(BoxLabelSourceLineInput source, IContainerAllocationCalculator calculator,
            IContainerAllocationValidator validator)
        {
            _calculator = calculator;
            _validator = validator;
            // The input is copied so later changes to the caller's object do not leak in; a null
            // input becomes an empty one.
            Source = source?.Copy() ?? new BoxLabelSourceLineInput();
            // An empty id is replaced with a new Guid and written back to the copy, so
            // Source.SourceLineId and SourceLineId agree.
            SourceLineId = Source.SourceLineId == Guid.Empty ? Guid.NewGuid() : Source.SourceLineId;
            Source.SourceLineId = SourceLineId;
            // Quantities pass through RoundHelper.RoundQty; null stays null.
            TotalQty = Normalize(Source.TotalQty);
            DefaultQtyPerBox = Normalize(Source.DefaultQtyPerBox);
            Reference = Source.Reference;
            IsPrintSelected = false;
            // If the calculator fails, the line starts with no boxes and mode None.
            GenerateAllocation();
        }

        public Guid SourceLineId { get; }
        public BoxLabelSourceLineInput Source { get; }
        public bool IsPrintSelected { get; set; }
        public string? Reference { get; set; }
        public decimal? TotalQty { get; }
        public decimal? DefaultQtyPerBox { get; private set; }
        public int? NumberOfBoxes { get; private set; }
        public BoxLabelAllocationMode AllocationMode { get; private set; }
        public decimal AllocatedQty { get; private set; }
        public decimal RemainingQty { get; private set; }
        public decimal OverallocatedQty { get; private set; }
        public bool IsAllocationValid { get; private set; }
        public Shared.Common.Enums.ContainerAllocation.ContainerAllocationValidationFailureReason AllocationFailureReason { get; private set; }
        /// <summary>
        /// A null TotalQty or NumberOfBoxes makes its comparison false, so the line is not
        /// printable.
        /// </summary>
        public bool IsPrintable => TotalQty > 0 && NumberOfBoxes > 0 && IsAllocationValid;
        /// <summary>
        /// Returns copies so callers cannot change the stored allocation directly.
        /// </summary>
        public IList<ContainerAllocationItemModel> GetAllocation() => _allocation.Select(x => x.Copy()).ToList();

        public BoxLabelLifecycleResult ChangeDefaultQtyPerBox(decimal? newDefaultQtyPerBox,
            BoxLabelDefaultQtyChangeDecision decision = BoxLabelDefaultQtyChangeDecision.None)
        {
            var normalized = Normalize(newDefaultQtyPerBox);
            // For a Manual allocation with no decision, nothing changes and the caller must
            // choose. KeepExistingAllocation stores the new default but keeps the boxes and only
            // revalidates. Any other decision, or a non-manual mode, regenerates the boxes and
            // drops manual edits.
            if (AllocationMode == BoxLabelAllocationMode.Manual && decision == BoxLabelDefaultQtyChangeDecision.None)
                return new BoxLabelLifecycleResult { Outcome = BoxLabelLifecycleOutcome.DecisionRequired };
            if (AllocationMode == BoxLabelAllocationMode.Manual && decision == BoxLabelDefaultQtyChangeDecision.KeepExistingAllocation)
            {
                DefaultQtyPerBox = normalized;
                Revalidate();
                return new BoxLabelLifecycleResult { Outcome = BoxLabelLifecycleOutcome.Applied };
            }

            DefaultQtyPerBox = normalized;
            GenerateAllocation();
            return new BoxLabelLifecycleResult { Outcome = BoxLabelLifecycleOutcome.Applied };
        }

        public BoxLabelLifecycleResult ChangeNumberOfBoxes(int? numberOfBoxes, bool confirmDiscardManualBoxes = false)
        {
            // A null or non-positive count is rejected. NoChange requires both the stored count
            // and the actual row count to match.
            if (numberOfBoxes is not > 0) return new BoxLabelLifecycleResult { Outcome = BoxLabelLifecycleOutcome.Rejected };
            if (numberOfBoxes == NumberOfBoxes && _allocation.Count == numberOfBoxes.Value)
                return new BoxLabelLifecycleResult { Outcome = BoxLabelLifecycleOutcome.NoChange };
            if (!TotalQty.HasValue || TotalQty.Value <= 0) return new BoxLabelLifecycleResult { Outcome = BoxLabelLifecycleOutcome.Rejected };

            // The confirmation carries copies of the manually edited boxes that would be lost.
            // Nothing changes until the caller confirms.
            if (AllocationMode == BoxLabelAllocationMode.Manual && !confirmDiscardManualBoxes)
                return new BoxLabelLifecycleResult
                {
                    Outcome = BoxLabelLifecycleOutcome.ConfirmationRequired,
                    DiscardedManuallyEditedBoxes = _allocation.Where(x => x.IsManuallyEdited).Select(x => x.Copy()).ToList()
                };

            // The total is divided evenly and rounded up. For example, 10 over 3 boxes gives 3.33,
            // so 4 per box. This value, which is not passed through Normalize, becomes the new
            // DefaultQtyPerBox.
            var qty = Math.Ceiling(TotalQty.Value / numberOfBoxes.Value);
            var generated = _calculator.GenerateForContainerCount(new ContainerAllocationInputModel
            { TotalQty = TotalQty, DefaultQtyPerContainer = qty }, numberOfBoxes.Value);
            if (!generated.IsSuccessful) return new BoxLabelLifecycleResult { Outcome = BoxLabelLifecycleOutcome.Rejected };

            DefaultQtyPerBox = qty;
            SetAllocation(generated.Items, BoxLabelAllocationMode.Automatic);
            return new BoxLabelLifecycleResult { Outcome = BoxLabelLifecycleOutcome.Applied };
        }

        public BoxLabelLifecycleResult ApplyAllocation(IList<ContainerAllocationItemModel> items)
        {
            if (items == null || items.Count == 0) return new BoxLabelLifecycleResult { Outcome = BoxLabelLifecycleOutcome.Rejected };
            // The list is judged against its own length, so an edited list that added or removed
            // boxes passes on its own size.
            if (!_validator.Validate(items, TotalQty, items.Count).IsValid) return new BoxLabelLifecycleResult { Outcome = BoxLabelLifecycleOutcome.Rejected };
            // Any manually edited item makes the mode Manual. Otherwise mode None becomes
            // Automatic, and any other mode is kept.
            var mode = items.Any(x => x.IsManuallyEdited) ? BoxLabelAllocationMode.Manual
                : AllocationMode == BoxLabelAllocationMode.None ? BoxLabelAllocationMode.Automatic : AllocationMode;
            SetAllocation(items, mode);
            return new BoxLabelLifecycleResult { Outcome = BoxLabelLifecycleOutcome.Applied };
        }

        private void GenerateAllocation()
        {
            var generated = _calculator.Generate(new ContainerAllocationInputModel
            { TotalQty = TotalQty, DefaultQtyPerContainer = DefaultQtyPerBox });
            // On failure the allocation is cleared, which leaves NumberOfBoxes null and the mode
            // None.
            if (!generated.IsSuccessful) { SetAllocation(new List<ContainerAllocationItemModel>(), BoxLabelAllocationMode.None); return; }
            SetAllocation(generated.Items, BoxLabelAllocationMode.Automatic);
        }

        private void SetAllocation(IList<ContainerAllocationItemModel> items, BoxLabelAllocationMode mode)
        {
            _allocation.Clear();
            _allocation.AddRange((items ?? new List<ContainerAllocationItemModel>()).Select(x => x.Copy()));
            // An empty list always ends with a null box count and mode None, whatever mode was
            // requested.
            NumberOfBoxes = _allocation.Count > 0 ? _allocation.Count : null;
            AllocationMode = _allocation.Count > 0 ? mode : BoxLabelAllocationMode.None;
            Revalidate();
        }

        private void Revalidate()
        {
            var validation = _validator.Validate(_allocation, TotalQty, _allocation.Count);
            AllocatedQty = validation.AllocatedQty; RemainingQty = validation.RemainingQty;
            // An empty allocation is never valid and always reports MissingRows, whatever the
            // validator returned.
            OverallocatedQty = validation.OverallocatedQty; IsAllocationValid = validation.IsValid && _allocation.Count > 0;
            AllocationFailureReason = _allocation.Count > 0 ? validation.FailureReason : Shared.Common.Enums.ContainerAllocation.ContainerAllocationValidationFailureReason.MissingRows;
        }

        private decimal? Normalize(decimal? value) => value.HasValue ? RoundHelper.RoundQty(value.Value) : null;
    }
}
