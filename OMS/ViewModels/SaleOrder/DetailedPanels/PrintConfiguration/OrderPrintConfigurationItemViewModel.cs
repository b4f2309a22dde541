/*
 * Wraps one order line in the print configuration panel so its print quantity and amount can be
 * edited. Each accepted change to PrintQty or Amount makes the parent panel re-evaluate its Print
 * and Email commands, which depend on every line validating. The panel applies the line discount
 * to Amount when it loads the line.
 */
using System;
using System.Linq.Expressions;
using OMS.Domain.Models.SaleOrders;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.Shared.Common;

namespace OMS.ViewModels.SaleOrder.DetailedPanels.PrintConfiguration
{
    public class OrderPrintConfigurationItemViewModel : EditViewModel<PrintOrderItemConfigModel>
    {
        /// <summary>
        /// ParentViewModel reads the panel through this wrapper's Target, and the null-conditional
        /// call in SetProperty tolerates the panel being absent.
        /// </summary>
        private WeakReferenceEx<OrderPrintConfigurationPanelViewModel> _parentViewModel;
        private bool _canDelete;

        public OrderPrintConfigurationItemViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public OrderPrintConfigurationPanelViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<OrderPrintConfigurationPanelViewModel>(value);
        }
        
        public bool CanDelete
        {
            get => _canDelete;
            set => SetProperty(ref _canDelete, value);
        }
        
        public decimal? OrderQty => Model.OrderQty;
        
        /// <summary>
        /// PrintQty must be set and may not exceed the line's OrderQty; a failing rule makes the
        /// panel's CanPrint false, disabling both Print and Email.
        /// </summary>
        [RequiredRule]
        [LessThanOrEqualsNumericRule(OppositeProperty = nameof(OrderQty), ErrorMessage = "Print Qty cannot be more than Order Qty")]
        public decimal? PrintQty
        {
            get => Model.PrintQty;
            set => SetProperty(() => PrintQty, () => Model.PrintQty, Model, value);
        }

        public decimal? Amount
        {
            get => Model.Amount;
            set => SetProperty(() => Amount, () => Model.Amount, Model, value);
        }

        /// <summary>
        /// Runs the base update, then asks the parent panel to refresh command state, but only when
        /// a value actually changed and can-execute notifications were not suppressed.
        /// </summary>
        protected override bool SetProperty(Expression<Func<object>> firstExpression,
            Expression<Func<object>> secondExpression, object obj, object value, bool skipPropertyRaise = false,
            bool skipCanExecuteRaise = false)
        {
            var isPropertyChanged = base.SetProperty(
                firstExpression,
                secondExpression,
                obj,
                value,
                skipPropertyRaise,
                skipCanExecuteRaise);

            if (isPropertyChanged && !skipCanExecuteRaise)
            {
                ParentViewModel?.RaiseCanExecuteChanged();
            }

            return isPropertyChanged;
        }

        /// <summary>
        /// Reduces Amount by DiscountRate percent, e.g. Amount 200 with rate 10 gives 200 - 20 =
        /// 180. It is skipped when PrintQty or the rate is null, and a null Amount stays null. Each
        /// call applies the rate to the current Amount, so a second call discounts again.
        /// </summary>
        public void CalculateDiscount()
        {
            var totalPercentage = 100;

            if(PrintQty != null && Model.DiscountRate is not null)
            {
                var total = Amount * Model.DiscountRate / totalPercentage;
                Amount -= total;
            }
        }
    }
}
