/*
 * Wraps an ItemStockPackingDto as one selectable row in a stock packing list. Its stock, cost,
 * lot, location, damage and expiration fields are exposed as read-only pass-through properties. It
 * also serves as an IShipmentLoadTrackingOrder, taking both the order id and the business object
 * type from the model. Unlike the incoming purchase-order row, it does not fix the type, so one
 * list can mix kinds of records. Model must be set before any pass-through property is read, or
 * the read throws NullReferenceException. Only SltOrders raises a change notification.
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
    public class ItemStockPackingListItemViewModel : ValidationViewModel, IShipmentLoadTrackingOrder
    {
        private IList<NameDto> _sltOrders;
        
        private ItemStockPackingDto _model;
        
        public ItemStockPackingListItemViewModel(
            IValidationManager validationManager,
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams
            ) : base(validationManager, navigationManager, messenger, viewParams)
        {
        }

        /// <summary>
        /// No change notification is raised here, so a view bound to Selected learns of changes
        /// made in code only by re-reading.
        /// </summary>
        public bool Selected { get; set; }
        
        /// <summary>
        /// Assigning a new model raises no property change for the pass-through properties.
        /// </summary>
        public ItemStockPackingDto Model
        {
            get { return _model; }
            set { _model = value; }
        }

        public long? Id => Model.Id;
        /// <summary>
        /// The order id used for shipment-load tracking is the record's own Id, so Id and OrderId
        /// always return the same value.
        /// </summary>
        public long? OrderId => Model.Id;
        
        public string Name => Model.Name;
        public string ExtendedName => Model.ExtendedName;
        /// <summary>
        /// Taken from the model rather than fixed, so each row reports the kind of record it
        /// actually wraps.
        /// </summary>
        public BusinessObjectType BusinessObjectType => Model.BusinessObjectType;

        public decimal Qty => Model.Qty;
        public decimal InStock => Model.InStock;
        public decimal Available => Model.Available;
        public decimal Allocated => Model.Allocated;
        public decimal DamagedQty => Model.DamagedQty;
        
        public decimal? ItemCost => Model.ItemCost;
        public decimal? LandedCost => Model.LandedCost;
        public decimal? LandedCostPerQty => Model.LandedCostPerQty;
        public decimal? Total => Model.Total;
        
        public DateTime CreateDate => Model.CreateDate;
        
        public string Lot => Model.Lot;
        public string Case => Model.Case;

        public string Warehouse => Model.Warehouse;
        public string Location => Model.Location;
        
        /// <summary>
        /// These damage fields are passed through as-is. Any deriving of warnings or tooltips is
        /// left to the model.
        /// </summary>
        public bool HasDamaged => Model.HasDamaged;
        public string GradeOfDamageStr => Model.GradeOfDamageStr;
        public string[] GradeOfDamage => Model.GradeOfDamage;
        
        public long? UnitOfMeasureId => Model.UnitOfMeasureId;

        public bool ShowDamagedWarning => Model.ShowDamagedWarning;
        public string DamagedToolTip => Model.DamagedToolTip;
        
        public long? ItemId => Model.ItemId;
        
        public DateTime? ExpirationDate => Model.ExpirationDate;
        public IList<NameDto> SltOrders
        {
            get { return _sltOrders; }
            // Raises a change notification when a new list is assigned. Changes inside the
            // existing list are not signalled here.
            set { _sltOrders = value; RaisePropertyChanged(() => SltOrders); }
        }
    }
}
