/*
 * Keeps an expense percent and an amount in step against OriginalAmount, and closes the dialog
 * window with both packed in a CalculatePurchaseOrderExpenseAmountResult. InitViewParamsInternal
 * seeds the order total and both values from view params, writing the fields directly so no
 * recalculation runs on load. A percent arrives as text through ApplyPercentCommand and recomputes
 * the amount, while setting Amount recomputes the percent. Each path writes the other value's
 * backing field, then validates it and raises its change, so the two never set each other in a
 * loop.
 */
using System;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.PurchaseOrder.Edit.Dialogs.Models;
using OMS.Navigation;
using OMS.Shared.Common.Helpers;
using OMS.View.Core;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.PurchaseOrder.Edit.Dialogs
{
    public class PurchaseOrderExpenseAmountViewModel : EditViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private decimal? _percent;
        private decimal? _amount;

        public PurchaseOrderExpenseAmountViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
            NavigationExplorer navigationExplorer) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
        }

        public DelegateCommand ApplyPercentCommand => GetCommand<DelegateCommand, string>(() => ApplyPercentCommand, ApplyPercent);

        public DelegateCommand ApplyCommand => GetCommand<DelegateCommand, BaseChildControl>(() => ApplyCommand, Apply, CanApply);

        /// <summary>
        /// Percent has no setter, so only ApplyPercent, the amount recalculation and initialization
        /// change it; its rules run in order: required, then 0 to 100, then not zero.
        /// </summary>
        [RequiredRule(Order = 0)]
        [NumericRangeRule(MinValue = 0, MaxValue = 100, Order = 1, ErrorMessagePattern = "Percent should be in the range of {0} to {1}.")]
        [NotZeroQtyRule(Order = 2)]
        public decimal? Percent => _percent;

        [RequiredRule(Order = 0)]
        public decimal? Amount { get => _amount; set { if (SetProperty(() => Amount, ref _amount, value)) CalculatePercentByAmount(); } }

        /// <summary>
        /// Base for both conversions; it stays 0 when no "OrderTotal" view param is given.
        /// </summary>
        public decimal OriginalAmount { get; set; }

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<decimal>("OrderTotal"))
            {
                OriginalAmount = ViewParams.Get<decimal>("OrderTotal");
            }

            if (ViewParams.HasValue<decimal>(nameof(Percent)))
            {
                _percent = ViewParams.Get<decimal>(nameof(Percent));
            }

            if (ViewParams.HasValue<decimal>(nameof(Amount)))
            {
                _amount = ViewParams.Get<decimal>(nameof(Amount));
            }
        }

        private void ApplyPercent(string percent)
        {
            // decimal.Parse throws on text that is not a number; the amount is recalculated
            // here.
            var newPercent = decimal.Parse(percent);
            _percent = newPercent;
            Validate(() => Percent);
            RaisePropertyChanged(() => Percent);
            CalculateAmountByPercent();
        }

        private void Apply(BaseChildControl window)
        {
            // Null values become 0; only the amount is rounded, via RoundHelper.RoundTotal with
            // ties away from zero, and the percent is passed as calculated.
            var closeParameter = new CloseParameter()
            {
                IsCancel = false,
                Result = new CalculatePurchaseOrderExpenseAmountResult()
                {
                    Percent = Percent ?? 0,
                    Amount = (decimal)RoundHelper.RoundTotal(Amount ?? 0, MidpointRounding.AwayFromZero)
                },
            };
            _navigationExplorer.CloseWindow(window, closeParameter);
        }

        private bool CanApply(BaseChildControl window)
        {
            // Repeats the 0 to 100 check beside HasErrors, so Apply stays disabled until both
            // values exist and validation passes.
            var maxPercent = 100;
            return Percent != null
                   && Amount != null 
                   && Percent >= 0
                   && Percent <= maxPercent 
                && !HasErrors;
        }

        private void CalculateAmountByPercent()
        {
            if (Percent.HasValue)
            {
                // Example: OriginalAmount 200 and Percent 15 give 200 * (15 / 100) = 30.
                _amount = OriginalAmount * (Percent.Value / 100);

                Validate(() => Amount);
                RaisePropertyChanged(() => Amount);
            }
        }

        private void CalculatePercentByAmount()
        {
            if (Amount.HasValue)
            {
                // Example: Amount 30 with OriginalAmount 200 gives 30 / 200 * 100 = 15; with
                // OriginalAmount 0 the decimal division throws DivideByZeroException.
                _percent = Amount.Value / OriginalAmount * 100;

                Validate(() => Percent);
                RaisePropertyChanged(() => Percent);
            }
        }
    }
}
