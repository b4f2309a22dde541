/*
 * Holds the editable header fields of a purchase order being updated, with Id coming from the
 * IdModel base. Compared with PurchaseOrderContract it has no PONumber, Total, ProcessedDate,
 * IsDropShip, ShippingAddress or VendorBillingAddress, and it adds WarehouseBillingAddress. All
 * properties are plain settable fields, and no value is checked here.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.Vendor.ContactCard;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Enums;

namespace OMS.Models.Shared.PurchaseOrder.Save
{
    public class UpdateNotClosedPurchaseOrderContract : IdModel,
        ITargetNotes,
        IContainsWarehouseContract,
        ICategoryRelation,
        IBrandRelation,
        IOrderWithCurrency,
        IHaveAddress,
        IContainsCustomDictionary,
        IIdModel,
        IContainsCustomFields,
        IPurchaseOrderLogDto
    {
        /// <summary>
        /// JsonIgnore keeps VendorId out of both reading and writing JSON, so a vendor id cannot
        /// arrive in the request body, and server code that needs it has to assign it.
        /// </summary>
        [JsonIgnore]
        public long? VendorId { get; set; }
        /// <summary>
        /// Expected and confirmed dates each come as a date, a From/To range, a message and a
        /// TimeFrameType, matching the shape in PurchaseOrderContract.
        /// </summary>
        public DateTime? ExpectedDate { get; set; }
        public DateTime? ExpectedDateFrom { get; set; }
        public DateTime? ExpectedDateTo { get; set; }
        public string ExpectedDateMessage { get; set; }
        public TimeFrameType ExpectedTimeFrameType { get; set; }
        public DateTime? ConfirmedDate { get; set; }
        public DateTime? ConfirmedDateFrom { get; set; }
        public DateTime? ConfirmedDateTo { get; set; }
        public string ConfirmedDateMessage { get; set; }
        public TimeFrameType ConfirmedTimeFrameType { get; set; }
        public DateTime? CancelDate { get; set; }
        public long? TruckTypeId { get; set; }
        public long? ShippingZoneId { get; set; }
        public bool ShippingZoneManuallySet { get; set; }
        public DateTime? RequestedPickupDate { get; set; }
        public long? PaymentTermId { get; set; }
        public string TermsAndConditions { get; set; }
        /// <summary>
        /// These flags are plain bools, so any flag missing from the incoming JSON becomes false
        /// rather than keeping the order's stored value.
        /// </summary>
        public bool RequireVendorAcknowledgment { get; set; }
        public bool SendEmailWithPrices { get; set; }
        public bool DisplayOnPoPdfCustomerNameFromLinkedSo { get; set; }
        public bool DisplayExpensesOnPDF { get; set; }
        public bool ShowOrderTotalOnPurchaseOrderPdf { get; set; }
        public bool ShowItemAmountOnPurchaseOrderPdf { get; set; }
        public bool AutomaticEmailConfirmation { get; set; }
        public string VendorPONumber { get; set; }
        public DateTime? PODate { get; set; }
        public VendorContactCardShortDto[] VendorContacts { get; set; }
        public IList<OrderAddressDto> OrderAddresses { get; set; }
        public IList<OrderNoteDto> Notes { get; set; }
        public List<LabelDto> Labels { get; set; }
        public long? WarehouseId { get; set; }
        /// <summary>
        /// This takes the place of the vendor billing address that PurchaseOrderContract carries;
        /// the two contracts share no billing address field.
        /// </summary>
        public string WarehouseBillingAddress { get; set; }
        public List<BrandDto> Brands { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }
        public bool UpdateVendorListCost { get; set; }
        public DateTime? DueDate { get; set; }
        public bool Consignment { get; set; }
        public CurrencyDto Currency { get; set; }
        /// <summary>
        /// Nullable and independent of Currency; no rate is derived from the currency here.
        /// </summary>
        public decimal? ExchangeRate { get; set; }
        public OrderPaymentTermSettingsDto OrderPaymentTermSettings { get; set; }
        public long? BasedOnPurchaseOrderId { get; set; }
        public decimal? TotalWeight { get; set; }
        public long? OrderChecklistId { get; set; }
        public bool ChecklistOnlyForReceipt { get; set; }
        public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
        public IList<CustomFieldValueModel> CustomFields { get; set; }
        public bool LinkItemsToVendor { get; set; }
    }
}
