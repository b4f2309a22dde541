/*
 * Names accounting record kinds as fixed process strings and groups most of them into category
 * arrays for customers, vendors, items and journals. Separate title strings name the data blocks.
 * Because the values are plain text, any comparison against them must match spacing and case
 * exactly.
 */
namespace OMS.Utils.Constants
{
    public static class QuickbooksProcessConstants
    {
        /// <summary>
        /// These are customer-side process names. Check and the two credit card entries are listed
        /// in CustomerProcesses, not in VendorProcesses.
        /// </summary>
        public const string Customer = "Customer";
        public const string Invoice = "Invoice";
        public const string CustomerCredit = "Customer Credit";
        public const string Payment = "Payment";
        public const string Check = "Check";
        public const string CreditCardCharge = "Credit Card Charge";
        public const string CreditCardCredit = "Credit Card Credit";
        public const string SaleOrder = "Sale Order";
        public const string SalesReceipt = "Sales Receipt";
        public const string Vendor = "Vendor";
        public const string Bill = "Bill";
        public const string VendorCredit = "Vendor Credit";
        public const string BillPaymentCheck = "Bill Payment Check";
        public const string BillPaymentCreditCard = "Bill Payment Credit Card";
        public const string PurchaseOrder = "Purchase Order";
        public const string ItemReceipt = "Item Receipt";

        /// <summary>
        /// Item and sales tax process names; all eight are listed in ItemsProcesses.
        /// </summary>
        public const string ItemInventory = "Item Inventory";
        public const string ItemNonInventory = "Item Non Inventory";
        public const string ServiceItem = "Service Item";
        public const string ItemSalesTax = "Item Sales Tax";
        public const string ItemGroup = "Item Group";
        public const string ItemInventoryAssembly = "Item Inventory Assembly";
        public const string SalesTaxCode = "Sales Tax Code";
        public const string ItemSalesTaxGroup = "Item Sales Tax Group";

        /// <summary>
        /// Journal process names. The text of InvoiceJournalEntry ends at "Journal", so matching
        /// must use the constant's value, not the member name.
        /// </summary>
        public const string AssemblyJournal = "Assembly Journal";
        public const string JournalEntry = "Journal Entry";
        public const string InvoiceJournalEntry = "Invoice Journal";
        public const string InventoryAdjustmentsJournal = "Inventory Adjustments Journal";

        /// <summary>
        /// Neither of these is listed in any category array, so iterating the arrays never yields
        /// them. The first value has no spaces, unlike the other names.
        /// </summary>
        public const string DocumentCheckerProcess = "DocumentCheckerProcess";
        public const string CreditRefundProcess = "Credit Refund";

        /// <summary>
        /// There are five block titles but only four arrays; no process array corresponds to the
        /// Others block.
        /// </summary>
        public const string CustomersDataBlockTitle = "Customers Data";
        public const string VendorsDataBlockTitle = "Vendors Data";
        public const string ItemsDataBlockTitle = "Items Data";
        public const string OthersDataBlockTitle = "Others Data";
        public const string JournalsDataBlockTitle = "Journals Data";

        /// <summary>
        /// These are static readonly because arrays cannot be const. Element order follows the
        /// declaration order above.
        /// </summary>
        public static readonly string[] CustomerProcesses =
        [
            Customer,
            Invoice,
            CustomerCredit,
            Payment,
            Check,
            CreditCardCharge,
            CreditCardCredit,
            SaleOrder,
            SalesReceipt
        ];

        public static readonly string[] VendorProcesses =
        [
            Vendor,
            Bill,
            VendorCredit,
            BillPaymentCheck,
            BillPaymentCreditCard,
            PurchaseOrder,
            ItemReceipt
        ];

        public static readonly string[] ItemsProcesses =
        [
            ItemInventory,
            ItemNonInventory,
            ServiceItem,
            ItemSalesTax,
            ItemGroup,
            ItemInventoryAssembly,
            SalesTaxCode,
            ItemSalesTaxGroup
        ];

        public static readonly string[] JournalsProcesses =
        [
            AssemblyJournal,
            JournalEntry,
            InvoiceJournalEntry,
            InventoryAdjustmentsJournal
        ];
    }
}
