/*
 * One item line for shipping scans. It gives the item's identity, barcodes and part number, then
 * the ship order, ship order item, pick order item and optional package it belongs to. It also
 * holds the customer, quantity, tracking number, unit and location, whether, when and by whom it
 * was scanned, and the carrier. It implements IBrandRelation and carries its brands as a list.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Interfaces;

namespace OMS.Models.Shared.ShippingScanLog
{
    public class ScanShippingItemListDto : BaseDto, IBrandRelation
    {
        public long ItemId { get; set;}
        public string ItemName { get; set;}
        public string ItemBarcode { get; set;}
        public string ItemBarcodeForPrint { get; set;}
        public string Description { get; set;}
        public string ManufacturerPartNumber { get; set; }

        public long ShipOrderId { get; set;}
        public string ShipOrderNumber { get; set;}
        public long ShipOrderItemId { get; set;}
        public long PickOrderItemId { get; set;}
        public long? ShipOrderItemPackageId { get; set;}
        public string CustomerName { get; set; }

        public decimal Qty { get; set;}
        public string TrackingNumber { get; set; }
        public string UnitOfMeasure { get; set;}
        public string InventoryLocation { get; set;}
        /// <summary>
        /// Scanned and ScanDate are separate properties and nothing here ties them together, so a
        /// scanned row can still carry a null date.
        /// </summary>
        public bool Scanned { get; set;}
        public DateTime? ScanDate { get; set;}
        public string User { get; set;}
        public CarrierType CarrierType { get; set; }

        public Guid InternalIdentifier { get; set; }
        public List<BrandDto> Brands { get; set; }
    }
}
