/*
 * A list row that wraps a JournalCostCheckItemDto held in Model for the journal cost check report,
 * showing expected, actual and difference amounts for COGS, landed, labor and link expense. Each
 * editable property reads from the model and routes writes through SetProperty with the model and
 * the matching member. Selection is kept in a private field, and rows whose status is Remove
 * cannot become selected. The owning list is reached through ParentViewModel and is told about
 * selection changes only when they come through the ISelectableItemViewModel interface.
 */
using OMS.Shared.Common.Models;
using System;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.QuickBooks;
using OMS.Shared.Common;

namespace OMS.ViewModels.Reports.QbReports.JournalCostCheck
{
    public class JournalCostCheckReportItemViewModel
        : NotificationObject<JournalCostCheckItemDto>, Shared.Common.Models.IBaseListItemModel, Shared.Common.Models.IIdModel, ISelectableItemViewModel
    {
        /// <summary>
        /// Wrapped in WeakReferenceEx; the getter yields null when no reference was set or its
        /// Target is null, so callers use null-conditional access.
        /// </summary>
        private WeakReferenceEx<JournalCostCheckReportListViewModel> _parentViewModel;
        public JournalCostCheckReportListViewModel? ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<JournalCostCheckReportListViewModel>(value);
        }

        public long? Id
        {
            get => Model.Id;
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public string Number
        {
            get => Model.Number;
            set => SetProperty(() => Number, () => Model.Number, Model, value);
        }

        public string DocumentType
        {
            get => Model.DocumentType;
            set => SetProperty(() => DocumentType, () => Model.DocumentType, Model, value);
        }

        public Shared.Common.Enums.BusinessObjectType EntityType
        {
            get => Model.EntityType;
            set => SetProperty(() => EntityType, () => Model.EntityType, Model, value);
        }

        public DateTime? DocumentDate
        {
            get => Model.DocumentDate;
            set => SetProperty(() => DocumentDate, () => Model.DocumentDate, Model, value);
        }

        public Shared.Common.Enums.JournalEntry.JournalCostCheckStatus Status
        {
            get => Model.Status;
            set => SetProperty(() => Status, () => Model.Status, Model, value);
        }

        /// <summary>
        /// Read-only pass-through with no setter, unlike the other model fields, so it is never
        /// written through this view model.
        /// </summary>
        public string? RemovalReason => Model.RemovalReason;

        public decimal CogsExpected
        {
            get => Model.CogsExpected;
            set => SetProperty(() => CogsExpected, () => Model.CogsExpected, Model, value);
        }

        public decimal CogsActual
        {
            get => Model.CogsActual;
            set => SetProperty(() => CogsActual, () => Model.CogsActual, Model, value);
        }

        /// <summary>
        /// The difference is stored on the model, not computed here, so writing CogsActual or
        /// CogsExpected leaves CogsDiff unchanged unless it is set too.
        /// </summary>
        public decimal CogsDiff
        {
            get => Model.CogsDiff;
            set => SetProperty(() => CogsDiff, () => Model.CogsDiff, Model, value);
        }

        public decimal LandedExpected
        {
            get => Model.LandedExpected;
            set => SetProperty(() => LandedExpected, () => Model.LandedExpected, Model, value);
        }

        public decimal LandedActual
        {
            get => Model.LandedActual;
            set => SetProperty(() => LandedActual, () => Model.LandedActual, Model, value);
        }

        public decimal LandedDiff
        {
            get => Model.LandedDiff;
            set => SetProperty(() => LandedDiff, () => Model.LandedDiff, Model, value);
        }

        public decimal LaborExpected
        {
            get => Model.LaborExpected;
            set => SetProperty(() => LaborExpected, () => Model.LaborExpected, Model, value);
        }

        public decimal LaborActual
        {
            get => Model.LaborActual;
            set => SetProperty(() => LaborActual, () => Model.LaborActual, Model, value);
        }

        public decimal LaborDiff
        {
            get => Model.LaborDiff;
            set => SetProperty(() => LaborDiff, () => Model.LaborDiff, Model, value);
        }

        public decimal LinkExpenseExpected
        {
            get => Model.LinkExpenseExpected;
            set => SetProperty(() => LinkExpenseExpected, () => Model.LinkExpenseExpected, Model, value);
        }

        public decimal LinkExpenseActual
        {
            get => Model.LinkExpenseActual;
            set => SetProperty(() => LinkExpenseActual, () => Model.LinkExpenseActual, Model, value);
        }

        public decimal LinkExpenseDiff
        {
            get => Model.LinkExpenseDiff;
            set => SetProperty(() => LinkExpenseDiff, () => Model.LinkExpenseDiff, Model, value);
        }

        /// <summary>
        /// Derived from Status on each read; any row whose status is Remove reports false.
        /// </summary>
        public bool IsSelectable => Model.Status != Shared.Common.Enums.JournalEntry.JournalCostCheckStatus.Remove;

        private bool _selected;
        /// <summary>
        /// No setter here; the value changes only through SetSelection or the interface setter, so
        /// the selectability check cannot be bypassed.
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
        }

        /// <summary>
        /// Selecting a Remove row returns early, but deselecting always goes through:
        /// SetSelection(true) on such a row leaves the state as it is, while SetSelection(false)
        /// clears it. A change notification is raised even when the value stays the same.
        /// </summary>
        public void SetSelection(bool value)
        {
            if (value && !IsSelectable) return;

            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// The parent's SelectionChanged runs after every interface write, including a refused
        /// selection; direct SetSelection calls do not notify the parent.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }
    }
}
