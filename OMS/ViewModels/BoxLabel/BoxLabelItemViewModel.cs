/*
 * Wraps a BoxLabelItemSession for data binding. Read-only values pass straight through, and change
 * notifications are raised. Print selection and reference are written to the session directly.
 * Default quantity and box count are routed through the parent BoxLabelViewModel, after which
 * RefreshAll re-announces every derived property. The parent is held through a WeakReferenceEx,
 * and each call to it is skipped when Target is null.
 */
using MireDex.Client.ViewModels;
using OMS.Shared.Common;
using OMS.ViewModels.BoxLabel.Enums;
using OMS.ViewModels.BoxLabel.Helpers;
using System.Linq.Expressions;

namespace OMS.ViewModels.BoxLabel
{
    public class BoxLabelItemViewModel : NotificationObject<BoxLabelItemSession>
    {
        private WeakReferenceEx<BoxLabelViewModel>? _parentViewModel;

        public BoxLabelItemViewModel(BoxLabelItemSession session)
        {
            Model = session;
        }

        public BoxLabelViewModel? ParentViewModel
        {
            get => _parentViewModel?.Target;
            // The setter builds a new wrapper every time, even for a null value.
            set => _parentViewModel = new WeakReferenceEx<BoxLabelViewModel>(value);
        }

        public bool IsPrintSelected
        {
            get => Model.IsPrintSelected;
            set
            {
                if (Model.IsPrintSelected == value) return;
                Model.IsPrintSelected = value;
                RaisePropertyChanged(() => IsPrintSelected);
                // Print selection feeds the parent's print eligibility, so the parent is told
                // after each real change.
                ParentViewModel?.RefreshPrintEligibility();
            }
        }

        public string? ItemNumber => Model.Source.ItemNumber;
        public string? ItemName => Model.Source.ItemName;
        public string? ItemDescription => Model.Source.ItemDescription;
        public string? Barcode => Model.Source.Barcode;
        public decimal? TotalQty => Model.TotalQty;

        public decimal? DefaultQtyPerBox
        {
            get => Model.DefaultQtyPerBox;
            set
            {
                if (Model.DefaultQtyPerBox == value) return;
                // The setter does not write the session itself. RefreshAll runs regardless, so the
                // binding re-reads whatever value the session now holds, which reverts the display
                // if nothing was applied.
                ParentViewModel?.ChangeDefaultQtyPerBox(this, value);
                RefreshAll();
            }
        }

        public int? NumberOfBoxes
        {
            get => Model.NumberOfBoxes;
            set
            {
                if (Model.NumberOfBoxes == value) return;
                // As with DefaultQtyPerBox, the parent applies the count. Without a parent the
                // session stays unchanged, but notifications still fire.
                ParentViewModel?.ChangeNumberOfBoxes(this, value);
                RefreshAll();
            }
        }

        public string? Reference
        {
            get => Model.Reference;
            set
            {
                if (Model.Reference == value) return;
                Model.Reference = value;
                RaisePropertyChanged(() => Reference);
            }
        }

        public decimal AllocatedQty => Model.AllocatedQty;
        public decimal RemainingQty => Model.RemainingQty;
        public decimal OverallocatedQty => Model.OverallocatedQty;
        public bool IsAllocationValid => Model.IsAllocationValid;
        public bool IsPrintable => Model.IsPrintable;
        public BoxLabelAllocationMode AllocationMode => Model.AllocationMode;
        public OMS.Shared.Common.Enums.ContainerAllocation.ContainerAllocationValidationFailureReason AllocationFailureReason => Model.AllocationFailureReason;
        /// <summary>
        /// Both status strings are rebuilt from the session on every read.
        /// </summary>
        public string AllocationStatus => BoxLabelValidationMessageBuilder.BuildRowStatus(Model);
        public string CompactAllocationStatus => BoxLabelValidationMessageBuilder.BuildCompactStatus(Model);
        /// <summary>
        /// False when NumberOfBoxes is null.
        /// </summary>
        public bool CanShowAllocation => Model.NumberOfBoxes > 0;

        /// <summary>
        /// One session change can move the quantities, mode, validity and status together, so every
        /// dependent property is raised, then the parent's print eligibility is refreshed.
        /// </summary>
        public void RefreshAll()
        {
            RaisePropertyChanged(() => DefaultQtyPerBox);
            RaisePropertyChanged(() => NumberOfBoxes);
            RaisePropertyChanged(() => AllocatedQty);
            RaisePropertyChanged(() => RemainingQty);
            RaisePropertyChanged(() => OverallocatedQty);
            RaisePropertyChanged(() => IsAllocationValid);
            RaisePropertyChanged(() => IsPrintable);
            RaisePropertyChanged(() => AllocationMode);
            RaisePropertyChanged(() => AllocationFailureReason);
            RaisePropertyChanged(() => AllocationStatus);
            RaisePropertyChanged(() => CompactAllocationStatus);
            RaisePropertyChanged(() => CanShowAllocation);
            ParentViewModel?.RefreshPrintEligibility();
        }
    }
}
