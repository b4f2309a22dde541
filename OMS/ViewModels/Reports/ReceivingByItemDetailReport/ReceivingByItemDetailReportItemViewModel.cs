/*
 * Wraps one detail row of the receiving-by-item report for display in a grid, exposing the row's
 * fields as read-only pass-through properties. It holds a weak reference to the report view model
 * and tells it when the row's selection changes. Selection state lives on this wrapper, not in the
 * wrapped row. SetSelection updates and announces the state without calling the parent, while the
 * Selected setter adds that callback.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Reports.Receiving;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace OMS.ViewModels.Reports.ReceivingByItemDetailReport
{
    public class ReceivingByItemDetailReportItemViewModel : NotificationObject<ReceivingByItemDetailListItemDto>, IBaseListItemModel
    {
        /// <summary>
        /// Held weakly so a row does not keep the report alive; code reading ParentViewModel must
        /// allow for null, as Selected does.
        /// </summary>
        private WeakReferenceEx<ReceivingByItemDetailReportViewModel> _parentViewModel;
        /// <summary>
        /// Starts unticked and is kept only here, so it is not part of the wrapped row.
        /// </summary>
        private bool _selected = false;

        public ReceivingByItemDetailReportViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            // Each assignment replaces the wrapper, including when assigning null.
            set => _parentViewModel = new WeakReferenceEx<ReceivingByItemDetailReportViewModel>(value);
        }

        public long? Id
        {
            get => Model.Id;
            // Only Id has a setter, and it goes through SetProperty against Model; the other
            // properties read Model directly and raise no notification of their own.
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public BusinessObjectType OrderType => Model.OrderType;
        public string ItemName => Model.ItemName;
        public string ItemDescription => Model.ItemDescription;
        public string UomAbbreviation => Model.UomAbbreviation;
        public IList<OMS.Models.Shared.Base.NameDto> PurchaseOrderDates => Model.PurchaseOrderDates;
        public IList<OMS.Models.Shared.Base.NameDto> PurchaseOrders => Model.PurchaseOrders;
        public IList<OMS.Models.Shared.Base.NameDto> Slts => Model.Slts;
        public IList<OMS.Models.Shared.Base.NameDto> Vendors => Model.Vendors;
        public IList<OMS.Models.Shared.Base.NameDto> VendorPoNumbers => Model.VendorPoNumbers;
        public IList<OMS.Models.Shared.Base.NameDto> ExpectedDates => Model.ExpectedDates;
        public decimal? QtyOnPurchaseOrder => Model.QtyOnPurchaseOrder;
        public decimal? OpenOnOrderQty => Model.OpenOnOrderQty;
        public decimal? PurchaseOrderAmount => Model.PurchaseOrderAmount;
        public decimal? POOpenAmount => Model.POOpenAmount;
        public decimal? ReceivedAmount => Model.ReceivedAmount;
        public IList<OMS.Models.Shared.Base.NameDto> PurchaseOrderStatuses => Model.PurchaseOrderStatuses;
        public string Number => Model.Number;
        public string ReferenceNumber => Model.ReferenceNumber;
        public decimal? ReceivedQty => Model.ReceivedQty;
        public decimal? ReturnQty => Model.ReturnQty;
        public decimal? ReturnAmount => Model.ReturnAmount;
        public decimal? LandedCost => Model.LandedCost;
        public decimal? TotalCost => Model.TotalCost;
        public decimal? AvailableInStockQty => Model.AvailableInStockQty;
        public decimal? AllocatedQty => Model.AllocatedQty;
        public decimal? TotalCostInStock => Model.TotalCostInStock;
        public decimal? TotalSold => Model.TotalSold;
        public string WarehouseName => Model.WarehouseName;

        /// <summary>
        /// A tick in the grid goes through SetSelection, so the change notification is raised,
        /// and tells the report.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }

        /// <summary>
        /// Unlike the Selected setter, this does not call the parent's SelectionChanged.
        /// </summary>
        public void SetSelection(bool value)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }
    }
}
