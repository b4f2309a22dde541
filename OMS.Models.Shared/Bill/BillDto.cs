/*
 * Carries a bill's data to clients and to email templates: its header values, references to
 * vendor, warehouse, payment term, currency and carrier code, plus item lines, expenses,
 * addresses, notes, tags and attention-needed details. Ids marked JsonIgnore stay on the server,
 * and the matching nested objects go into the JSON. Properties with EmailShortcut are the values
 * templates can insert, so they must be filled before a template reads them. VendorBillingAddress
 * and ShippingAddress are derived from OrderAddresses, so that list needs to be loaded before
 * either is read. The constructor seeds most collections, which lets code that builds the model
 * add to them without allocating first.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.OrderAddress;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.RecentTransaction;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.Tags;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Interfaces;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Emails;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.Bill
{
    /// <summary>
    /// Bill detail model. Properties marked with EmailShortcut are the values that email templates
    /// can insert.
    /// </summary>
    public class BillDto : BaseDto, ITargetNotes, IBrandRelation, ICategoryRelation, IContainsCurrency, IOrderWithCurrency, IHaveAddress, IContainsCustomDictionary, IIdModel, IContainsCustomFields, IParentOrderItemCustomData, IEmailWithVendor
    {
        /// <summary>
        /// Holds either a value set through the setter or the first billing address the getter
        /// found. Once filled, later changes to OrderAddresses no longer affect the property unless
        /// it is set back to null or empty.
        /// </summary>
        private string _vendorBillingAddress;

        /// <summary>
        /// Collections start out empty, so code that builds the model can add to them without null
        /// checks. CommissionOrders, CustomDictionaries, CustomFields and BillJournalEntryItems get
        /// no such default and may be null.
        /// </summary>
        public BillDto()
        {
            // Each BillItemDto can carry its own ChildItems and MergedItems, so the lines of a
            // bill can form a tree rather than a flat list.
            Items = new List<BillItemDto>();
            Expenses = new List<BillExpenseDto>();
            Brands = new List<BrandDto>();
            Categories = new List<NameDescriptionDto>();
            Notes = new List<OrderNoteDto>();
            LandedOrderLinkedToDocuments = new List<LandedCostOrderLinkedDocumentModel>();
            LinkedQuoteRequestIds = new List<long>();
            OrderAddresses = new List<OrderAddressDto>();
        }

        /// <summary>
        /// ToString also returns this value.
        /// </summary>
        [EmailShortcut(EmailShortcutType.BillNumber)]
        public string Number { get; set; }
        /// <summary>
        /// Id fields marked JsonIgnore are left out of the JSON; clients get the nested object
        /// (Vendor, Warehouse, PaymentTerm, Currency, SCACNumber) in their place.
        /// </summary>
        [JsonIgnore]
        public long? VendorId { get; set; }
        /// <summary>
        /// The vendor email shortcuts below read only from this object; VendorId alone does not
        /// fill them.
        /// </summary>
        public VendorListDto Vendor { get; set; }

        /// <summary>
        /// The vendor shortcuts give null when Vendor is not loaded.
        /// </summary>
        [EmailShortcut(EmailShortcutType.VendorName)]
        public string VendorName => Vendor?.Name;
        [EmailShortcut(EmailShortcutType.VendorFirstName)]
        public string VendorFirstName => Vendor?.FirstName;
        [EmailShortcut(EmailShortcutType.VendorLastName)]
        public string VendorLastName => Vendor?.LastName;

        public string TermsAndConditions { get; set; }
        /// <summary>
        /// BillDate and DueDate are not nullable, so an unset date is DateTime.MinValue rather than
        /// null. Nothing here checks that DueDate falls on or after BillDate.
        /// </summary>
        [EmailShortcut(EmailShortcutType.BillDate)]
        public DateTime BillDate { get; set; }
        [EmailShortcut(EmailShortcutType.BillDueDate)]
        public DateTime DueDate { get; set; }
        /// <summary>
        /// SubTotal, ExpenseTotal and Total are stored as given; nothing in this class sums Items
        /// or Expenses or checks the totals against them.
        /// </summary>
        public decimal SubTotal { get; set; }
        public decimal ExpenseTotal { get; set; }
        public decimal Total { get; set; }

        public BillType Type { get; set; }
        public bool Merged { get; set; }
        public string Email { get; set; }
        public bool IsDropShip { get; set; }
        /// <summary>
        /// A value that has been set explicitly wins. If it is null or empty, the formatted Billing
        /// entry in OrderAddresses is used, and the result is cached in the backing field.
        /// </summary>
        public string VendorBillingAddress
        {
            get
            {
                // IsNullOrEmpty treats an empty string that was set explicitly as unset. For
                // example, after setting "" with a Billing entry formatted as "A", a read returns
                // "A" and the field now holds "A".
                if (string.IsNullOrEmpty(_vendorBillingAddress))
                {
                    // Null addresses are skipped. When no billing address exists the result stays
                    // null, so the lookup runs again on every read.
                    _vendorBillingAddress = OrderAddresses?
                                                .Where(x => x is not null)?
                                                .FirstOrDefault(x => x.AddressType == AddressType.Billing)?
                                                .FormattedAddress;
                }

                return _vendorBillingAddress;
            }
            // Setting null or empty clears the cached value, so the next read searches
            // OrderAddresses again.
            set => _vendorBillingAddress = value;
        }
        /// <summary>
        /// Starts as an empty list, but OpenUserTasksCount and CompletedUserTasksCount are set
        /// separately and are not derived from this list's length.
        /// </summary>
        public IList<NameDto> OpenUserTasks { get; set; } = new List<NameDto>();
        public int OpenUserTasksCount { get; set; }
        public int CompletedUserTasksCount { get; set; }
        [EmailShortcut(EmailShortcutType.ReferenceNumber)]
        public string ReferenceNumber { get; set; }
        public bool CanUpdateSaleOrderRate { get; set; }
        [JsonIgnore]
        public long? WarehouseId { get; set; }
        public WarehouseDto Warehouse { get; set; }

        /// <summary>
        /// Computed on every read with no cache, and cannot be set; it is null when there is no
        /// Shipping entry.
        /// </summary>
        public string ShippingAddress => OrderAddresses?
                                                .Where(x => x is not null)?
                                                .FirstOrDefault(x => x.AddressType == AddressType.ShippingAddress)?
                                                .FormattedAddress;

        /// <summary>
        /// ShippingAddress matches AddressType.ShippingAddress, while VendorBillingAddress matches
        /// AddressType.Billing, so each property reads a different entry from the same list.
        /// </summary>
        public bool CanChangeShipTo { get; set; }
        public bool CanChangeWarehouse { get; set; }


        [JsonIgnore]
        public long? PaymentTermId { get; set; }
        public PaymentTermDto PaymentTerm { get; set; }
        [JsonIgnore]
        public long? CurrencyId { get; set; }
        public CurrencyDto Currency { get; set; }
        public string Barcode { get; set; }
        /// <summary>
        /// Nullable, so a bill can carry no rate at all; nothing here applies the rate to any
        /// amount.
        /// </summary>
        public decimal? ExchangeRate { get; set; }
        public decimal LandedCostUnallocatedAmount { get; set; }
        public bool LandedCostWasAdded { get; set; }
        public bool AppliedAsLandedCost { get; set; }
        public bool MergeSameItems { get; set; }
        public string PurchaseOrderPaymentTermSettingsName { get; set; }
        public bool NotTrackableInventoryOrder { get; set; }
        public bool ConsignmentOrder { get; set; }
        public bool HasLinkedCommissions { get; set; }
        public RecentTransactionItemDto LinkedPurchaseOrder { get; set; }
        public bool FromProduction { get; set; }
        public bool IsDeleted { get; set; }

        public bool SkipSync { get; set; }
        /// <summary>
        /// These bill-level quantities mirror the per-line fields on BillItemDto, such as
        /// AllocatedInventoriesQty, but they are set on their own and are not summed from Items
        /// here.
        /// </summary>
        public decimal TotalAllocatedInventoriesQty { get; set; }
        public decimal TotalShippedOrPartiallyShippedInventoriesQty { get; set; }
        public decimal TotalAllocatedInventoriesAddedByBillItemQty { get; set; }
        public decimal TotalShippedInventoriesAddedByBillItemQty { get; set; }

        [JsonIgnore]
        public long? SCACNumberId { get; set; }
        public DynamicDictionaryItemDto SCACNumber { get; set; }

        public List<BrandDto> Brands { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }
        public IList<BillExpenseDto> Expenses { get; set; }
        public IList<OrderNoteDto> Notes { get; set; }
        public IList<BillItemDto> Items { get; set; }
        public IList<LandedCostOrderLinkedDocumentModel> LandedOrderLinkedToDocuments { get; set; }
        public IList<long> LinkedQuoteRequestIds { get; set; }
        public IList<OrderAddressDto> OrderAddresses { get; set; }
        public IList<BillCommissionOrderDto> CommissionOrders { get; set; }
        public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
        public IList<CustomFieldValueModel> CustomFields { get; set; }
        public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }

        public IList<BillJournalEntryItemDto> BillJournalEntryItems { get; set; }
        /// <summary>
        /// Set on its own; nothing here compares it with Total or works out a balance.
        /// </summary>
        public decimal PaidAmount { get; set; }
        public PaymentDto Payment { get; set; }

        #region User create order
        public IList<NameDto> LinkedSaleOrders { get; set; }
        #endregion
        public IList<NumberDto> DropShipInvoiceIdsToApprove { get; set; }

        public bool LandedCostNotFullyApplied { get; set; }
        public bool HasVendorCredit { get; set; }

        public bool RecurringOrder { get; set; }

        /// <summary>
        /// The tag is held as flat id, name and colour fields here, while each BillItemDto holds a
        /// Tags list instead.
        /// </summary>
        public long? TagId { get; set; }
        public string TagName { get; set; }
        public string TagColor { get; set; }
        public string TagHighlightColor { get; set; }
        /// <summary>
        /// The reason id and description on the bill have no JsonIgnore and so are serialized,
        /// unlike on BillItemDto, where they are hidden and a nested AttentionNeededReason is sent
        /// instead.
        /// </summary>
        public long? AttentionNeededReasonId { get; set; }
        public string AttentionNeededReasonName { get; set; }
        public string AttentionNeededReasonDescription { get; set; }
        public DateTime? AttentionNeededCreatedDate { get; set; }
        public string AttentionNeededUserName { get; set; }
        public bool RecurringTemplate { get; set; }


        
        /// <summary>
        /// These three shortcuts hold no data about the bill itself; they read as null unless the
        /// code that builds the model sets them.
        /// </summary>
        [EmailShortcut(EmailShortcutType.DynamicValueSettingsCompanyName)]
        public string CompanyNameSettings { get; set; }

        [EmailShortcut(EmailShortcutType.DynamicValueLoggedInUserName)]
        public string UserName { get; set; }

        [EmailShortcut(EmailShortcutType.DynamicValueLoggedInEmail)]
        public string UserEmail { get; set; }



        /// <summary>
        /// Shows the bill number, for example in debugging.
        /// </summary>
        public override string ToString() => Number;
    }
}
