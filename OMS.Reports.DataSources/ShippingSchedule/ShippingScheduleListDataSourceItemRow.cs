/*
 * Flat row of the shipping schedule list report. Each row pairs order-level fields with the fields
 * of a single item: order numbers and dates, customer and store, payment totals, ship-to address,
 * routing, status texts and pallet counts on one side, and the item's name, description,
 * quantities, location and status on the other. It is the element type of the Items list on
 * ShippingScheduleListDataSourceRow. The class and every property carry the DevExpress
 * object-binding highlight attributes, and every member is a plain auto-property with no logic.
 */
using System;
using DevExpress.DataAccess.ObjectBinding;

namespace OMS.Reports.DataSources.ShippingSchedule
{
    [HighlightedClass]
    public class ShippingScheduleListDataSourceItemRow
    {
        [HighlightedMember]
        public long? Id { get; set; }

        [HighlightedMember]
        public string OrderNumber { get; set; }

        [HighlightedMember]
        public DateTime? OrderDate { get; set; }
        /// <summary>
        /// CreateDate is a non-nullable DateTime, unlike the other dates here, so a row built
        /// without it reports DateTime.MinValue rather than an empty value.
        /// </summary>
        [HighlightedMember]
        public DateTime CreateDate { get; set; }

        [HighlightedMember]
        public string CustomerPo { get; set; }

        [HighlightedMember]
        public string ShipOrderNumber { get; set; }

        /// <summary>
        /// ShipDate, DateOfShipping and RequestedShipDate are separate nullable dates, and nothing
        /// here derives one from another, so each must be set on its own.
        /// </summary>
        [HighlightedMember]
        public DateTime? ShipDate { get; set; }
        [HighlightedMember]
        public DateTime? DateOfShipping { get; set; }
        [HighlightedMember]
        public DateTime? RequestedShipDate { get; set; }

        [HighlightedMember]
        public string Customer { get; set; }

        [HighlightedMember]
        public string Store { get; set; }

        [HighlightedMember]
        public string ItemName { get; set; }

        [HighlightedMember]
        public string ItemDescription { get; set; }

        /// <summary>
        /// Item quantities are nullable decimals, so fractional quantities fit and a missing value
        /// stays null rather than zero.
        /// </summary>
        [HighlightedMember]
        public decimal? ItemQty { get; set; }

        [HighlightedMember]
        public decimal? ItemShipQty { get; set; }

        [HighlightedMember]
        public string ItemLocation { get; set; }

        [HighlightedMember]
        public string ItemStatus { get; set; }

        [HighlightedMember]
        public string PaymentTerm { get; set; }

        [HighlightedMember]
        public decimal? Total { get; set; }

        [HighlightedMember]
        public decimal? InvoiceTotal { get; set; }

        [HighlightedMember]
        public decimal? InvoiceOpenBalance { get; set; }

        /// <summary>
        /// AmountToCollect is typed as string, unlike the decimal money fields before it, so the
        /// report cannot sum it or format it as a decimal.
        /// </summary>
        [HighlightedMember]
        public string AmountToCollect { get; set; }

        [HighlightedMember]
        public string ShipToLineOne { get; set; }

        [HighlightedMember]
        public string ShipToLineTwo { get; set; }

        [HighlightedMember]
        public string ShipToLineThree { get; set; }

        [HighlightedMember]
        public string ShipToCity { get; set; }

        [HighlightedMember]
        public string ShipToState { get; set; }

        [HighlightedMember]
        public string ShipToZip { get; set; }

        [HighlightedMember]
        public string ShipToCountry { get; set; }

        [HighlightedMember]
        public string ShipToPhone { get; set; }

        [HighlightedMember]
        public string ShipToPhoneTwo { get; set; }

        /// <summary>
        /// PreShipping and ShippingSchedule are nullable dates with no default, like the other
        /// schedule dates in this row.
        /// </summary>
        [HighlightedMember]
        public DateTime? PreShipping { get; set; }
        [HighlightedMember]
        public DateTime? ShippingSchedule { get; set; }

        [HighlightedMember]
        public string Confirm { get; set; }

        [HighlightedMember]
        public string Zone { get; set; }

        [HighlightedMember]
        public string TruckAndDriver { get; set; }

        /// <summary>
        /// Stop is a nullable decimal rather than an integer, so the report receives it as a number
        /// that may be absent.
        /// </summary>
        [HighlightedMember]
        public decimal? Stop { get; set; }

        [HighlightedMember]
        public string OrderStatus { get; set; }

        [HighlightedMember]
        public string Note { get; set; }

        [HighlightedMember]
        public string InventoryStatus { get; set; }

        [HighlightedMember]
        public string PickedStatus { get; set; }

        [HighlightedMember]
        public string ProjectStatus { get; set; }

        [HighlightedMember]
        public string CarrierName { get; set; }

        [HighlightedMember]
        public string LtlStatus { get; set; }

        [HighlightedMember]
        public string CreditHold { get; set; }

        [HighlightedMember]
        public string Brand { get; set; }

        [HighlightedMember]
        public string Category { get; set; }

        [HighlightedMember]
        public DateTime? InventAvail { get; set; }

        [HighlightedMember]
        public string PurchaseOrderNumber { get; set; }

        [HighlightedMember]
        public string RefNumber { get; set; }

        /// <summary>
        /// Pallets, Cases and TotalQty are independent nullable decimals, and this type does not
        /// compute TotalQty from the item quantities.
        /// </summary>
        [HighlightedMember]
        public decimal? Pallets { get; set; }

        [HighlightedMember]
        public decimal? Cases { get; set; }

        [HighlightedMember]
        public decimal? TotalQty { get; set; }

        [HighlightedMember]
        public string PalletAssignStatus { get; set; }

        [HighlightedMember]
        public string CreatedBy { get; set; }

        [HighlightedMember]
        public string ShippingRouteNumber { get; set; }

        [HighlightedMember]
        public string Pickers { get; set; }
    }
}
