/*
 * Wraps an ItemIncomingPoInfoDto as one selectable row in a list of incoming purchase-order
 * information. Its fields are exposed as read-only pass-through properties. The row also serves as
 * an IShipmentLoadTrackingOrder by reporting a fixed PurchaseOrder business type and using the
 * purchase order id as its order id. Model must be assigned before any pass-through property is
 * read, or the read throws NullReferenceException. SltOrders is the only property that raises a
 * change notification, and it is filled separately from the model.
 */
using System;
using System.Collections.Generic;

using MireDex.Client.ViewModels;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using OMS.Shared.Common.Enums;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Item;
using OMS.Domain.Models.ShipOrders;
using OMS.UnitOfMeasure.Models;

namespace OMS.ViewModels.Item.ItemStockPackingPanel
{
    public class ItemIncomingPoInfoListItemViewModel : ValidationViewModel, IShipmentLoadTrackingOrder
    {
        private IList<NameDto> _sltOrders;

        private ItemIncomingPoInfoDto _model;

        public ItemIncomingPoInfoListItemViewModel(
            IValidationManager validationManager,
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams
            ) : base(validationManager, navigationManager, messenger, viewParams)
        {
        }

        /// <summary>
        /// Plain auto-property with no change notification, so the view model raises no
        /// notification when Selected is set in code.
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// Replacing the model raises no property change, so bound views keep showing the old
        /// values until they re-read them.
        /// </summary>
        public ItemIncomingPoInfoDto Model
        {
            get { return _model; }
            set { _model = value; }
        }

        /// <summary>
        /// Always PurchaseOrder, whatever the model holds, because every row here stands for a
        /// purchase order.
        /// </summary>
        public BusinessObjectType BusinessObjectType => BusinessObjectType.PurchaseOrder;

        /// <summary>
        /// The order id for shipment-load tracking is the purchase order id, so OrderId and
        /// PurchaseOrderId always match.
        /// </summary>
        public long? OrderId => Model.PurchaseOrderId;

        public long? PurchaseOrderId => Model.PurchaseOrderId;
        public string PurchaseOrderNumber => Model.PurchaseOrderNumber;
        public NameDto PurchaseOrder => Model.PurchaseOrder;
        public string Vendor => Model.Vendor;
        public long? WarehouseId => Model.WarehouseId;
        public string Warehouse => Model.Warehouse;
        public decimal Qty => Model.Qty;
        public decimal ReceivedQty => Model.ReceivedQty;
        public decimal RequestedQty => Model.RequestedQty;
        public decimal RequestReceivedQty => Model.RequestReceivedQty;
        public decimal ReceivedToStockQty => Model.ReceivedToStockQty;
        public decimal ToStockQty => Model.ToStockQty;
        public decimal ItemCost => Model.ItemCost;
        public decimal? LandedCost => Model.LandedCost;
        public decimal? Total => Model.Total;
        public long? UnitOfMeasureId => Model.UnitOfMeasureId;
        public UnitOfMeasureDto UnitOfMeasure => Model.UnitOfMeasure;
        public string UnitOfMeasureAbbreviation => Model.UnitOfMeasureAbbreviation;
        public DateTime? Date => Model.Date;
        public bool IsExpectedDate => Model.IsExpectedDate;
        public IList<NameDto> SltOrders
        {
            get { return _sltOrders; }
            // Raises a change notification so a view bound to the list picks up a newly assigned
            // collection. Adding items to the existing list raises nothing here.
            set { _sltOrders = value; RaisePropertyChanged(() => SltOrders); }
        }
    }
}
