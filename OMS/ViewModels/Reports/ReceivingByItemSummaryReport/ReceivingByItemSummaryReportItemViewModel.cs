/*
 * Presents one item row of a receiving-by-item summary report by wrapping a
 * ReceivingByItemSummaryListItemDto and reading its values straight from Model. Only Id writes
 * back to the model, through SetProperty. The row keeps a reference to its parent report view
 * model and a selection flag of its own that the model does not carry.
 */
using System.Collections.Generic;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.Receiving;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Reports.ReceivingByItemSummaryReport
{
    public class ReceivingByItemSummaryReportItemViewModel : NotificationObject<ReceivingByItemSummaryListItemDto>, IBaseListItemModel
    {
        #region Fields

        /// <summary>
        /// Read through ParentViewModel's getter, which yields null until a parent has been
        /// assigned.
        /// </summary>
        private WeakReferenceEx<ReceivingByItemSummaryReportViewModel> _parentViewModel;
        private bool _selected;
        #endregion

        #region Properties

        public ReceivingByItemSummaryReportViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;

            // Every assignment builds a new wrapper, even when value is null.
            set => _parentViewModel = new WeakReferenceEx<ReceivingByItemSummaryReportViewModel>(value);
        }

        public long? Id
        {
            get => Model.Id;

            // The model's Id member and the model itself are passed to SetProperty, so the new
            // value goes into the DTO rather than a backing field.
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public string ItemName => Model.Name;

        public string ItemDescription => Model.ItemDescription;

        public string UomAbbreviation => Model.UomAbbreviation;

        /// <summary>
        /// The list properties return the model's own list references, so changes made through them
        /// change the DTO.
        /// </summary>
        public IList<OMS.Models.Shared.Base.NameDto> PurchaseOrderDates => Model.PurchaseOrderDates;

        public IList<OMS.Models.Shared.Base.NameDto> PurchaseOrders => Model.PurchaseOrders;

        public IList<OMS.Models.Shared.Base.NameDto> Slts => Model.Slts;

        public IList<OMS.Models.Shared.Base.NameDto> Vendors => Model.Vendors;

        public IList<OMS.Models.Shared.Base.NameDto> VendorPoNumbers => Model.VendorPoNumbers;

        public IList<OMS.Models.Shared.Base.NameDto> ExpectedDates => Model.ExpectedDates;

        public decimal? QtyOnPurchaseOrder => Model.QtyOnPurchaseOrder;

        public decimal? OpenQty => Model.OpenQty;

        public decimal? PurchaseOrderAmount => Model.PurchaseOrderAmount;

        public decimal? POOpenAmount => Model.POOpenAmount;

        public decimal? ReceivedAmount => Model.ReceivedAmount;

        public IList<OMS.Models.Shared.Base.NameDto> PurchaseOrderStatuses => Model.PurchaseOrderStatuses;
        public decimal? ReceivedQty => Model.ReceivedQty;

        public decimal? QtyReturnedFromVendor => Model.QtyReturnedFromVendor;

        public decimal? AmountReturnedFromVendor => Model.AmountReturnedFromVendor;

        public decimal? SoldQty => Model.SoldQty;

        public decimal? AvailableInStockQty => Model.AvailableInStockQty;

        public decimal? AllocatedQty => Model.AllocatedQty;

        public decimal? RequestedQty => Model.RequestedQty;

        public decimal? LandedCost => Model.LandedCost;

        public decimal? TotalCostInStock => Model.TotalCostInStock;

        public decimal? TotalAmountInStock => Model.TotalAmountInStock;

        /// <summary>
        /// Read-only from outside, so a binding cannot change selection; callers must use
        /// SetSelection.
        /// </summary>
        public bool Selected => _selected;

        public void SetSelection(bool value)
        {
            // The notification is raised on every call, even when value equals the current state.
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }

        #endregion

    }
}
