/*
 * Wraps one row of the payments-by-vendor summary report for list binding. It exposes the vendor
 * name and payment amount straight from the model, and keeps a local selection flag that raises
 * change notification whenever it is set.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.Payment.Vendor;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.PaymentsByVendorSummaryReport
{
    public class PaymentsByVendorSummaryReportItemViewModel : NotificationObject<PaymentByVendorSummaryListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        private WeakReferenceEx<PaymentsByVendorSummaryReportViewModel> _parentViewModel;
        private bool _selected;

        public PaymentsByVendorSummaryReportViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<PaymentsByVendorSummaryReportViewModel>(value);
        }

        public long? Id
        {
            get => Model.Id;
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public string VendorName => Model.VendorName;

        public decimal? TotalPayments => Model.Amount;

        public bool Selected => _selected;

        /// <summary>
        /// Sets the flag and notifies listeners. The explicit interface Selected setter also lands
        /// here, so both paths raise the same change.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
    }
}
