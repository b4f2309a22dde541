/*
 * Wraps one vendor row of the bills-by-vendor summary report for list binding. Vendor name and the
 * three amounts are read-only pass-throughs to the wrapped DTO, and Id writes back into it.
 * Selection lives in a local flag that only SetSelection changes. The summary report view model
 * sets itself as ParentViewModel and Model right after resolving each instance.
 */
using OMS.Models.Shared.Reports.Vendor;
using OMS.Utils;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

using MireDex.Client.ViewModels;


namespace OMS.ViewModels.Reports.BillsByVendorSummaryReport
{
    public class BillsByVendorSummaryReportItemViewModel : NotificationObject<BillsByVendorSummaryListItemDto>, IBaseListItemModel
    {
        #region Fields
        private WeakReferenceEx<BillsByVendorSummaryReportViewModel> _parentViewModel;

        private bool _selected;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Returns null until assigned. MapSearchResultToItems in the report view model sets this
        /// before Model.
        /// </summary>
        public BillsByVendorSummaryReportViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<BillsByVendorSummaryReportViewModel>(value);
        }

        public long? Id
        {
            get => Model.Id;
            set => this.SetProperty(() => Id, () => Model.Id, Model, value);
        }

        /// <summary>
        /// Comes from the DTO's Name, not a vendor-specific field. The amounts below stay nullable,
        /// as they are on the DTO.
        /// </summary>
        public string VendorName => Model.Name;

        public decimal? TotalBills => Model.TotalBills;

        public decimal? TotalCredits => Model.TotalCredits;

        public decimal? TotalAmount => Model.Total;

        public bool Selected => _selected;
        #endregion Properties

        #region Methods
        /// <summary>
        /// Only updates this row. BillsByVendorSummaryReportViewModel.SelectionChanged must be
        /// called afterwards to recompute SelectAll and command states.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }
        #endregion Methods
    }
}
