/*
 * Wraps one row of the purchase-order items report so it can be bound. Each display property reads
 * straight from the DTO in Model, so replacing Model changes what they return, and the parent
 * report is held only through a weak reference. Selection lives in a private flag that only
 * SetSelection changes. The ISelectableItemViewModel setter routes through SetSelection and
 * touches nothing beyond this row.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Schedule;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.PurchaseOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using System;

namespace OMS.ViewModels.Reports.PurchaseOrderItemsReport
{
    public class PurchaseOrderItemsReportItemViewModel : NotificationObject<PurchaseOrderItemsReportListItemDto>, IBaseListItemModel, ISelectableItemViewModel
    {
        #region Fields

        private WeakReferenceEx<PurchaseOrderItemsReportViewModel> _parentViewModel;
        private bool _selected;

        #endregion


        #region Properties
        public PurchaseOrderItemsReportViewModel ParentViewModel
        {
            // Null when no parent has ever been assigned.
            get => _parentViewModel?.Target;
            set
            {
                _parentViewModel = new WeakReferenceEx<PurchaseOrderItemsReportViewModel>(value);
            }
        }

        public long? Id
        {
            get => Model.Id;
            // The only property that writes back into the DTO; the others are read-only
            // pass-throughs.
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public string Number => Model.Number;

        public string ItemName => Model.ItemName;

        public decimal Qty => Model.Qty;

        public DateTime? ExpectedDate => Model.ExpectedDate;

        public string WarehouseName => Model.WarehouseName;

        public bool Selected => _selected;
        #endregion

        /// <summary>
        /// Stores the flag and raises Selected, so a bound checkbox follows changes made in code.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// Explicit implementation, so code that sees only the interface can set selection while
        /// the public Selected stays read-only.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }
    }
}
