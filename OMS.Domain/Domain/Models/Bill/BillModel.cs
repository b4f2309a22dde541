/*
 * Holds a full bill. It carries header info, vendor, warehouse and addresses, payment term,
 * currency and exchange rate, line items and expenses. It also carries landed-cost, drop-ship,
 * commission, quote-request and sale-order links, custom dictionaries and fields, journal entries,
 * payment, tags and attention-needed details. Several properties are tagged with an EmailShortcut
 * type. VendorName, VendorFirstName, VendorLastName and VendorId all read through Vendor and give
 * null when no vendor is set. The constructor creates only BillItemIdsToDeleteLinkedSaleOrderItems
 * as an empty list; the other collections stay null until assigned. Two small result types follow,
 * for a bill save and for creating commission bills.
 */
using OMS.Domain.Base;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Orders;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.RecentTransaction;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Models.Address;
using OMS.Shared.Common.Models.Emails;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BaseDto = OMS.Models.Shared.Base.BaseDto;
using IIdModel = OMS.Shared.Common.Models.IIdModel;
using NumberDto = OMS.Models.Shared.Base.NumberDto;

namespace OMS.Domain.Models.Bill
{
    public class BillModel : IdModel, IOrderNoteSource, IBrandRelation, ICategoryRelation, IOrderWithCurrency, OMS.Shared.Common.Models.Order.IBaseOrderModel<BillItemModel>, IIdModel, IEmailWithVendor, OMS.Models.Shared.Dictionaries.CustomDictionary.IContainsCustomDictionary, OMS.Models.Shared.Dictionaries.CustomField.IContainsCustomFields, OMS.Models.Shared.Interfaces.IParentOrderItemCustomData
    {
        public BillModel()
        {
            this.BillItemIdsToDeleteLinkedSaleOrderItems = new List<long?>();
        }

        #region Bill info


        /// <summary>
        /// EmailShortcut tags this value with a shortcut type; the tag changes nothing about how
        /// the property is read or set.
        /// </summary>
        [EmailShortcut(EmailShortcutType.Number)]
        public string Number { get; set; }

        [EmailShortcut(EmailShortcutType.BillDate)]
        public DateTime? BillDate { get; set; }

        [EmailShortcut(EmailShortcutType.BillDueDate)]
        public DateTime? DueDate { get; set; }
        public decimal ExpenceTotal { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Total { get; set; }
        public BillType Type { get; set; }
        public bool Merged { get; set; }
        public string Email { get; set; }

        [EmailShortcut(EmailShortcutType.PoNoVendor)]
        public string ReferenceNumber { get; set; }
        public string VendorBillingAddress { get; set; }
        public int OpenUserTasksCount { get; set; }
        public IList<UserTaskListItemModel> OpenUserTasks { get; set; }

        public int CompletedUserTasksCount { get; set; }

        public bool CanUpdateSaleOrderRate { get; set; }
        public bool UpdateSaleOrderRates { get; set; }

        #endregion

        public VendorListDto Vendor { get; set; }

        /// <summary>
        /// Read-only and derived from Vendor on each read. To change it, assign Vendor; with no
        /// vendor it returns null.
        /// </summary>
        [EmailShortcut(EmailShortcutType.BillVendorName)]
        public string VendorName { get { return this.Vendor?.Name; } }

        [EmailShortcut(EmailShortcutType.BillVendorFirstName)]
        public string VendorFirstName { get { return this.Vendor?.FirstName; } }

        [EmailShortcut(EmailShortcutType.BillVendorLastName)]
        public string VendorLastName { get { return this.Vendor?.LastName; } }

        public string TermsAndConditions { get; set; }

        

        #region Inventory

        public WarehouseDto Warehouse { get; set; }
        public string ShippingAddress { get; set; }
        public OrderAddressDto OrderShippingAddress { get; set; }
        public OrderAddressDto OrderBillingAddress { get; set; }
        public bool CanChangeShipTo { get; set; }
        public bool CanChangeWarehouse { get; set; }

        #endregion

        public PaymentTermDto PaymentTerm { get; set; }

        [EmailShortcut(EmailShortcutType.UserCompanyName)]
        public string CompanyNameSettings { get; set; }

        public string Barcode { get; set; }
        public CurrencyDto Currency { get; set; }
        public decimal LandedCostUnallocatedAmount { get; set; }
        public decimal? ExchangeRate { get; set; }
        public bool LandedCostWasAdded { get; set; }
        public bool AppliedAsLandedCost { get; set; }
        public bool MergeSameItems { get; set; }
        public bool UpdateVendorListCost { get; set; }
        public bool UpdateOwnCostInventories { get; set; }
        public string PurchaseOrderPaymentTermSettingsName { get; set; }
        public bool NotTrackableInventoryOrder { get; set; }
        public bool ConsignmentOrder { get; set; }
        public DynamicDictionaryItemDto SCACNumber { get; set; }
        public ObservableCollection<OrderNoteModel> Notes { get; set; }

        public List<BrandDto> Brands { get; set; }
        public List<NameDescriptionDto> Categories { get; set; }
        /// <summary>
        /// OrderItems are BillItemModel lines. New lines get an InternalUniqueId from their
        /// constructor, and Copy on a line yields one with no record Ids.
        /// </summary>
        public IList<BillItemModel> OrderItems { get; set; }
        public IList<BillExpenseModel> Expences { get; set; }

        public IList<LandedCostOrderLinkedDocumentModel> LandedOrderLinkedToDocuments { get; set; }

        public IList<long> LinkedQuoteRequestIds { get; set; }

        public bool LinkedToQuoteRequests { get; set; }

        /// <summary>
        /// Derived from Vendor, with no setter, so it follows whatever vendor is assigned and is
        /// null without one.
        /// </summary>
        public long? VendorId => this.Vendor?.Id;

        public bool FromProduction { get; set; }
        public bool IsDropShip { get; set; }

        public decimal TotalAllocatedInventoriesQty { get; set; }
        public decimal TotalShippedOrPartiallyShippedInventoriesQty { get; set; }

        public decimal TotalAllocatedInventoriesAddedByBillItemQty { get; set; }
        public decimal TotalShippedInventoriesAddedByBillItemQty { get; set; }

        public RecentTransactionItemDto LinkedPurchaseOrder { get; set; }
        public IList<BillCommissionOrderDto> CommissionOrders { get; set; }
        /// <summary>
        /// Nullable ids, so an entry may be null. The list exists from construction, and callers
        /// can add to it without a null check.
        /// </summary>
        public IList<long?> BillItemIdsToDeleteLinkedSaleOrderItems { get; set; }
        public bool IsDeleted { get; set; }
        public bool SkipSync { get; set; }

        public bool HasLinkedCommissions { get; set; }

        public IList<CustomDictionaryOrderValueModel> CustomDictionaries { get; set; }
        public IList<CustomFieldValueModel> CustomFields { get; set; }

        public OrderCustomDataInfoModel CustomDataInfoModel { get; set; }

        public IList<BillJournalEntryItemDto> BillJournalEntryItems { get; set; }

        public decimal PaidAmount { get; set; }

        public ReceivePaymentModel Payment { get; set; }
        public IList<NameDto> LinkedSaleOrders { get; set; }
        public bool LinkBillFreightToSo { get; set; }
        public IList<NumberDto> DropShipInvoiceIdsToApprove { get; set; }
        public bool LandedCostNotFullyApplied { get; set; }

        public bool HasVendorCredit { get; set; }
        public bool RecurringOrder { get; set; }

        public long? TagId { get; set; }
        public string TagName { get; set; }
        public string TagColor { get; set; }
        public string TagHighlightColor { get; set; }
        public long? AttentionNeededReasonId { get; set; }
        public string AttentionNeededReasonName { get; set; }
        public string AttentionNeededReasonDescription { get; set; }
        public DateTime? AttentionNeededCreatedDate { get; set; }
        public string AttentionNeededUserName { get; set; }
        public bool RecurringTemplate { get; set; }
        [EmailShortcut(EmailShortcutType.UserName)]
        public string UserName { get; set; }
        [EmailShortcut(EmailShortcutType.UserEmail)]
        public string UserEmail { get; set; }
        /// <summary>
        /// Carries the same UserCompanyName shortcut type as CompanyNameSettings, so two properties
        /// here share that tag.
        /// </summary>
        [EmailShortcut(EmailShortcutType.UserCompanyName)]
        public string UsesName { get; set; }

        /// <summary>
        /// Returns the bill number, or null when none is set.
        /// </summary>
        public override string ToString()
        {
            return this.Number;
        }
    }

    /// <summary>
    /// Extends NumberDto with landed-cost ids to link and the drop-ship invoices that were
    /// approved.
    /// </summary>
    public class BillSaveResult : OMS.Models.Shared.Base.NumberDto
    {
        public IList<long> LinkLandedCostSltIds { get; set; }
        public IList<InvoiceModel> ApprovedDropShipInvoices { get; set; }
    }

    /// <summary>
    /// Bundles the commission bills created with the count of orders processed and the count
    /// skipped because they were not configured.
    /// </summary>
    public class CreateCommissionBillsResultModel
    {
        public IList<BillModel> Bills { get; set; }
        public int OrdersProcessedCount { get; set; }
        public int SkippedNotConfiguredCount { get; set; }
    }
}
