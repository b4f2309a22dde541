/*
 * Wraps one receiving-by-vendor detail report row (the DTO held in Model) for binding, exposing
 * its fields mostly as read-only pass-through properties. Selection state lives in this item, not
 * in the DTO. Setting the public Selected property updates that state and then notifies the parent
 * report view model. Setting it through ISelectableItemViewModel updates the state without
 * notifying the parent.
 */
using System.Collections.Generic;
using dto = OMS.Models.Shared.Reports.Receiving.ReceivingByVendorDetailListItemDto;
using OMS.Shared.Common;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Reports.ReceivingByVendorDetailReport
{
    public class ReceivingByVendorDetailReportItemViewModel : MireDex.Client.ViewModels.NotificationObject<dto>, IBaseListItemModel, ISelectableItemViewModel
    {
        #region [====== Fields ======]
        /// <summary>
        /// The parent is held through WeakReferenceEx rather than directly. ParentViewModel returns
        /// null while this field was never assigned, so callers use null-conditional access.
        /// </summary>
        WeakReferenceEx<ReceivingByVendorDetailReportViewModel> _parentViewModel = null;
        private bool _selected = false;
        #endregion [====== Fields ======]

        #region [====== Properties ======]
        public ReceivingByVendorDetailReportViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<ReceivingByVendorDetailReportViewModel>(value); }
        }

        /// <summary>
        /// Id is the only property with a setter. Writes go through SetProperty against Model,
        /// while the other properties only read Model.
        /// </summary>
        public long? Id { get => Model.Id; set => SetProperty(() => Id, () => Model.Id, Model, value); }

        public BusinessObjectType OrderType
        {
            get => Model.OrderType;
        }

        /// <summary>
        /// The list properties return the DTO's own list instances as they are, and may be null if
        /// the DTO holds null.
        /// </summary>
        public IList<NameDto> PurchaseOrderDates
        {
            get => Model.PurchaseOrderDates;
        }

        public IList<NameDto> PurchaseOrders
        {
            get => Model.PurchaseOrders;
        }

        public IList<NameDto> Slts
        {
            get => Model.Slts;
        }

        public string VendorName
        {
            get => Model.VendorName;
        }

        public IList<NameDto> VendorPoNumbers
        {
            get => Model.VendorPoNumbers;
        }

        public IList<NameDto> ExpectedDates
        {
            get => Model.ExpectedDates;
        }

        public decimal? QtyOnPurchaseOrder
        {
            get => Model.QtyOnPurchaseOrder;
        }

        public decimal? OpenOnOrderQty
        {
            get => Model.OpenOnOrderQty;
        }

        public decimal? PurchaseOrderAmount
        {
            get => Model.PurchaseOrderAmount;
        }

        public decimal? ReceivedAmount
        {
            get => Model.ReceivedAmount;
        }

        public IList<NameDto> PurchaseOrderStatuses
        {
            get => Model.PurchaseOrderStatuses;
        }

        public string Number => Model.Number;

        public string ReferenceNumber
        {
            get => Model.ReferenceNumber;
        }

        public decimal? ReceivedQty
        {
            get => Model.ReceivedQty;
        }

        public decimal? ReturnQty
        {
            get => Model.ReturnQty;
        }

        public decimal? ReturnAmount
        {
            get => Model.ReturnAmount;
        }

        public decimal? OpenOnOrderAmount
        {
            get => Model.OpenOnOrderAmount;
        }

        public decimal? TotalExpenses
        {
            get => Model.TotalExpenses;
        }

        public decimal? LandedCost
        {
            get => Model.LandedCost;
        }

        public decimal? TotalCost
        {
            get => Model.TotalCost;
        }

        public string WarehouseName
        {
            get => Model.WarehouseName;
        }

        public decimal? VendorOpenBalance
        {
            get => Model.VendorOpenBalance;
        }

        /// <summary>
        /// The order matters: the field is set and change is raised before the parent's
        /// SelectionChanged runs, so the parent sees the new value. There is no equality check, so
        /// reassigning the same value still notifies both.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }

        #endregion [====== Properties ======]

        #region [====== Methods ======]
        #region ISelectableItemViewModel

        /// <summary>
        /// Updates the field and raises change notification only. The parent is never called from
        /// here.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// The interface setter goes straight to SetSelection, so selecting through the interface
        /// skips the parent's SelectionChanged, unlike the public Selected setter.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

        #endregion ISelectableItemViewModel
        #endregion [====== Methods ======]
    }
}
