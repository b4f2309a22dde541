/*
 * Wraps one row of the bills-by-vendor detail report so a list can bind to it. Every display
 * property reads straight through to the wrapped DTO in Model, and only Id can be written back.
 * Selection is kept locally and changes only through SetSelection. The owning report view model is
 * kept in a WeakReferenceEx wrapper and read back through its Target.
 */
using OMS.Models.Shared.Reports.Vendor;
using OMS.Utils;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;

using MireDex.Client.ViewModels;

using System;

namespace OMS.ViewModels.Reports.BillsByVendorDetailReport
{
    public class BillsByVendorDetailReportItemViewModel : NotificationObject<BillsByVendorDetailListItemDto>, IBaseListItemModel
    {
        #region Fields
        private WeakReferenceEx<BillsByVendorDetailReportViewModel> _parentViewModel;

        private bool _selected;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Returns null until a parent has been assigned. Assigning always creates a new wrapper,
        /// even for a null value.
        /// </summary>
        public BillsByVendorDetailReportViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<BillsByVendorDetailReportViewModel>(value);
        }

        /// <summary>
        /// Writes go through SetProperty with the Model.Id accessor, so the value is stored on the
        /// DTO rather than in a field of this class.
        /// </summary>
        public long? Id
        {
            get => Model.Id;
            set => this.SetProperty(() => Id, () => Model.Id, Model, value);
        }

        /// <summary>
        /// These getters dereference Model directly, so Model must be assigned before any binding
        /// reads them.
        /// </summary>
        public BusinessObjectType? OrderType => Model.TransactionType;

        public DateTime? OrderDate => Model.OrderDate;

        public string OrderNumber => Model.Number;

        public string VendorName => Model.VendorName;

        public decimal? OrderTotal => Model.OrderTotal;

        public decimal? OpenBalance => Model.OpenBalance;

        public string WarehouseName => Model.WarehouseName;
        public bool Selected => _selected;
        #endregion Properties

        #region Methods
        /// <summary>
        /// Raises the change for Selected only. It does not tell the parent list, so the caller
        /// must do that itself.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }
        #endregion Methods
    }
}
