/*
 * Holds the editable header of an item receipt: numbers, vendor, dates, warehouse, totals,
 * delivery window and flags, plus notes, brands, categories, packing items, addresses, custom
 * dictionaries and custom fields. Related records are carried only as ids, unlike the read-side
 * DTO, which also holds nested vendor, warehouse and payment-term objects.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.ItemReceipt;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.ItemReceipt
{
    public class ItemReceiptContract : ITargetNotes, IContainsWarehouseContract, IBrandRelation, ICategoryRelation, IContainsCustomDictionary, IIdModel, IContainsCustomFields, IHaveAddress
    {
        /// <summary>
        /// Only OrderAddresses starts as an empty list; every other collection stays null until
        /// assigned, so code reading Notes, Brands, PackingItems or the custom lists must allow for
        /// null.
        /// </summary>
        public ItemReceiptContract()
        {
            OrderAddresses = new List<OrderAddressDto>();
        }

        public long? Id { get; set; }

        public string Number { get; set; }

        public string ReferenceNumber { get; set; }

        public long? VendorId { get; set; }

        /// <summary>
        /// Not nullable, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime ReceiveReturnDate { get; set; }

        public ItemReceiptType Type { get; set; }

        public string TermsAndConditions { get; set; }

        public decimal SubTotal { get; set; }

        public decimal Total { get; set; }

        /// <summary>
        /// A plain stored string with no fallback to OrderAddresses, unlike the DTO's property of
        /// the same name.
        /// </summary>
        public string ShippingAddress { get; set; }

        public string TruckingInfo { get; set; }

        public long? WarehouseId { get; set; }

        public long? PaymentTermId { get; set; }

        public bool Consignment { get; set; }

        public DateTime? DeliveryDate { get; set; }

        /// <summary>
        /// DeliveryDateFrom and DeliveryDateTo are separate nullable bounds next to the single
        /// DeliveryDate, so either bound can be absent.
        /// </summary>
        public DateTime? DeliveryDateFrom { get; set; }

        public DateTime? DeliveryDateTo { get; set; }

        public ItemReceiptPartialReceiveActionType PartialReceiveActionType { get; set; }

        public bool IsDropShipMode { get; set; }

        public DateTime? ActualInvoiceAndBillDate { get; set; }

        public IList<OrderNoteDto> Notes { get; set; }

        public List<BrandDto> Brands { get; set; }

        public List<NameDescriptionDto> Categories { get; set; }

        public IList<ItemReceiptPackingItemDto> PackingItems { get; set; }

        public IList<OrderAddressDto> OrderAddresses { get; set; }

        public OrderAddressDto CustomerBillingAddress { get; set; }

        public string UniqueId { get; set; }

        public long? OrderChecklistId { get; set; }

        public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }

        public IList<CustomFieldValueModel> CustomFields { get; set; }

        public long? TransferToWarehouseId { get; set; }

        public bool LinkItemsToVendor { get; set; }
    }
}
