/*
 * Edits a piece-based breakdown of a quantity and its rate in a dialog. From pieces per unit, a
 * pieces quantity and a rate per piece it derives the unit quantity, through the carton case
 * manager, and the unit rate, by multiplication. Setting PiecesPerUnit or RatePerPiece reruns both
 * calculations, while setting Qty recomputes only the quantity. Initial values come from view
 * parameters, where a custom pieces-per-unit overrides the rule's value. Save closes the window
 * with a PiecesPerUnitResultModel holding all five values.
 */
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Shared.Common.Managers.CartonsCase;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.CartonCBM
{
    public class PiecesPerUnitEditViewModel : EditViewModel
    {
        private readonly NavigationManager _navigationManager;
        private readonly CartonCaseManager _cartonCaseManager;

        private decimal? _piecesPerUnit;
        private decimal? _qty;
        private decimal? _result;
        private decimal? _ratePerPiece;
        private decimal? _rate;

        public PiecesPerUnitEditViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, CartonCaseManager cartonCaseManager) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _navigationManager = navigationManager;
            _cartonCaseManager = cartonCaseManager;
        }

        public decimal? PiecesPerUnit
        {
            get { return _piecesPerUnit; }
            set { _piecesPerUnit = value; RaisePropertyChanged(() => PiecesPerUnit); Recalculate(); }
        }

        public decimal? Qty
        {
            get { return _qty; }
            set { _qty = value; RaisePropertyChanged(() => Qty); RecalculateResult(); }
        }

        public decimal? Result
        {
            get { return _result; }
            set { _result = value; RaisePropertyChanged(() => Result); }
        }

        public decimal? RatePerPiece
        {
            get { return _ratePerPiece; }
            set { _ratePerPiece = value; RaisePropertyChanged(() => RatePerPiece); Recalculate(); }
        }

        public decimal? Rate
        {
            get { return _rate; }
            set { _rate = value; RaisePropertyChanged(() => Rate); }
        }

        /// <summary>
        /// Runs when PiecesPerUnit or RatePerPiece changes.
        /// </summary>
        public void Recalculate()
        {
            RecalculateResult();
            // Rate is recomputed only when both inputs are present; e.g. 0.25 per piece with 12
            // pieces gives a rate of 3.00. If either input is missing, the last Rate stays.
            if (PiecesPerUnit!=null)
            {
                if (RatePerPiece != null)
                {
                    Rate = (RatePerPiece??0) * (PiecesPerUnit??0);
                }
            }
        }

        /// <summary>
        /// Works out the unit quantity from the pieces; a typed pieces quantity changes no rate.
        /// </summary>
        private void RecalculateResult()
        {
            var value = _cartonCaseManager.CalculateQtyByPieces(new CartonCaseManagerModel()
            {
                PiecesPerUnit = PiecesPerUnit,
                PiecesQty = Qty
            });
            // A null from the manager leaves the previous Result in place rather than clearing it.
            if(value != null)
            {
                Result = value.Value;
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            if (ViewParams.HasValue<CartonCBMRuleDto>("InputModel"))
            {
                var cartonCBMRule = ViewParams.Get<CartonCBMRuleDto>("InputModel");
                if (cartonCBMRule != null)
                {
                    // Setting through the property already runs Recalculate, using whatever Qty
                    // and RatePerPiece hold at that moment.
                    PiecesPerUnit = cartonCBMRule.PiecesPerUnit;
                }
            }
            // Applied after the rule's value so that a custom pieces-per-unit wins.
            if (ViewParams.HasValue<decimal>("CustomPiecesPerUnit"))
            {
                PiecesPerUnit = ViewParams.Get<decimal>("CustomPiecesPerUnit");
            }
            // Read after PiecesPerUnit is settled, so the derived rate per piece uses the
            // overriding value.
            if (ViewParams.HasValue<decimal?>("Rate"))
            {
                Rate = ViewParams.Get<decimal?>("Rate");
                // A null PiecesPerUnit also passes this check; the division then gives a null
                // RatePerPiece. For example, a rate of 3.00 with 12 pieces gives 0.25.
                // Set without recalculating, so the rate handed in is not rounded through it.
                if(PiecesPerUnit!=0)
                {
                    _ratePerPiece = Rate / PiecesPerUnit;
                    RaisePropertyChanged(() => RatePerPiece);
                }
                
            }

            return true;
        }

        protected override Task<bool> Save(BaseChildControl window)
        {
            // Result is reported as TotalQty and Qty as PiecesQty.
            var model = new PiecesPerUnitResultModel()
            {
                TotalQty = Result,
                Rate = Rate,
                PiecesPerUnit = PiecesPerUnit,
                RatePerPiece = RatePerPiece,
                PiecesQty = Qty,
            };
            _navigationManager.CloseWindow(window, new CloseParameter
            {
                Result = model
            });
            return Task.FromResult(true);
        }
    }

    /// <summary>
    /// Plain result carrier the opener reads from the close parameter; any of its values may be
    /// null.
    /// </summary>
    public class PiecesPerUnitResultModel
    {
        public decimal? TotalQty { get; set; }
        public decimal? Rate { get; set; }
        public decimal? PiecesPerUnit { get; set; }
        public decimal? RatePerPiece { get; set; }
        public decimal? PiecesQty { get; set; }
    }
}
