/*
 * Wraps one row of the daily vendor payments summary for list binding. The row's date and payment
 * amount come straight from the model, and the parent list is held through WeakReferenceEx.
 * Selection is a local flag whose changes are announced through RaisePropertyChanged.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.Payment.Vendor;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using System;

namespace OMS.ViewModels.Reports.PaymentsDailyVendorSummaryReport
{
    public class PaymentsDailyVendorSummaryReportItemViewModel : NotificationObject<PaymentDailySummaryVendorListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        private WeakReferenceEx<PaymentsDailyVendorSummaryReportViewModel> _parentViewModel;
        private bool _selected;

        public PaymentsDailyVendorSummaryReportViewModel ParentViewModel
        {
            // Returns null until a parent has been assigned, because the field starts unset and
            // the null-conditional short-circuits.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<PaymentsDailyVendorSummaryReportViewModel>(value);
        }

        public long? Id
        {
            get => Model.Id;
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public DateTime? Date => Model.Date;

        public decimal? TotalPayments => Model.Amount;

        public bool Selected => _selected;

        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
    }
}
