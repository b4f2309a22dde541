/*
 * Wraps one vendor balance detail row, a VendorBalanceDetailReportItemDto, as a bindable list
 * item. Most properties read straight through to Model, Id also writes back to it, and selection
 * state lives only in this wrapper. The row keeps its owning VendorBalanceDetailReportViewModel
 * inside a WeakReferenceEx wrapper.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.VendorBalanceDetail;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using System;

namespace OMS.ViewModels.Reports.VendorBalanceDetailReport
{
    public class VendorBalanceDetailReportItemViewModel : NotificationObject<VendorBalanceDetailReportItemDto>, IBaseListItemModel
    {
        private WeakReferenceEx<VendorBalanceDetailReportViewModel> _parentViewModel;
        public VendorBalanceDetailReportViewModel ParentViewModel
        {
            // Returns null until ParentViewModel has been assigned, because the wrapper field
            // starts out null.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<VendorBalanceDetailReportViewModel>(value);
        }

        public long? Id
        {
            get => Model.Id;
            set => Model.Id = value;
        }
        public string Vendor => Model.VendorName;

        public BusinessObjectType OrderType => Model.Type;
        /// <summary>
        /// True only for invoices, bills and vendor credits; every other document type reports
        /// false.
        /// </summary>
        public bool CanShowQuickView => Model.Type == BusinessObjectType.Invoice || Model.Type == BusinessObjectType.Bill
            || Model.Type == BusinessObjectType.VendorCredit;
        public DateTime? Date => Model.Date;

        public string Number => Model.Number;

        public decimal? OrderTotal => Model.Amount;

        public decimal? OpenBalance => Model.OpenBalance;

        public DateTime? DueDate => Model.DueDate;

        public int Aging => Model.Aging;

        private bool _selected;
        public bool Selected => _selected;

        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }
    }
}
