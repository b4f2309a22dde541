/*
 * Compares each saved catalog line with current Item Master values and lets the user pick which
 * fields to refresh before the lines to update are returned. The host passes a
 * RefreshCatalogPricingInput under "InputModel". InitViewParamsInternal stores its comparisons and
 * calls Recompute, which rebuilds Rows and the summary. Every field toggle also calls Recompute,
 * so the grid, summary and CanApply follow the current selection. ChangedFields is the shared test
 * in Recompute and BuildResultLines, so the lines shown as changed are the same lines returned on
 * Apply. Apply hands the built lines to the dialog container, and Cancel hands back null.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Crm.OfferCatalog;
using OMS.UserControls.CrmInventoryOverview.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;
using OMS.Utils.Helpers.Messenger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs
{
    /// <summary>
    /// Dialog que muestra las diferencias entre la línea del sheet y el Item Master,
    /// y devuelve las líneas modificadas elegidas por el usuario para actualizarlas.
    /// </summary>
    public class RefreshCatalogPricingConfirmationDialogViewModel : BaseViewModel
    {
        #region Private Fields

        private string _summaryText;
        private bool _canApply;
        private IList<RefreshLineComparison> _comparisons = new List<RefreshLineComparison>();
        private readonly ObservableCollection<RefreshPricingRowViewModel> _rows =
            new ObservableCollection<RefreshPricingRowViewModel>();

        /// <summary>
        /// Price starts unselected while every other field starts selected, so a fresh dialog
        /// refreshes Cost, Landed, MSRP, Rate and Offered Quantity by default.
        /// </summary>
        private bool _refreshCost = true;
        private bool _refreshLanded = true;
        private bool _refreshMsrp = true;
        private bool _refreshRate = true;
        private bool _refreshPrice = false;
        private bool _refreshOfferedQuantity = true;

        #endregion

        #region Constructor

        public RefreshCatalogPricingConfirmationDialogViewModel(
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams) : base(navigationManager, messenger, viewParams)
        {
        }

        #endregion

        #region Commands

        /// <summary>
        /// The command parameter is the hosting dialog content, which Apply and Cancel use to close
        /// the dialog with a result.
        /// </summary>
        public DelegateCommand ApplyCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => ApplyCommand, Apply);

        public DelegateCommand CancelCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelCommand, Cancel);

        #endregion

        #region Properties

        public ObservableCollection<RefreshPricingRowViewModel> Rows => _rows;

        public string SummaryText
        {
            get => _summaryText;
            private set { _summaryText = value; RaisePropertyChanged(() => SummaryText); }
        }

        public bool CanApply
        {
            get => _canApply;
            private set { _canApply = value; RaisePropertyChanged(() => CanApply); }
        }

        /// <summary>
        /// Each setter calls Recompute right after notifying, so unticking a field at once drops
        /// lines whose only difference was in that field.
        /// </summary>
        public bool RefreshCost { get => _refreshCost; set { _refreshCost = value; RaisePropertyChanged(() => RefreshCost); Recompute(); } }
        public bool RefreshLanded { get => _refreshLanded; set { _refreshLanded = value; RaisePropertyChanged(() => RefreshLanded); Recompute(); } }
        public bool RefreshMsrp { get => _refreshMsrp; set { _refreshMsrp = value; RaisePropertyChanged(() => RefreshMsrp); Recompute(); } }
        public bool RefreshRate { get => _refreshRate; set { _refreshRate = value; RaisePropertyChanged(() => RefreshRate); Recompute(); } }
        public bool RefreshPrice { get => _refreshPrice; set { _refreshPrice = value; RaisePropertyChanged(() => RefreshPrice); Recompute(); } }
        public bool RefreshOfferedQuantity { get => _refreshOfferedQuantity; set { _refreshOfferedQuantity = value; RaisePropertyChanged(() => RefreshOfferedQuantity); Recompute(); } }

        #endregion

        #region Protected methods

        protected override void InitViewParamsInternal()
        {
            // Without an input, or with null Comparisons, the list stays empty and Recompute
            // reports zero changed and zero matching lines.
            if (ViewParams.HasValue<RefreshCatalogPricingInput>("InputModel"))
            {
                var input = ViewParams.Get<RefreshCatalogPricingInput>("InputModel");
                _comparisons = input.Comparisons ?? new List<RefreshLineComparison>();
            }
            else
            {
                _comparisons = new List<RefreshLineComparison>();
            }

            Recompute();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// True while at least one refresh field is ticked; Recompute uses it to block Apply when
        /// all six are off.
        /// </summary>
        private bool AnySelected => _refreshCost || _refreshLanded || _refreshMsrp || _refreshRate || _refreshPrice || _refreshOfferedQuantity;

        /// <summary>
        /// Nullable.Equals treats two nulls as equal and a null against a value as different, so
        /// Saved 10 against Current null counts as a change, but null against null does not.
        /// </summary>
        private bool Differs(decimal? a, decimal? b) => !Nullable.Equals(a, b);

        /// <summary>
        /// Yields a label for each selected field whose saved and current values differ. Callers
        /// only test Any(), so the evaluation stops at the first hit. Price and Offered Quantity
        /// count only when a saved value exists, and Rate counts only when the Item Master supplies
        /// a current rate.
        /// </summary>
        private IEnumerable<string> ChangedFields(RefreshLineComparison comparison)
        {
            if (_refreshCost && Differs(comparison.SavedCost, comparison.CurrentCost)) yield return "Cost";
            if (_refreshLanded && Differs(comparison.SavedLandedCost, comparison.CurrentLandedCost)) yield return "Landed Cost";
            if (_refreshMsrp && Differs(comparison.SavedMSRP, comparison.CurrentMSRP)) yield return "MSRP";
            if (_refreshPrice && comparison.SavedPrice != null && Differs(comparison.SavedPrice, comparison.CurrentPrice)) yield return "Price";
            if (RateRefreshApplies(comparison) && Differs(comparison.SavedRate, comparison.CurrentRate)) yield return "Offer Rate";
            // Offered Quantity can make a line count as changed, but the row model has no quantity
            // columns, so such a line shows only its other selected values.
            if (_refreshOfferedQuantity && comparison.SavedOfferedQuantity != null && Differs(comparison.SavedOfferedQuantity, comparison.CurrentOfferedQuantity)) yield return "Offered Quantity";
        }

        private void Recompute()
        {
            // Rows is cleared first so that each toggle rebuilds the grid from scratch instead of
            // appending to it.
            _rows.Clear();

            // With nothing selected, the grid stays empty and Apply is disabled.
            if (!AnySelected)
            {
                SummaryText = "Select at least one field to refresh.";
                CanApply = false;
                return;
            }

            foreach (var comparison in _comparisons.Where(c => ChangedFields(c).Any()))
            {
                // Unselected fields are set to null in the row, so the grid only fills the columns
                // the user chose to refresh.
                _rows.Add(new RefreshPricingRowViewModel
                {
                    ItemName = comparison.ItemName,
                    SavedCost = _refreshCost ? comparison.SavedCost : null,
                    CurrentCost = _refreshCost ? comparison.CurrentCost : null,
                    SavedLanded = _refreshLanded ? comparison.SavedLandedCost : null,
                    CurrentLanded = _refreshLanded ? comparison.CurrentLandedCost : null,
                    SavedMsrp = _refreshMsrp ? comparison.SavedMSRP : null,
                    CurrentMsrp = _refreshMsrp ? comparison.CurrentMSRP : null,
                    SavedRate = _refreshRate ? comparison.SavedRate : null,
                    CurrentRate = _refreshRate ? comparison.CurrentRate : null,
                    SavedPrice = _refreshPrice ? comparison.SavedPrice : null,
                    CurrentPrice = _refreshPrice ? comparison.CurrentPrice : null
                });
            }

            // Counts lines with the same test as the row loop. For example, five comparisons with
            // two differing give "2 line(s) will change, 3 already match current Item Master."
            var changedCount = _comparisons.Count(c => ChangedFields(c).Any());
            var unchangedCount = _comparisons.Count - changedCount;

            SummaryText = $"{changedCount} line(s) will change, {unchangedCount} already match current Item Master.";
            // CanApply becomes true whenever a field is selected, even if no line differs; in that
            // case Apply returns an empty list.
            CanApply = true;
        }

        /// <summary>
        /// Solo se refresca la tasa si la opción está activa y el ítem del Item Master
        /// tiene una tasa dentro (CurrentRate). Si no, se conserva la tasa guardada.
        /// </summary>
        private bool RateRefreshApplies(RefreshLineComparison comparison)
        {
            return _refreshRate && comparison.CurrentRate.HasValue;
        }

        /// <summary>
        /// Construye las líneas modificadas que se devolverán. Mantiene ÚNICAMENTE las líneas con
        /// cambios reales; los campos no seleccionados conservan su valor guardado, así el guardado
        /// posterior no los sobrescribe.
        /// </summary>
        public List<UpdateOfferCatalogLineModel> BuildResultLines()
        {
            // Selected Cost, Landed, MSRP and applicable Rate take the current Item Master value.
            // Selected Price and Offered Quantity are set to null instead of being copied. For
            // example, SavedPrice 9.5 with Price ticked comes back as null.
            return _comparisons
                .Where(c => ChangedFields(c).Any())
                .Select(c => new UpdateOfferCatalogLineModel
                {
                    Id = c.LineId,
                    SavedCost = _refreshCost ? c.CurrentCost : c.SavedCost,
                    SavedLandedCost = _refreshLanded ? c.CurrentLandedCost : c.SavedLandedCost,
                    SavedMSRP = _refreshMsrp ? c.CurrentMSRP : c.SavedMSRP,
                    SavedRate = RateRefreshApplies(c) ? c.CurrentRate : c.SavedRate,
                    SavedPrice = _refreshPrice ? null : c.SavedPrice,
                    SavedOfferedQuantity = _refreshOfferedQuantity ? null : c.SavedOfferedQuantity
                })
                .ToList();
        }

        private void Apply(BaseDialogContent dialog)
        {
            // Hands the list to the dialog container as the dialog result. With a null dialog, no
            // result is set.
            dialog?.DialogContainer.SetResult(BuildResultLines());
        }

        private void Cancel(BaseDialogContent dialog)
        {
            // Null marks a cancel, distinct from Apply, which always returns a list, possibly an
            // empty one.
            dialog?.DialogContainer.SetResult(null);
        }

        #endregion
    }
}
