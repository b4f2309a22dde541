/*
 * Wraps one daily transaction DTO as a row of the sales-by-store summary grid. It exposes the
 * warehouse name and sales totals read-only from Model, plus a selection flag changed only through
 * SetSelection. Id is a plain auto-property that the parent report fills from the DTO while
 * mapping results. The parent is held through a weak-reference wrapper and reads as null until
 * assigned.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.Transaction;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.SalesByStoreSummaryReport
{
    public class SalesByStoreSummaryReportItemViewModel : NotificationObject<DailyTransactionListItemDto>, IBaseListItemModel
    {
        #region Private Members

        private bool _selected;
        private WeakReferenceEx<SalesByStoreSummaryReportViewModel> _parentViewModel = null; 
        #endregion

        #region Commands

        #endregion

        #region Public Properties

        /// <summary>
        /// Not backed by Model, so it stays null unless the caller copies the DTO's Id in.
        /// </summary>
        public long? Id { get; set; }

        public SalesByStoreSummaryReportViewModel ParentViewModel
        {
            get => this._parentViewModel?.Target;
            set
            {
                this._parentViewModel = new WeakReferenceEx<SalesByStoreSummaryReportViewModel>(value);
            }
        }

        public string WarehouseName => Model.WarehouseName;
        /// <summary>
        /// NetSales reads the DTO's DailyNetSales field.
        /// </summary>
        public decimal? NetSales => Model.DailyNetSales;
        public decimal? TotalGiftCards => Model.TotalGiftCards;
        public decimal? TotalVoucherSales => Model.TotalVoucherSales;
        public decimal? Total => Model.Total;

        public bool Selected => this._selected;

        public void SetSelection(bool value)
        {
            this._selected = value;
            this.RaisePropertyChanged(() => this.Selected);
        }

        #endregion

        #region ctor

        #endregion

        #region Public Methods

        #endregion
    }
}
