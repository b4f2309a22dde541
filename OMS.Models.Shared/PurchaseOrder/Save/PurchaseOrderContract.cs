/*
 * Holds the header fields of a purchase order sent for saving, and implements the notes,
 * warehouse, category, brand, currency, address, custom dictionary, id, custom field and log
 * interfaces through plain settable properties. It carries values the update contract lacks, such
 * as PONumber, Total, ProcessedDate, IsDropShip, ShippingAddress and VendorBillingAddress.
 * VendorId is read from JSON here, whereas the update contract ignores it. No value is checked in
 * this class.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.Tags;
using OMS.Models.Shared.Vendor.ContactCard;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Enums;
using OMS.UnitOfMeasure.Models;
using Newtonsoft.Json;

namespace OMS.Models.Shared.PurchaseOrder.Save
{
    public class PurchaseOrderContract : ITargetNotes,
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
        /// Nullable, so the contract can be filled in without an existing order id.
        /// </summary>
        public long? Id { get; set; }
        public IList<OrderNoteDto> Notes { get; set; }
        public IList<OrderAddressDto> OrderAddresses { get; set; }
        public string PONumber { get; set; }
        public long? VendorId { get; set; }
        public long? WarehouseId { get; set; }
        public string VendorPONumber { get; set; }
        public string VendorBillingAddress { get; set; }
        public DateTime? PODate { get; set; }
        /// <summary>
        /// The expected arrival is held in several forms at once: a single date, a From/To range, a
        /// free-text message and a TimeFrameType; which of them applies is not decided in this
        /// class.
        /// </summary>
        public DateTime? ExpectedDate { get; set; }
        public DateTime? ExpectedDateFrom { get; set; }
        public DateTime? ExpectedDateTo { get; set; }
        public string ExpectedDateMessage { get; set; }
        public TimeFrameType ExpectedTimeFrameType { get; set; }
        /// <summary>
        /// Confirmed dates follow the same four-part shape as the expected ones.
        /// </summary>
        public DateTime? ConfirmedDate { get; set; }
        public DateTime? ConfirmedDateFrom { get; set; }
        public DateTime? ConfirmedDateTo { get; set; }
        public string ConfirmedDateMessage { get; set; }
        public TimeFrameType ConfirmedTimeFrameType { get; set; }
        public DateTime? CancelDate { get; set; }
        public DateTime? ProcessedDate { get; set; }
        public VendorContactCardShortDto[] VendorContacts { get; set; }
        public decimal Total { get; set; }
        public string TermsAndConditions { get; set; }
        public bool IsDropShip { get; set; }
        public long? TruckTypeId { get; set; }
        public long? ShippingZoneId { get; set; }
        public bool ShippingZoneManuallySet { get; set; }
        public DateTime? RequestedPickupDate { get; set; }
        public long? PaymentTermId { get; set; }
        public bool RequireVendorAcknowledgment { get; set; }
        /// <summary>
        /// These PDF and email flags are plain bools, so each is false when absent from the
        /// incoming JSON.
        /// </summary>
        public bool SendEmailWithPrices { get; set; }
        public bool DisplayOnPoPdfCustomerNameFromLinkedSo { get; set; }
        public bool DisplayExpensesOnPDF { get; set; }
        public bool ShowOrderTotalOnPurchaseOrderPdf { get; set; }
        public bool ShowItemAmountOnPurchaseOrderPdf { get; set; }
        public bool AutomaticEmailConfirmation { get; set; }
        public string ShippingAddress { get; set; }
        public bool UpdateVendorListCost { get; set; }
        public List<BrandDto> Brands { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }
        public List<LabelDto> Labels { get; set; }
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
