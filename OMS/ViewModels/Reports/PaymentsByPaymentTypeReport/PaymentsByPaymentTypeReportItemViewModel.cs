/*
 * Wraps one payment-type row of the payments report for display, exposing its id, a readable
 * payment type name and amount, plus a parent-report link and a selection flag that raises change
 * notifications.
 */
using MireDex.Client.ViewModels;
using OMS.Shared.Common;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.PaymentsByPaymentTypeReport
{
    public class PaymentsByPaymentTypeReportItemViewModel : NotificationObject<OMS.Models.Shared.Reports.Payment.PaymentsByPaymentTypeListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        private WeakReferenceEx<PaymentsByPaymentTypeReportViewModel> _parentViewModel;

        public PaymentsByPaymentTypeReportViewModel ParentViewModel
        {
            get
            {
                // Returns null until a parent has been assigned.
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<PaymentsByPaymentTypeReportViewModel>(value);
            }
        }

        public long? Id
        {
            // The setter writes straight into Model.Id through SetProperty.
            get => Model.Id; set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public string PaymentTypeName
        {
            get
            {
                // The display text comes from the enum's description.
                return Model.PaymentType.GetEnumDescription();
            }
        }

        public decimal Amount
        {
            get
            {
                return Model.Amount;
            }
        }

        private bool _selected;
        public bool Selected => _selected;

        /// <summary>
        /// The public Selected property is read-only, so selection changes go through here and
        /// always notify.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// The interface setter routes through SetSelection, so it notifies too.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
    }
}
