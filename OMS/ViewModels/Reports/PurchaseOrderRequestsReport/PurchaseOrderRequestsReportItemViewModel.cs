/*
 * Wraps one row of the purchase-order requests report for binding. The display properties pass
 * straight through to the DTO in Model, the Id setter writes back through SetProperty, and the
 * parent report is held by a weak reference. Selection is kept in a private flag. The
 * ISelectableItemViewModel setter changes that flag and then calls the parent's SelectionChanged,
 * so the report can recompute its select-all state.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Schedule;
using OMS.Models.Shared.Reports.PurchaseOrder;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using System;

namespace OMS.ViewModels.Reports.PurchaseOrderRequestsReport
{
    public class PurchaseOrderRequestsReportItemViewModel : NotificationObject<PORequestReportListItemDto>, IBaseListItemModel, ISelectableItemViewModel
    {
        #region Fields

        private WeakReferenceEx<PurchaseOrderRequestsReportViewModel> _parentViewModel;
        private bool _selected;

        #endregion


        #region Properties
        public PurchaseOrderRequestsReportViewModel ParentViewModel
        {
            // Null when no parent has ever been assigned.
            get => _parentViewModel?.Target;
            set
            {
                _parentViewModel = new WeakReferenceEx<PurchaseOrderRequestsReportViewModel>(value);
            }
        }

        public long? Id
        {
            get => Model.Id;
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }
        
        /// <summary>
        /// Named OrderDate here but read from the DTO's Date.
        /// </summary>
        public DateTime? OrderDate => Model.Date;

        public string SourceNumber => Model.SourceNumber;

        public string VendorName => Model.VendorName;

        public string ItemName => Model.ItemName;

        public string ItemDescription => Model.Description;

        public decimal? ItemQty => Model.ItemQty;

        public decimal? ItemCost => Model.ItemCost;

        public decimal? TotalAmount => Model.TotalAmount;

        public decimal? OrderAmount => Model.OrderAmount;

        public string WarehouseName => Model.WarehouseName;

        public bool Selected => _selected;
        #endregion

        /// <summary>
        /// Changes only this row and raises Selected; on its own it does not tell the parent.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// SetSelection runs first so that the parent's recount with Items.All sees this row's new
        /// value; when there is no parent the call is skipped.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }
    }
}
