/*
 * Wraps one PaymentDailySummaryListItemDto as a selectable row of the daily payment summary
 * report, exposing its id, date and amount. It holds only a weak reference back to its parent
 * report view model. Selection goes through SetSelection, which raises the change notification;
 * the ISelectableItemViewModel setter routes to the same method.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.Payment;
using OMS.Shared.Common;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base;
using System;
using System.Linq.Expressions;

namespace OMS.ViewModels.Reports.DailyPaymentSummaryReport
{
    public class DailyPaymentSummaryReportItemViewModel : NotificationObject<PaymentDailySummaryListItemDto>, IBaseListItemModel,
        IIdModel, ISelectableItemViewModel
    {
        /// <summary>
        /// Weak, so a row left in a list does not keep the parent report alive; ParentViewModel
        /// returns null when none was set.
        /// </summary>
        private WeakReferenceEx<DailyPaymentSummaryReportViewModel> _parentViewModel;
        public DailyPaymentSummaryReportViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<DailyPaymentSummaryReportViewModel>(value);
        }

        public long? Id
        {
            get => Model.Id;
            set => this.SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public DateTime? Date => Model.Date;
        public decimal TotalPayments => Model.Amount;

        private bool _selected;
        public bool Selected => _selected;
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// Explicit interface setter, so selecting through the interface still raises the Selected
        /// notification.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
    }
}
