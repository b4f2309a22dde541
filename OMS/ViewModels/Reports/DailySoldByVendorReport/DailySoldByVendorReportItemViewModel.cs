/*
 * Wraps one DailySoldByVendorListItemDto as a row in the daily sold-by-vendor report, exposing its
 * fields as read-only properties that read straight from Model. Only Id writes back, through
 * SetProperty into Model.Id. The owning report view model is held weakly, and the row's selection
 * flag changes only through SetSelection, which also raises the change notice.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Reports.Transaction;
using OMS.Models.Shared.Reports.Vendor;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using System;

namespace OMS.ViewModels.Reports.DailySoldByVendorReport
{
    public class DailySoldByVendorReportItemViewModel : NotificationObject<DailySoldByVendorListItemDto>, IBaseListItemModel
    {
        /// <summary>
        /// Held through a weak reference, so ParentViewModel returns null once the parent is gone
        /// or was never assigned.
        /// </summary>
        private WeakReferenceEx<DailySoldByVendorReportViewModel>? _parentViewModel;

        private bool _selected;

        public DailySoldByVendorReportViewModel? ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<DailySoldByVendorReportViewModel>(value); }
        }
        
        public long? Id
        {
            get => Model.Id;
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public bool Selected => _selected;
        public DateTime? Date => Model.Date;
        public string Name => Model.Name;
        public string ManufacturerPartNumber => Model.ManufacturerPartNumber;
        public string Description => Model.Description;
        public decimal SoldQty => Model.SoldQty;
        public decimal ReturnQty => Model.ReturnQty;
        public decimal Qty => Model.Qty;
        public decimal SaleAmount => Model.SaleAmount;
        public decimal ReturnAmount => Model.ReturnAmount;
        public decimal Discount => Model.Discount;
        public decimal TotalAmount => Model.TotalAmount;
        public string VendorName => Model.VendorName;

        public long? VendorId => Model.VendorId;

        /// <summary>
        /// Selected has no setter, so this is the one path that changes selection and notifies
        /// bindings.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }
    }
}
