/*
 * Names the kind of object an Excel upload targets. None is -1, which leaves zero to
 * SaleOrderItem.
 */
namespace OMS.Shared.Common.Enums
{
    public enum ExcelUploadObjectType
    {
        None = -1,
        /// <summary>
        /// Because SaleOrderItem holds zero, a default-initialized field reads as SaleOrderItem,
        /// not None.
        /// </summary>
        SaleOrderItem = 0,
        VendorItem = 1,
        SaleOrderRequirementItem = 2,
        PurchaseOrder = 3,
        ItemShort = 4,
        Item = 5,
        TransactionRequest = 6,
        Customer = 7,
        InventoryAdjustment = 8,
        Invoice = 9,
        InvoiceItem = 10,
        AmazonPayment=11,
        ItemReceipt = 12,
        BulkUpdateItemPrice = 13,
        CustomerWithOpenBalance =14,
        Vendor = 15,
        CustomerCredit = 16,
        Payment = 17,
        Bill = 18,
        VendorCredit = 19,
        PurchaseOrderList = 20,
        SaleOrder = 21,
        ArchiveItem = 22,
        Dimensions = 23,
        DiscountCampaignCustomers = 24,
        CustomerItems = 25,
        TransferOrderItem = 26,
        LotSerialNumberCatalog = 27,
        ShipSaleOrderByExcel = 28,
        CustomerContacts = 29,
        TaxItem = 30,
        TaxSettingOrderLevel = 31,
        TaxSettingItemLevel = 32,

        /// <summary>
        /// After TaxSettingItemLevel (32), values jump to 36, 44 and beyond. Each value is set
        /// explicitly, so every stored number stays tied to its name.
        /// </summary>
        ItemAsSaleOrder = 36,
        ItemFromQb = 44,
        TransactionOrder = 46,
        ItemAsTransferOrder = 49,
        ItemAsInvoice = 50,
        Progressing = 51,
        CurrencyRate = 52,
        CreditInvoice = 53,
    }
}
