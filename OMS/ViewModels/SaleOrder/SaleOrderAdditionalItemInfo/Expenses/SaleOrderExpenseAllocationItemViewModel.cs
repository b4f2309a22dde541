/*
 * Backs one row of the expense allocation grid: the sale order item picked for the row and the
 * share of the expense quantity assigned to it. The row reaches its parent allocation view model
 * only through a weak reference. It reads the parent's actual cost to price itself and asks the
 * parent for the quantity-sum check used by its Qty rule. Each property change it makes is
 * reported to the parent so the parent's commands re-check whether they can run.
 */
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.UnitOfMeasure.Models;
using System;

namespace OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses
{
    public class SaleOrderExpenseAllocationItemViewModel : EditViewModel
    {
        /// <summary>
        /// Held weakly so a row does not by itself keep its parent alive; ParentViewModel returns
        /// null until a parent has been assigned.
        /// </summary>
        private WeakReferenceEx<SaleOrderExpenseAllocationViewModel> _parentViewModel;
        private SaleOrderItemViewModel _selectedItem;
        private decimal? _qty;

        public SaleOrderExpenseAllocationItemViewModel(
            IValidationManager validationManager,
            NavigationManager navigationManager,
            ViewParams viewParams,
            Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public SaleOrderExpenseAllocationViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<SaleOrderExpenseAllocationViewModel>(value);
        }

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmpty))]
        public SaleOrderItemViewModel SelectedItem { get => _selectedItem; set => SetProperty(() => SelectedItem, ref _selectedItem, value); }

        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(IsEmpty))]
        [ActionRule(Order = 1, Action = nameof(ValidateQtySum), ErrorMessage = "Sum of QTY should be equal to Expense Qty", IsDisableValidationProperty = nameof(IsEmpty))]
        public decimal? Qty { get => _qty; set => SetProperty(() => Qty, ref _qty, value); }

        /// <summary>
        /// A row with neither an item nor a quantity counts as blank. The rules on SelectedItem and
        /// Qty name this property to switch themselves off, so the blank padding rows the parent
        /// adds do not block saving.
        /// </summary>
        public bool IsEmpty => Qty == null && SelectedItem == null;

        /// <summary>
        /// A missing quantity or parent counts as zero; for example, Qty 2 with a parent ActualCost
        /// of 12.5 gives RoundTotal(25).
        /// </summary>
        public decimal Amount => RoundHelper.RoundTotal((Qty ?? 0) * (ParentViewModel?.ActualCost ?? 0));

        public long? UnitOfMeasureId { get; set; }

        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        public bool IsValid()
        {
            if (HasUnhandledErrors)
                return false;

            return !HasErrors;
        }

        /// <summary>
        /// After a real change, unless can-execute raising is suppressed, the parent raises
        /// CanExecuteChanged so its commands re-evaluate after any row edit.
        /// </summary>
        protected override bool SetProperty(System.Linq.Expressions.Expression<Func<object>> firstExpression, System.Linq.Expressions.Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false, bool skipCanExecuteRaise = false)
        {
            var wasChanged = base.SetProperty(firstExpression, secondExpression, obj, value, skipPropertyRaise, skipCanExecuteRaise);
            if (wasChanged && !skipCanExecuteRaise)
                ParentViewModel?.RaiseCanExecuteChanged();
            return wasChanged;
        }

        /// <summary>
        /// Backs the ActionRule on Qty; with no parent the check fails.
        /// </summary>
        private bool ValidateQtySum()
        {
            return ParentViewModel?.SumLocationQtyIsValid ?? false;
        }
    }
}
