/*
 * Wraps one row of the payments-by-rep summary report for display in a list. Rep name, customer
 * name and amount are read straight from the underlying model, and the id is written back to it
 * through SetProperty. The selection flag is kept in this object instead of the model. It raises a
 * change notification whether it is set through SetSelection or through the explicit
 * ISelectableItemViewModel setter.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.Payment;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.PaymentsByRepSummaryReport
{
    public class PaymentsByRepSummaryReportItemViewModel: NotificationObject<CustomerSalesRepSummaryPaymentsListItemDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
    {
        private WeakReferenceEx<PaymentsByRepSummaryReportViewModel> _parentViewModel;
        private bool _selected;

        public PaymentsByRepSummaryReportViewModel ParentViewModel
        {
            // Returns null until a parent has been assigned, because the wrapper field starts out
            // null.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<PaymentsByRepSummaryReportViewModel>(value);
        }    
        
        public long? Id
        {
            get => Model.Id;
            set => this.SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public string SalesRepName => Model.SalesRepName;
        public string CustomerName => Model.CustomerName;
        public decimal Amount => Model.Amount;

        public bool Selected => _selected;

        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
    }
}
