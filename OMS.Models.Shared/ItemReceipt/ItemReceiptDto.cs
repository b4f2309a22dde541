/*
 * Read model of an item receipt used for display, JSON output and email templates. Foreign-key ids
 * are marked JsonIgnore, while the matching nested objects (vendor, warehouse, payment term,
 * checklist, transfer warehouse) are serialized in their place. Properties tagged with
 * EmailShortcut types are bound to those shortcuts. VendorName and ShippingAddress are derived
 * from other members when read.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Tags;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.ItemReceipt;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Emails;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.ItemReceipt
{
    public class ItemReceiptDto : BaseDto, ITargetNotes, IBrandRelation, ICategoryRelation, IHaveAddress, IEmailWithVendor, IEmailWithChecklist, IContainsCustomDictionary, IContainsCustomFields, IParentOrderItemCustomData
    {
        /// <summary>
        /// Backing field for ShippingAddress. Once the getter fills it from OrderAddresses it keeps
        /// that value, so later edits to OrderAddresses are not picked up unless the field is reset
        /// to null or empty.
        /// </summary>
        private string _shippingAddress;

        /// <summary>
        /// Six collections start empty, so callers can add to them at once. InitVendorCreditIds,
        /// CustomDictionaries, CustomFields and ContainerLoadOrderIds are not created and stay null
        /// until assigned.
        /// </summary>
        public ItemReceiptDto()
        {
            OrderAddresses = new List<OrderAddressDto>();
            Notes = new List<OrderNoteDto>();
            Brands = new List<BrandDto>();
            Categories = new List<NameDescriptionDto>();
            Items = new List<ItemReceiptItemDto>();
            PackingItems = new List<ItemReceiptPackingItemDto>();
        }

        [EmailShortcut(EmailShortcutType.ItemReceiptNumber)]
        public string Number { get; set; }

        [EmailShortcut(EmailShortcutType.ItemReceiptReferenceNumber)]
        public string ReferenceNumber { get; set; }

        public string UniqueId { get; set; }

        public string UniqueIdInt { get; set; }

        /// <summary>
        /// Excluded from JSON; the Vendor object is serialized instead.
        /// </summary>
        [JsonIgnore]
        public long? VendorId { get; set; }

        [EmailShortcut(EmailShortcutType.CompanyName)]
        public string CompanyNameSettings { get; set; }

        public VendorListDto Vendor { get; set; }

        /// <summary>
        /// Read-only and null whenever Vendor is null; Newtonsoft still serializes it as a public
        /// getter alongside Vendor.
        /// </summary>
        [EmailShortcut(EmailShortcutType.VendorName)]
        public string VendorName => Vendor?.Name;

        public ItemReceiptType Type { get; set; }

        public ItemReceiptStatus Status { get; set; }

        /// <summary>
        /// Nullable here, unlike the non-nullable ReceiveReturnDate on the contract.
        /// </summary>
        [EmailShortcut(EmailShortcutType.ReceiptDate)]
        public DateTime? ReceiptReturnDate { get; set; }

        public decimal SubTotal { get; set; }

        public decimal ChargeAmount { get; set; }

        public decimal Total { get; set; }

        public string TermsAndConditions { get; set; }

        [JsonIgnore]
        public long? WarehouseId { get; set; }

        public WarehouseDto Warehouse { get; set; }
        /// <summary>
        /// Returns the stored text when it is non-empty. Otherwise it takes the FormattedAddress of
        /// the first non-null OrderAddresses entry of type ShippingAddress, stores it and returns
        /// it. If OrderAddresses is null or has no such entry, the result is null and the search
        /// runs again on the next read. For example, with nothing stored and entries [billing,
        /// shipping formatted as S], the first read finds S and caches it, and later reads return S
        /// from the field.
        /// </summary>
        public string ShippingAddress
        {
            get
            {
                if (string.IsNullOrEmpty(_shippingAddress))
                {
                    _shippingAddress = OrderAddresses?.FirstOrDefault(x => x != null && x.AddressType == AddressType.ShippingAddress)?.FormattedAddress;
                }
                return _shippingAddress;
            }
            set => _shippingAddress = value;
        }

        [JsonIgnore]
        public long? PaymentTermId { get; set; }

        public PaymentTermDto PaymentTerm { get; set; }

        public string Barcode { get; set; }
        public string CreatedBy { get; set; }
        public string TruckingInfo { get; set; }

        /// <summary>
        /// Defaults to true, so a new instance allows changing the ship-to unless it is set false.
        /// </summary>
        public bool CanChangeShipTo { get; set; } = true;
        public bool Consignment { get; set; }

        public DateTime? DeliveryDate { get; set; }

        public DateTime? DeliveryDateFrom { get; set; }

        public DateTime? DeliveryDateTo { get; set; }

        public bool IsDropShipMode { get; set; }

        public DateTime? ActualInvoiceAndBillDate { get; set; }

        /// <summary>
        /// Excluded from JSON; CustomerBillingAddress carries the address itself.
        /// </summary>
        [JsonIgnore]
        public Guid? CustomerBillingAddressId { get; set; }

        public OrderAddressDto CustomerBillingAddress { get; set; }

        public bool HasLinkedSaleOrders { get; set; }

        public bool FromProduction { get; set; }

        public bool FromTransfer { get; set; }

        public bool FromPurchaseOrder { get; set; }

        public IList<OrderNoteDto> Notes { get; set; }

        public List<BrandDto> Brands { get; set; }

        public List<NameDescriptionDto> Categories { get; set; }

        public IList<ItemReceiptItemDto> Items { get; set; }

        public IList<ItemReceiptPackingItemDto> PackingItems { get; set; }

        public IList<OrderAddressDto> OrderAddresses { get; set; }

        public IList<long> InitVendorCreditIds { get; set; }

        /// <summary>
        /// ChecklistTitle and ChecklistLog are left out of JSON but still tagged as email
        /// shortcuts.
        /// </summary>
        [EmailShortcut(EmailShortcutType.ChecklistName)]
        [JsonIgnore]
        public string ChecklistTitle { get; set; }

        [EmailShortcut(EmailShortcutType.ChecklistLog)]
        [JsonIgnore]
        public string ChecklistLog { get; set; }

        /// <summary>
        /// Excluded from JSON; OrderChecklist is serialized instead.
        /// </summary>
        [JsonIgnore]
        public long? OrderChecklistId { get; set; }

        public OrderChecklistDto OrderChecklist { get; set; }

        public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }

        public IList<CustomFieldValueModel> CustomFields { get; set; }

        public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }

        /// <summary>
        /// Excluded from JSON; TransferToWarehouse is serialized instead.
        /// </summary>
        [JsonIgnore]
        public long? TransferToWarehouseId { get; set; }

        public WarehouseDto TransferToWarehouse { get; set; }

        public bool IsDeleted { get; set; }

        public bool HasSignature { get; set; }

        /// <summary>
        /// The container load orders this receipt was created from; a null entry marks a load the
        /// receipt could not be created for.
        /// </summary>
        public IList<long?> ContainerLoadOrderIds { get; set; }
        /// <summary>
        /// Returns Number, which is null on a new instance until set.
        /// </summary>
        public override string ToString()
        {
            return Number;
        }
    }
}
